/*
 * Attaches an anchor graphic to the bubble at a grid location and shows or hides its tendrils
 * according to which neighbouring slots hold bubbles. InitialiseAnchor must run first. It parents
 * the object to the bubble, records each tendril's world position and grid location, and
 * subscribes to the bubble's Popped, Dropped, StuckNextTo and PoppedNextTo events, to the
 * end-of-turn event and, for a relocating bubble, to forAnchor. CheckTendrils re-evaluates
 * visibility whenever neighbours change. Popped unsubscribes, detaches, shrinks and destroys the
 * anchor with a sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnchorGraphic : MonoBehaviour
{
    [System.Serializable]
    public class Tendril
    {
        /// <summary>
        /// worldPos is the tendril's transform; worldLoc caches its world position at set-up and is
        /// the target AddTendril animates back to.
        /// </summary>
        public Transform worldPos;
        public Vector3 worldLoc;
        public Vector2 gridLoc;
        public GameObject obj;
        /// <summary>
        /// Starts true so LoseTendril, which returns early when a tendril is already retracted, can
        /// pull tendrils in during set-up.
        /// </summary>
        public bool isExtended = true;
    }

    public Vector2 linkedLoc;
    public Transform mainBody;
    public List<Tendril> tendrils = new List<Tendril>();

    float time = 0;

    public AudioClip _sfx;


	void Start ()
    {
		
	}

    void Update ()
    {
        time += Time.deltaTime;

        SetColour();
    }


    /// <summary>
    /// Initialises the anchor. First step after being created.
    /// </summary>
    public void InitialiseAnchor (Vector2 _loc)
    {
        // adopt bubble as parent
        transform.SetParent( GridHelpers.GetBubbleObj(_loc).transform );

        // save poisition 
        linkedLoc = _loc;
       
        // set some transform info
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        // save world pos of each tendril based on parent
        for (int i = 0; i < tendrils.Count; i++)
        {
            // Read after parenting and resetting local position and scale, so these positions
            // reflect the tendrils' place on the bubble.
            tendrils[i].worldLoc = tendrils[i].worldPos.position;
        }

        // get tendril grid locs
        List<Vector2> _bubbles = GridHelpers.GetBubblesAroundPointUnfiltered(linkedLoc);

        for (int i = 0; i < _bubbles.Count; i++)
        {
            // if outside the grid get rid of it
            if (!GridHelpers.IsInsideGrid(_bubbles[i]))
            {
                // Out-of-grid locations are still stored so that CheckTendrils keeps these
                // tendrils hidden.
                tendrils[i].gridLoc = _bubbles[i];
                tendrils[i].obj.SetActive(false);
            }
            else
            {
                tendrils[i].gridLoc = _bubbles[i];
                // An empty in-grid slot snaps the tendril back without animation; it is
                // deactivated by the CheckTendrils call that follows.
                if (GridHelpers.IsEmpty(_bubbles[i]))
                    LoseTendril(i, true);
            }
        }

        CheckTendrils();

        // link with event
        GridHelpers.GetBubbleScript(linkedLoc).Popped.AddListener(Popped);
        GridHelpers.GetBubbleScript(linkedLoc).Dropped.AddListener(Popped);
        GridHelpers.GetBubbleScript(linkedLoc).StuckNextTo.AddListener(CheckTendrils);
        GridHelpers.GetBubbleScript(linkedLoc).PoppedNextTo.AddListener(CheckTendrils);

        GameplayManager.Instance.endTurn.AddListener(CheckTendrils);

        // The anchor also listens to forAnchor, treated like a pop, only when the bubble has a
        // RelocateBubble component.
        if (GridHelpers.GetBubbleObj(_loc).GetComponent<RelocateBubble>())
        {
            Debug.LogWarning("I have determined I am a relocator");
            GridHelpers.GetBubbleObj(_loc).GetComponent<RelocateBubble>().forAnchor.AddListener(Popped);
        }
            
        SetColour();
    }


    /// <summary>
    /// Only toggles active state; isExtended and tendril positions stay as AddTendril or
    /// LoseTendril left them.
    /// </summary>
    void CheckTendrils()
    {
        for (int i = 0; i < tendrils.Count; i++)
        {
            Tendril _t = tendrils[i];

            // if outside the grid OR is anchored get rid of it
            if (!GridHelpers.IsInsideGrid(_t.gridLoc))
            {
                _t.obj.SetActive(false);
            }
            else
            {
                if (GridHelpers.IsEmpty(_t.gridLoc))
                    _t.obj.SetActive(false);
                else
                    _t.obj.SetActive(true);

                // Evaluated after the emptiness check, so an anchored neighbour hides the tendril
                // even when its slot is filled.
                if (InGameGrid.Instance.gridList[(int)_t.gridLoc.y][(int)_t.gridLoc.x].positional == GeneralScript.Positional.Anchored)
                  _t.obj.SetActive( false );
            }
        }
    }


    void Popped ()
    {
        if (GridHelpers.GetBubbleObj(linkedLoc) && GridHelpers.GetBubbleObj(linkedLoc).GetComponent<RelocateBubble>() != null)
        {
            GridHelpers.GetBubbleObj(linkedLoc).GetComponent<RelocateBubble>().forAnchor.RemoveListener(Popped);
        }

        // Unparented first, so destroying the bubble does not take the anchor with it before its
        // 0.5 s shrink completes.
        transform.SetParent( null );
        GameplayManager.Instance.endTurn.RemoveListener(CheckTendrils);

        // Bubble event listeners are removed only while a bubble is still at linkedLoc.
        if (GridHelpers.GetBubbleObj(linkedLoc) != null)
        {
            GridHelpers.GetBubbleScript(linkedLoc).Popped.RemoveListener(Popped);
            GridHelpers.GetBubbleScript(linkedLoc).Dropped.RemoveListener(Popped);
            GridHelpers.GetBubbleScript(linkedLoc).StuckNextTo.RemoveListener(CheckTendrils);
            GridHelpers.GetBubbleScript(linkedLoc).PoppedNextTo.RemoveListener(CheckTendrils);
        }

        iTween.ScaleTo(gameObject, iTween.Hash( "scale", Vector3.zero, "time", 0.5f ));
        // The destroy delay matches the 0.5 s ScaleTo, so the shrink finishes first.
        Destroy(gameObject, 0.5f);

        float _r = Random.Range( 0.9f, 1.1f );

        AudioManager.Instance.PlaySFX(_sfx, 1f, _r);
    }


    void SetColour ()
    {

    }

    /// <summary>
    /// Returns at once if the tendril is already extended; the animated path moves the tendril
    /// object back to the worldLoc captured in InitialiseAnchor over 0.5 s.
    /// </summary>
    void AddTendril (int index, bool skipAnim)
    {
        if (tendrils[index].isExtended) return;

        if (skipAnim)
            tendrils[index].worldPos.localPosition = Vector3.zero;
        else
            iTween.MoveTo (tendrils[index].obj, tendrils[index].worldLoc, 0.5f);

        tendrils[index].isExtended = true;
    }

    /// <summary>
    /// Returns at once if the tendril is already retracted; without animation the local position is
    /// zeroed, otherwise the object moves to the anchor's world position over 0.5 s.
    /// </summary>
    void LoseTendril (int index, bool skipAnim)
    {
        if (!tendrils[index].isExtended) return;

        if (skipAnim) 
            tendrils[index].worldPos.localPosition = Vector3.zero;
        else
            iTween.MoveTo (tendrils[index].obj, transform.position, 0.5f);

        tendrils[index].isExtended = false;
    }
}
