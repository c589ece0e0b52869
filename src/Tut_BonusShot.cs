/*
 * Plays a fixed Spine countdown on the bubble from Plus5 down to Plus1, pairing each hold
 * animation with a transition and updating the text to the matching value. Each step sets a
 * non-looping animation on track 0 and waits frame by frame until its TrackEntry reports
 * completion. The final Plus1 animation loops, and the coroutine ends there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;

public class Tut_BonusShot : MonoBehaviour {

	public SkeletonAnimation _bubble;
	public Text _text;

	void OnEnable()
	{
		StartCoroutine(Anim_DoBubbleChange());
	}

	IEnumerator Anim_DoBubbleChange ()
	{
		
		_text.text = "+5";
		TrackEntry _track = _bubble.AnimationState.SetAnimation(0, "Plus5", false);
		while (!_track.IsComplete)
		{
			yield return null;
		}

		// The text still reads "+5" during this transition; it changes only after the transition
		// completes.
		_track = _bubble.AnimationState.SetAnimation(0, "Plus5to4", false);
		while (!_track.IsComplete)
		{
			yield return null;
		}
		_text.text = "+4";
		_track = _bubble.AnimationState.SetAnimation(0, "Plus4", false);

		while (!_track.IsComplete)
		{
			yield return null;
		}
		_track = _bubble.AnimationState.SetAnimation(0, "Plus4to3", false);

		while (!_track.IsComplete)
		{
			yield return null;
		}
		_text.text = "+3";
		_track = _bubble.AnimationState.SetAnimation(0, "Plus3", false);
		while (!_track.IsComplete)
		{
			yield return null;
		}
		_track = _bubble.AnimationState.SetAnimation(0, "Plus3to2", false);

		while (!_track.IsComplete)
		{
			yield return null;
		}
		_text.text = "+2";
		_track = _bubble.AnimationState.SetAnimation(0, "Plus2", false);
		while (!_track.IsComplete)
		{
			yield return null;
		}
		_track = _bubble.AnimationState.SetAnimation(0, "Plus2to1", false);

		while (!_track.IsComplete)
		{
			yield return null;
		}
		_text.text = "+1";
		_bubble.AnimationState.SetAnimation(0, "Plus1", true);
		
	}
}
