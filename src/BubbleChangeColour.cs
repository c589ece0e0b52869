/*
 * A bubble that changes its colour group at the end of each turn and shows a prefab graphic for
 * its current colour. Start subscribes ChangeCol to the turn-end event and builds the first
 * graphic. ChangeCol moves bubble.colour to the group from GetNextColour and writes it into the
 * grid cell. It then shrinks graphicHolder, and the tween's completion calls SetColour to swap in
 * the new prefab before the holder grows back. OnPopped marks the bubble as popping and holds it
 * in the special waiting queue while a coroutine unsubscribes from turn-end, then releases it and
 * runs the base effect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BubbleChangeColour : MonoBehaviour
{
    /// <summary>
    /// Set in Start from this GameObject's BubbleBaseScript; _base below holds the same component
    /// but is only assigned when popped.
    /// </summary>
    BubbleBaseScript bubble;

    [System.Serializable]
    public class ChangeColourLibrary {
        public GameObject Blue;
        public GameObject Green;
        public GameObject Orange;
        public GameObject Pink;
        public GameObject Purple;
        public GameObject Red;
        public GameObject Yellow;
    }
    public ChangeColourLibrary colours;
    [Space]
    public Transform graphicHolder;
    GameObject customGraphic;

    BubbleBaseScript _base;
    /// <summary>
    /// Makes OnPopped run its pop sequence once per bubble.
    /// </summary>
    bool _triggered;

    void Start() {
        // ChangeCol now runs on every turn end until Anim_ColourDeath removes this listener.
        GameplayManager.Instance.endTurn.AddListener(ChangeCol);

        bubble = transform.GetComponent<BubbleBaseScript>();

        SetColour();
    }

    void Update()
    {
    }

    private void SetColour() {
        // SetColour also runs from the shrink tween's completion, so the old instance is destroyed
        // first to keep one graphic under graphicHolder.
        if (customGraphic) Destroy(customGraphic);
        
        // The bubble stores a group (A to G); the level maps that group to an actual library
        // colour, and that colour picks the prefab.
        var colour = Common.Instance.GetActualColourFromGroup(bubble.colour);

        if (colour == Common.LibraryColours.Blue) customGraphic = Instantiate(colours.Blue);
        if (colour == Common.LibraryColours.Green) customGraphic = Instantiate(colours.Green);
        if (colour == Common.LibraryColours.Orange) customGraphic = Instantiate(colours.Orange);
        if (colour == Common.LibraryColours.Pink) customGraphic = Instantiate(colours.Pink);
        if (colour == Common.LibraryColours.Purple) customGraphic = Instantiate(colours.Purple);
        if (colour == Common.LibraryColours.Red) customGraphic = Instantiate(colours.Red);
        if (colour == Common.LibraryColours.Yellow) customGraphic = Instantiate(colours.Yellow);

        // The graphic is placed at the holder's world position, parented to it, then given a local
        // scale of 0.2.
        customGraphic.transform.position = graphicHolder.position;
        customGraphic.transform.SetParent(graphicHolder);
        customGraphic.transform.localScale = new Vector3(.2f, .2f, .2f);
        // Hides the base sprite so only the prefab graphic shows.
        bubble.sprite.enabled = false;
    }

    public void ChangeCol() {
        // Bubbles that are popping, and cells with no object, keep their colour.
        if (bubble.popping) return;
        // positionInGrid holds the column in x and the row in y, so the grid is indexed [y][x].
        if (InGameGrid.Instance.gridList[(int)bubble.positionInGrid.y][(int)bubble.positionInGrid.x].obj == null) return;

        var colour = GetNextColour();

        bubble.colour = colour;
        // The grid cell's colour is updated along with the bubble, so grid-based checks see the
        // new group.
        InGameGrid.Instance.gridList[(int)bubble.positionInGrid.y][(int)bubble.positionInGrid.x].colour = colour;

        bubble.CheckColour();
        // The shrink takes 0.3s and then calls SetColour on this object. The grow has a 0.4s
        // delay, so it starts 0.1s after the swap and runs for another 0.3s.
        iTween.ScaleTo(graphicHolder.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "SetColour", "oncompletetarget", gameObject));
        iTween.ScaleTo(graphicHolder.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutElastic, "delay", 0.4f));

        bubble.sprite.enabled = false;
    }

    /// <summary>
    /// Cycles A→B→…→G→A, wrapping to A early when the next group is NONE for this level.
    /// Example: with group D NONE, C returns A.
    /// </summary>
    public GeneralScript.Groups GetNextColour() {
        if (bubble.colour == GeneralScript.Groups.A) {
            if (LevelManager.Instance.GroupColours.groupBColour == Common.LibraryColours.NONE) {
                return GeneralScript.Groups.A;
            } else {
                return GeneralScript.Groups.B;
            }
        }

        if (bubble.colour == GeneralScript.Groups.B) {
            if (LevelManager.Instance.GroupColours.groupCColour == Common.LibraryColours.NONE) {
                return GeneralScript.Groups.A;
            } else {
                return GeneralScript.Groups.C;
            }
        }

        if (bubble.colour == GeneralScript.Groups.C) {
            if (LevelManager.Instance.GroupColours.groupDColour == Common.LibraryColours.NONE) {
                return GeneralScript.Groups.A;
            } else {
                return GeneralScript.Groups.D;
            }
        }

        if (bubble.colour == GeneralScript.Groups.D) {
            if (LevelManager.Instance.GroupColours.groupEColour == Common.LibraryColours.NONE) {
                return GeneralScript.Groups.A;
            } else {
                return GeneralScript.Groups.E;
            }
        }

        if (bubble.colour == GeneralScript.Groups.E) {
            if (LevelManager.Instance.GroupColours.groupFColour == Common.LibraryColours.NONE) {
                return GeneralScript.Groups.A;
            } else {
                return GeneralScript.Groups.F;
            }
        }

        if (bubble.colour == GeneralScript.Groups.F) {
            if (LevelManager.Instance.GroupColours.groupGColour == Common.LibraryColours.NONE) {
                return GeneralScript.Groups.A;
            } else {
                return GeneralScript.Groups.G;
            }
        }

        // G has no next group and goes back to A; the final return also gives A for any value not
        // matched above.
        if (bubble.colour == GeneralScript.Groups.G) {
            return GeneralScript.Groups.A;
        }

        return GeneralScript.Groups.A;
    }

    public void OnPopped() {
        if (_triggered) return;
        _triggered = true;
        _base = GetComponent<BubbleBaseScript>();
        // With popping set, ChangeCol ignores this bubble from here on.
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);
        StartCoroutine(Anim_ColourDeath());
    }

    IEnumerator Anim_ColourDeath() {
        // The turn-end listener stays registered until the next frame; a ChangeCol call in the
        // meantime returns early because popping is already set.
        yield return null;

        GameplayManager.Instance.endTurn.RemoveListener(ChangeCol);

        // The bubble stays in the waiting queue for one frame plus 0.2s before the base effect
        // runs.
        yield return new WaitForSeconds(0.2f);

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
        _base.BaseEffectOverride();
    }
}
