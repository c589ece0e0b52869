/*
 * Makes a bubble that, when popped, pops every colour-using bubble of its own colour in the
 * visible rows. Start instantiates a colour-specific graphic from the serialized library and
 * parents it to graphicContainer. OnPopped marks the bubble popping and holds it in the gameplay
 * waiting queue. It then runs a coroutine that gathers the matching bubbles, waits a frame and
 * pops those not already popping, using this special's type and score multiplier, before releasing
 * and destroying the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopAllOfSourceColour : MonoBehaviour {

	BubbleBaseScript _base;
	bool _triggered;

	[Space]
	public PopAllColourLibrary colours;
	public Transform graphicContainer;
	GameObject customGraphic;

	[Space]
	public float _scoreMultiplier = 1;

	void Start() {
		SetUpColour();
	}

    public void OnPopped()
    {
        if (_triggered)
        {
            return;
        }
        _triggered = true;

        _base = GetComponent<BubbleBaseScript>();
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        StartCoroutine(Anim_ColourEffect());
    }

    /// <summary>
    /// The group colour is mapped to a library colour, and only the matching entry of the seven is
    /// instantiated.
    /// </summary>
    void SetUpColour()
    {
        _base = GetComponent<BubbleBaseScript>();

        Common.LibraryColours _colour = Common.Instance.GetActualColourFromGroup(_base.colour);
        if (_colour == Common.LibraryColours.Blue) customGraphic = Instantiate(colours.Blue);
        if (_colour == Common.LibraryColours.Green) customGraphic = Instantiate(colours.Green);
        if (_colour == Common.LibraryColours.Orange) customGraphic = Instantiate(colours.Orange);
        if (_colour == Common.LibraryColours.Pink) customGraphic = Instantiate(colours.Pink);
        if (_colour == Common.LibraryColours.Purple) customGraphic = Instantiate(colours.Purple);
        if (_colour == Common.LibraryColours.Red) customGraphic = Instantiate(colours.Red);
        if (_colour == Common.LibraryColours.Yellow) customGraphic = Instantiate(colours.Yellow);

        customGraphic.transform.SetParent(graphicContainer);
        customGraphic.transform.localScale = Vector3.one;
        customGraphic.transform.position = graphicContainer.position;
    }

    /// <summary>
    /// Bubbles gathered for popping by the coroutine.
    /// </summary>
    List<GameObject> bubbles = new List<GameObject>();

	IEnumerator Anim_ColourEffect() {

		InGameGrid grid = InGameGrid.Instance;

		// Scans the lowest occupied row and up to RowsOnScreen rows above it. Example: lowestY 15
		// with RowsOnScreen 10 gives rows 5 to 15; lowestY 8 gives rows 0 to 8.
		int max = grid.lowestY + 1;
		int min = grid.lowestY <= GeneralScript.Instance.RowsOnScreen ? 0 : grid.lowestY - GeneralScript.Instance.RowsOnScreen;

		// Calculate all the bubbles to pop
		for (int rows = min; rows < max; rows++) {
			for (int columns = 0; columns < grid.gridList[rows].Count; columns++) {

				if (grid.gridList[rows][columns].colour == _base.colour) {

					// The cell colour must match and the bubble must also have useColour set.
					if (grid.gridList[rows][columns].obj.GetComponent<BubbleBaseScript>().useColour) {
						GameObject bubbleObj = GridHelpers.GetBubbleObj(new Vector2(columns, rows));
						if (bubbleObj != null) {
							bubbles.Add(GridHelpers.GetBubbleObj(new Vector2(columns, rows)));
						}
					}
				}
			}
		}

        // The whole list is gathered before any bubble is popped.
        yield return new WaitForEndOfFrame();

		foreach (GameObject bubble in bubbles) {
			// Entries destroyed or already popping by now are skipped.
			if (bubble != null) {
				BubbleBaseScript _b = bubble.GetComponent<BubbleBaseScript>();
				if (!_b.popping) {
					_b.PopBubble (_base.Special, true, _scoreMultiplier);
				}
			}
		}

		yield return new WaitForSeconds(0.2f);
		GameplayManager.Instance.RemoveSpecialFromWaitingQueue (_base);
        _base.Destroyed ();
	}

	[System.Serializable]
	public class PopAllColourLibrary {
		public GameObject Blue, Green, Orange, Pink, Purple, Red, Yellow;
	}

}
