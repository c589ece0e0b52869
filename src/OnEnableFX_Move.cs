/*
 * Moves an object to a fixed local position with iTween, optionally on enable and optionally on
 * repeat, starting each run from the position it had when first enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnEnableFX_Move : MonoBehaviour {

    public bool _playOnEnable = false;
    Vector3 c_position;
    bool c_stored;
    public float _time = 1f;
    public Vector3 _moveTo;
    public float _delay;
    Coroutine _anim;
    public bool _loop;

    /// <summary>
    /// Remembers the first local position and snaps back to it on later enables so each move starts
    /// from the same place.
    /// </summary>
    private void OnEnable() {
        if (!c_stored) {
            c_position = transform.localPosition;
            c_stored = true;
        }
        else {
            transform.localPosition = c_position;
        }

        if (!_playOnEnable) {
            return;
        }

        PlayEffect();
    }

    public void PlayEffect() {
        if (_anim != null) {
            StopCoroutine(_anim);
            _anim = null;
        }
        iTween.Stop(gameObject);
        transform.localPosition = c_position;
        _anim = StartCoroutine(iTween_MoveTo());
    }

    IEnumerator iTween_MoveTo() {
        yield return new WaitForEndOfFrame();

        // _moveTo is a target position in the parent's space, not an offset.
        iTween.MoveTo(gameObject, iTween.Hash("position", _moveTo, "time", _time, "delay", _delay, "islocal", true));

        if (!_loop)
            yield break;

        // The loop restarts every 4 s whatever _time and _delay are, so PlayEffect stops any move
        // that lasts longer than that before it ends.
        yield return new WaitForSeconds(4f);

        transform.localPosition = c_position;
        PlayEffect();
    }

}
