/*
 * Turns a special bubble into an ordinary bubble of the stuck colour when it is popped, then pops
 * any chain it now forms. OnPopped or AbsorbPoppedWithDelay marks the bubble as triggered and adds
 * it to the GameplayManager waiting queue. SetAbsorb then rewrites its colour and special in the
 * grid, the level save data and the bubble script, and AbsorbSurroundingEffect starts. That
 * coroutine fades the graphic in, destroys the _render object and runs CheckChain, which pops
 * chains of three or more and then triggers untriggered absorb bubbles found next to what it
 * popped. Both exits of CheckChain remove the bubble from the waiting queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CustomExtensions;

public class AbsorbStuckColour : MonoBehaviour
{
    public GameObject _render;
    public float _scoreMultiplier = 1f;

    // cached
    BubbleBaseScript _base;
    /// <summary>
    /// Guards both entry points so the absorb runs once per component; CheckChain also reads it on
    /// neighbouring absorb bubbles to skip ones that have already started.
    /// </summary>
    bool _triggered;

    public static List<GameObject> absorbing = new List<GameObject>();


    void Start ()
    {
        _base = GetComponent<BubbleBaseScript>();
        // The graphic is enabled but its alpha is set to 0 on the next line, so it stays invisible
        // until AbsorbSurroundingEffect fades alpha up to 1.
        _base.GetGraphic().sortingOrder = 1;
        _base.GetGraphic().enabled = true;
        iTween_OnUpdate_Fade(0);
    }


    public void OnPopped ()
    {
        // A chained bubble returns before _triggered is set, so a later call can still trigger it.
        if (_base.chained)
            return;

        if (_triggered)
            return;
        _triggered = true;

        _base = GetComponent<BubbleBaseScript>();
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        SetAbsorb();

        StartCoroutine( AbsorbSurroundingEffect( 0f ));
    }

    /// <summary>
    /// Entry used by CheckChain for neighbouring absorb bubbles; unlike OnPopped it ignores the
    /// chained flag and waits 0.3 s before the fade starts.
    /// </summary>
    public void AbsorbPoppedWithDelay ()
    {
        if (_triggered)
            return;
        _triggered = true;

        _base = GetComponent<BubbleBaseScript>();

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        SetAbsorb();

        StartCoroutine( AbsorbSurroundingEffect( 0.3f ));
    }

    void SetAbsorb ()
    {
        InGameGrid _grid = InGameGrid.Instance;

        if (!_base.CanBeMatched)
            _base.CanBeMatched = true;

        _base.colour = GameplayManager.Instance.colourStuck;
        // gridList is indexed row first, so y comes before x from positionInGrid.
        _grid.gridList[(int)_base.positionInGrid.y][(int)_base.positionInGrid.x].SetColour(_base.colour);
        _grid.gridList[ (int)_base.positionInGrid.y ][ (int)_base.positionInGrid.x ].SetSpecial( GeneralScript.Specials.None );

        // update save
        LevelManager.Instance._Level.bubbles[(int)_base.positionInGrid.y].row[(int)_base.positionInGrid.x].colour = (int)_base.colour;
        LevelManager.Instance._Level.bubbles[(int)_base.positionInGrid.y].row[(int)_base.positionInGrid.x].special = (int)GeneralScript.Specials.None;

        // reactivate
        _base.Special = GeneralScript.Specials.None;
        _base.CanBeMatched = true;
        _base.useColour = true;
        _base.CheckColour();
        // Clearing popping matters because CheckChain skips any bubble whose popping flag is set;
        // if the chain from ChainFromLoc includes this bubble, it is popped with the rest.
        _base.popping = false;
    }


    /// <summary>
    /// iTween onupdate callback: keeps the graphic's RGB and sets only alpha to _value, which goes
    /// from 0 to 1 in AbsorbSurroundingEffect.
    /// </summary>
    public void iTween_OnUpdate_Fade ( float _value )
    {
        Color _c = _base.GetGraphic().color;
        _base.GetGraphic().color = new Color( _c.r, _c.g, _c.b, _value );
    }
   
    IEnumerator AbsorbSurroundingEffect (float _delay)
    {
        yield return new WaitForSeconds(_delay);
        // Even with a 0 delay, the fade starts only after the current frame has rendered.
        yield return new WaitForEndOfFrame();

        float _time = 0.25f;

        _base.GetGraphic().enabled = true;

        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", _time, "onupdatetarget", gameObject, "onupdate", "iTween_OnUpdate_Fade"));

        // Waits the full tween time so the fade finishes before _render is destroyed.
        yield return new WaitForSeconds(_time);

        Destroy(_render.gameObject);

        StartCoroutine( CheckChain() );
    }

    IEnumerator CheckChain ()
    {
        List<Vector2> _chains = GridHelpers.ChainFromLoc( _base.positionInGrid );
        List<Vector2> _surroundingChainAbsorbs = new List<Vector2>();
        
        print("CHAIN LIST: " + _chains.Count);

        // Fewer than three connected positions is no match: nothing pops, and the bubble leaves
        // the waiting queue at once and stays as a stuck-colour bubble.
        if (_chains.Count < 3)
        {
            GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
            yield break;
        }

        for (int i = 0; i < _chains.Count; i++)
        {
            GameObject _tempObj = GridHelpers.GetBubbleObj( _chains[i] );

            if (_tempObj != null)
            {
                BubbleBaseScript _b = GridHelpers.GetBubbleScript( _chains[i] );

                // Bubbles already popping are skipped, including ones popped earlier in this loop;
                // each pop is followed by a 0.1 s wait, so the chain pops one bubble at a time.
                if (!_b.popping)
                {
                    // _base.Special is already None here, because SetAbsorb cleared it.
                    _b.PopBubble(_base.Special, true, _scoreMultiplier);

                    for (int s = 0; s < _b.surroundingBubbles.Count; s++)
                    {
                        // Neighbours of each popped bubble are scanned: absorb bubbles that are
                        // neither popping nor triggered are collected for later, while ice bombs
                        // are popped straight away.
                        if (InGameGrid.Instance.gridList[(int)_b.surroundingBubbles[s].y][(int)_b.surroundingBubbles[s].x].special == GeneralScript.Specials.AbsorbPoppedColour)
                        {
                            if (!GridHelpers.GetBubbleScript(_b.surroundingBubbles[s]).popping && !GridHelpers.GetBubbleObj( _b.surroundingBubbles[s] ).GetComponent<AbsorbStuckColour>()._triggered)
                            {
                                _surroundingChainAbsorbs.Add( _b.surroundingBubbles[s] );
                            }
                        }
                        else if (InGameGrid.Instance.gridList[(int)_b.surroundingBubbles[s].y][(int)_b.surroundingBubbles[s].x].special == GeneralScript.Specials.IceBomb)
                        {
                            InGameGrid.Instance.gridList[(int)_b.surroundingBubbles[s].y][(int)_b.surroundingBubbles[s].x].obj.GetComponent<BubbleIceBomb>().OnPopped();
                        }
                    }


                    yield return new WaitForSeconds( 0.1f );
                }
            }
        }

        // A neighbour shared by two popped bubbles can be listed twice; the _triggered check below
        // makes the second entry do nothing.
        yield return new WaitForSeconds( 0.2f );

        for (int i = 0; i < _surroundingChainAbsorbs.Count; i++)
        {
            // Checked again because another absorb may have triggered this one during the waits.
            // It may also be gone by now, popped or removed by another effect.
            if (GridHelpers.GetBubbleObj( _surroundingChainAbsorbs[i] ) && !GridHelpers.GetBubbleObj( _surroundingChainAbsorbs[i] ).GetComponent<AbsorbStuckColour>()._triggered)
                GridHelpers.GetBubbleObj(_surroundingChainAbsorbs[i]).GetComponent<AbsorbStuckColour>().AbsorbPoppedWithDelay();
        }

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
    }
}
