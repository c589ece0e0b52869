/*
 * Makes a bubble that, when popped while unchained, pops every unchained bubble of a chosen colour
 * in the visible rows. The colour comes from the bubble that just stuck. A random on-screen colour
 * is used instead when this bubble was popped by a special or the stuck cell is outside the grid
 * or empty. The coroutine spawns an explosion orb on each target in turn, pops the whole list
 * together, shrinks and destroys the orbs, then leaves the waiting queue and destroys the base.
 * OnDestroy removes the orbs and pops the list if destruction comes after triggering but before
 * the pop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PopAllOfStuckColour : MonoBehaviour {

    BubbleBaseScript _base;
	bool _triggered;
    /// <summary>
    /// Set by PopList, so the gathered list is popped at most once, whether by the coroutine or by
    /// OnDestroy.
    /// </summary>
    bool _pop_triggered;

	public float _scoreMultiplier = 1;

	void Start() {
		_base = GetComponent<BubbleBaseScript>();
	}

    public void OnPopped()
    {
        //If this is chained then do not allow this to trigger
        if (_base.chained)
            return;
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

    List<GameObject> bubbles = new List<GameObject>();
    List<GameObject> _orbs = new List<GameObject>();

    IEnumerator Anim_ColourEffect() {

		InGameGrid grid = InGameGrid.Instance;
		GameplayManager gameManager = GameplayManager.Instance;

		GeneralScript.Groups colour;
		// Uses the colour of the bubble that just stuck; popped by a special, or with no valid
		// stuck colour, it picks a random colour on screen.
		if (gameManager.bubbleStuckPos != new Vector2(-1, -1) && !_base._poppedViaSpecial) {
            // (-1, -1) means no stuck position is recorded.
            if(GridHelpers.IsInsideGrid(gameManager.bubbleStuckPos) && grid.gridList[(int)gameManager.bubbleStuckPos.y][(int)gameManager.bubbleStuckPos.x].colour != GeneralScript.Groups.None){
                colour = grid.gridList[(int)gameManager.bubbleStuckPos.y][(int)gameManager.bubbleStuckPos.x].colour;
            }else{
                colour = GridHelpers.GetRandomGroupOnScreen();
            }
		} else {
            colour = GridHelpers.GetRandomGroupOnScreen();
		}
			
		int max = grid.lowestY + 1;
		int min = grid.lowestY <= GeneralScript.Instance.RowsOnScreen ? 0 : grid.lowestY - GeneralScript.Instance.RowsOnScreen;

		// Calculate all the bubbles to pop
		for (int rows = min; rows < max; rows++) {
			for (int columns = 0; columns < grid.gridList[rows].Count; columns++) {

				GameObject bubbleObj = GridHelpers.GetBubbleObj(new Vector2(columns, rows));
				BubbleBaseScript _bubbleScript = GridHelpers.GetBubbleScript(new Vector2(columns, rows));
				if (bubbleObj != null) {
                    // Chained bubbles are never taken.
                    if(!_bubbleScript.chained){
                        BubbleBaseScript _b = GridHelpers.GetBubbleScript (new Vector2(columns, rows));
                        if (_b.colour == colour &&
                            !_b.popping) {
                            // Besides plain bubbles, only ReleaseTrapped and PopAllOfThisColour
                            // specials are taken; other specials are left alone.
                            if (_b.Special == GeneralScript.Specials.None || 
                            _b.Special == GeneralScript.Specials.ReleaseTrapped ||
                            _b.Special == GeneralScript.Specials.PopAllOfThisColour) {
                                bubbles.Add (bubbleObj);
                            }
                        }
                    }
				}
			}
		}

		foreach (GameObject bubble in bubbles) {
			if (bubble != null) {
				BubbleBaseScript _b = bubble.GetComponent<BubbleBaseScript>();
				if (!_b.popping) {

					Common.LibraryColours _colour = Common.Instance.GetActualColourFromGroup(colour);

					GameObject _display = Common.Instance.GetAssetsFromColour(_colour)._novaExplosion.gameObject;
					GameObject _explosion = Instantiate (_display);
					_explosion.transform.position = bubble.transform.position;
					_explosion.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
					_orbs.Add (_explosion);

					// Orbs appear one at a time, 0.025 s apart, so 20 targets take half a second
					// before anything pops.
					yield return new WaitForSeconds (0.025f);
				}
			}
		}

        // All targets pop together after the last orb appears.
        PopList();

		foreach (GameObject _g in _orbs) {
			iTween.ScaleTo (_g, Vector3.zero, 0.5f);
		}

		// Matches the 0.5 s shrink tween before the orbs are destroyed.
		yield return new WaitForSeconds(0.5f);

        SceneCleanup();

		yield return new WaitForSeconds(0.2f);
		GameplayManager.Instance.RemoveSpecialFromWaitingQueue (_base);
        _base.Destroyed ();
	}

    void SceneCleanup() {
        foreach (GameObject _g in _orbs) {
            Destroy(_g);
        }
        _orbs.Clear();
    }

    void PopList()
    {
        if (_pop_triggered)
        {
            return;
        }
        _pop_triggered = true;

        foreach (GameObject bubble in bubbles)
        {
            if (bubble != null)
            {
                BubbleBaseScript _b = bubble.GetComponent<BubbleBaseScript>();
                if (!_b.popping)
                {
                    _b.PopBubble(_base.Special, true, _scoreMultiplier);
                }
            }
        }
    }

    void OnDestroy() {
        if (_base) {
            _base.Destroyed();
        }
        // Nothing to clean up if the effect never started; if it started but the pop never ran,
        // the list is popped here after logging an error.
        if (!_triggered) return;
        SceneCleanup();
        if (_pop_triggered) return;
        Debug.LogError(string.Format("** [Fail Safe was Triggered] {0} Object; {1} Loc; {2} **", _base.Special, gameObject.name, _base.positionInGrid));
        PopList();
    }
}
