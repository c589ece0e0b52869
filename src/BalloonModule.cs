using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drifts a balloon upward while it sways sideways and tilts, using three nested transforms so each
/// tween drives its own axis without fighting the others.
/// </summary>
public class BalloonModule : MonoBehaviour {

    public Transform _vertical;
    public Transform _horizontal;
    public Transform _rotate;

    float _period;

	// Use this for initialization
	void Start () {
        StartCoroutine(Anim_Rotate());
        StartCoroutine(Anim_Horizontal());
        StartCoroutine(Anim_Vertical());
	}

    /// <summary>
    /// _period is picked here and reused by the horizontal sway, so tilt and sway share one period; the
    /// other loop starts in the same Start call and reads it afterwards.
    /// </summary>
    IEnumerator Anim_Rotate() {
        _period = Random.Range(0.9f, 1.8f);

        while (true) {
            iTween.RotateTo(_rotate.gameObject, iTween.Hash("z", 10, "time", _period, "islocal", true, "easetype", "easeInOutSine"));
            yield return new WaitForSeconds(_period);
            iTween.RotateTo(_rotate.gameObject, iTween.Hash("z", -10, "time", _period, "islocal", true, "easetype", "easeInOutSine"));
            yield return new WaitForSeconds(_period);
        }
    }

    IEnumerator Anim_Horizontal() {
        while (true) {
            iTween.MoveTo(_horizontal.gameObject, iTween.Hash("x", 40, "time", _period, "islocal", true, "easetype", "easeInOutSine"));
            yield return new WaitForSeconds(_period);
            iTween.MoveTo(_horizontal.gameObject, iTween.Hash("x", -40, "time", _period, "islocal", true, "easetype", "easeInOutSine"));
            yield return new WaitForSeconds(_period);
        }
    }

    IEnumerator Anim_Vertical() {
        // Rises at a fixed speed rather than over a fixed time, then the balloon is switched off
        // after four seconds whether or not it has finished moving.
        iTween.MoveTo(_vertical.gameObject, iTween.Hash("y", 1000, "speed", 1000f, "islocal", true, "easetype", "linear"));
        yield return new WaitForSeconds(4f);
        gameObject.SetActive(false);
    }
}
