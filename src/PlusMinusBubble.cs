/*
 * Makes a bubble that switches at each turn end between adding and removing one bubble from the
 * remaining count, and applies its current value when popped. The turn-end listener cross-fades
 * the Plus and Minus graphics and flips bubbleDifference between 1 and -1. OnPopped applies the
 * value to bubblesRemaining and the bag UI, plays the matching triggered animation, and holds the
 * bubble in the gameplay waiting queue until it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class PlusMinusBubble : MonoBehaviour {

	public GameObject Minus;
    public GameObject Plus;
    public GameObject MinusTriggered;
    public GameObject PlusTriggered;

    public SkeletonAnimation minusAnim;
    public SkeletonAnimation plusAnim;

    private BubbleBaseScript _base;
	bool _triggered;

	/// <summary>
	/// Holds +1 while Plus is showing and -1 while Minus is; starts at +1.
	/// </summary>
	int bubbleDifference = 1;

	void Start() {
		_base = GetComponent<BubbleBaseScript>();
		GameplayManager.Instance.endTurn.AddListener (OnTurn);
	}

	public void OnTurn() {
        if (_triggered) {
            return;
        }
        // A bubble already popping keeps its current value.
        if (_base.popping) {
			return;
		}
		StartCoroutine (Anim_Swap());
	}

	IEnumerator Anim_Swap() {

		float percent = 0;
		while (percent < 1) {
			// Alpha moves 3 units per second, so a fade lasts about a third of a second; the sign
			// flips only after the fade ends, so a pop mid-fade uses the old value.
			percent += 3 * Time.deltaTime;

			if (bubbleDifference == 1) {
				Plus.GetComponent<Renderer> ().material.SetColor ("_Color", new Color (1, 1, 1, 1 - percent));
				Minus.GetComponent<Renderer> ().material.SetColor ("_Color", new Color (1, 1, 1, percent));
			} else {
				Minus.GetComponent<Renderer> ().material.SetColor ("_Color", new Color (1, 1, 1, 1 - percent));
				Plus.GetComponent<Renderer> ().material.SetColor ("_Color", new Color (1, 1, 1, percent));
			}

			yield return null;
		}
		bubbleDifference = -bubbleDifference;
	}

	/// <summary>
	/// Setting _triggered first means later pops and turn-end swaps are ignored.
	/// </summary>
	public void OnPopped() {
        if (_triggered) {
            return;
        }
		_triggered = true;

		_base = GetComponent<BubbleBaseScript>();
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue (_base);

		StartCoroutine (Anim_Pop ());
	}

	IEnumerator Anim_Pop() {
		// Example: with -1 the count drops by one and BallbagRemove receives -1 unchanged.
		GameplayManager.Instance.bubblesRemaining += bubbleDifference;
		if (bubbleDifference > 0) {
			PowerupUI.Instance.BallbagAdd(bubbleDifference);
		}
		else {
			PowerupUI.Instance.BallbagRemove(bubbleDifference);
		}

		if (bubbleDifference == 1) {
            PlusTriggered.SetActive(true);
            Minus.SetActive(false);
            Plus.SetActive(false);
            TrackEntry track = plusAnim.AnimationState.SetAnimation(0, "PlusTriggered", false);
            while (!track.IsComplete) {
                yield return null;
            }
		} else {
            MinusTriggered.SetActive(true);
            Minus.SetActive(false);
            Plus.SetActive(false);
            TrackEntry track = minusAnim.AnimationState.SetAnimation (0, "MinusTriggered", false);
            
            while (!track.IsComplete) {
                yield return null;
            }
        }
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
        while (PowerupUI.Instance.IsAnimating()) yield return null;
        _base.BaseEffectOverride ();
        yield return new WaitForSeconds(0.2f);

		GameplayManager.Instance.RemoveSpecialFromWaitingQueue (_base);

        _base.Destroyed ();
	}
    /// <summary>
    /// Leaves the turn event and makes sure the base is released if this object is destroyed some
    /// other way.
    /// </summary>
    void OnDestroy() {
        // Removes the turn-end listener first, so the manager stops calling a destroyed object.
        GameplayManager.Instance.endTurn.RemoveListener(OnTurn);
        if (_base) {
            _base.Destroyed();
        }
    }
}
