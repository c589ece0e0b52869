/*
 * A special bubble that, when popped, pops every other bubble in its own grid row. OnPopped queues
 * it as a waiting special and starts a coroutine that spawns a blast effect, shakes the screen and
 * hides the sprite. The coroutine pops the row 0.2 seconds later and destroys the bubble after
 * another 0.2 seconds. PopList runs at most once, and OnDestroy calls it if the object is
 * destroyed after triggering but before the row was popped.
 */
using System.Collections;
using UnityEngine;

public class BubbleLineExplode : MonoBehaviour {

    private BubbleBaseScript _base;
    private bool _triggered = false;

    private GameObject blastAnim;

    private GameObject _blastFX;
    
    [Space]
    public GameObject _fxPrefab;
    public Color _colour;
    public float _scoreMultiplier = 1f;

    InGameGrid grid;
    bool _pop_triggered = false;

    public void OnPopped() {
        // Chained calls return before _triggered is set, so a later unchained call can still
        // trigger.
        if (_base.chained) return;

        if (_triggered) return;
        _triggered = true;
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);
        
        StartCoroutine(Anim_LineBurstEffect());
    }

    void Start() {
        blastAnim = transform.Find("lineBlastEffect").gameObject;
        _base = GetComponent<BubbleBaseScript>();
    }

    private void Update() {
        // Keeps the spawned effect on the bubble while both exist.
        if (_blastFX != null) _blastFX.transform.position = transform.position;
    }

    IEnumerator Anim_LineBurstEffect() {
        grid = InGameGrid.Instance;

        _blastFX = Instantiate(_fxPrefab);
        _blastFX.transform.position = transform.position;

        EffectsManager.Instance.QuakeHard();
        EffectsManager.Instance.GradientLineBlast(transform, _colour);

        yield return new WaitForEndOfFrame();

        _base.sprite.enabled = false;

        yield return new WaitForSeconds(0.2f);

        PopList();

        yield return new WaitForSeconds(0.2f);

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);

        _base.Destroyed();

        Debug.LogError("[LineBlast] Finished (" + Time.time + ")");
    }

    private void PopList() {
        if (_pop_triggered) return;
        _pop_triggered = true;

        // The row is gridList[y] for this bubble's y; a cell's obj may be empty.
        foreach (GridItem _gridColumn in grid.gridList[(int)_base.positionInGrid.y]) {
            GameObject _bubble = _gridColumn.obj;

            if (_bubble != null) {
                BubbleBaseScript _bubbleB = _bubble.GetComponent<BubbleBaseScript>();

                // Bubbles already popping are skipped, so this bubble, flagged in OnPopped, does
                // not pop itself if its cell is in the row.
                if (!_bubbleB.popping) {
                    // Normal and ice-bomb bubbles get true as PopBubble's second argument, every
                    // other special gets false, and all get this bubble's multiplier.
                    if (_bubbleB.Special == GeneralScript.Specials.None || _bubbleB.Special == GeneralScript.Specials.IceBomb) {
                        _bubbleB.PopBubble(_base.Special, true, _scoreMultiplier);
                    } else {
                        _bubbleB.PopBubble(_base.Special, false, _scoreMultiplier);
                    }
                }
            }
        }
    }

    private void OnDestroy() {
        // Destroyed is called on the base whenever it still exists, before the fail-safe checks.
        if (_base) _base.Destroyed();

        // Only a bubble that was triggered but had not yet popped its row falls through to the
        // fail-safe PopList.
        if (!_triggered) return;
        if (_pop_triggered) return;

        Debug.LogError("** [Fail Safe was Triggered] " + _base.Special + " Object; " + gameObject.name + " Loc; " + _base.positionInGrid + " **");
        
        PopList();
    }
}
