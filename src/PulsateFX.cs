/*
 * Pulses an object's scale: PlayEffect punches it by _amount over _time, then repeats every
 * _cooldown seconds while the object is active. The defaults give a 0.2 punch lasting 1.5 s every
 * 3 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PulsateFX : MonoBehaviour {

    public bool _playOnEnable = false;
    [Space]
    public float _amount = 0.2f;
    public float _time = 1.5f;

    public float _cooldown = 3f;
    public bool _listenToOverride = true;

    Coroutine _anim;

    private void OnEnable() {
        if(_anim != null) {
            StopCoroutine(_anim);
            _anim = null;
        }

        if(_playOnEnable) {
            PlayEffect();
        }
    }

    /// <summary>
    /// Receives the OnEnable_OverrideScale broadcast sent by OnEnableFX; it stops this object's
    /// tweens and takes the given scale, so the entrance animation is not mixed with a running
    /// pulse.
    /// </summary>
    public void OnEnable_OverrideScale(Vector3 _scale) {
        if (!_listenToOverride)
            return;

        iTween.Stop(gameObject);
        transform.localScale = _scale;
        Debug.LogWarning("FX override!");
    }

    public void PlayEffect() {
        if (_anim != null) {
            StopCoroutine(_anim);
            _anim = null;
        }
        iTween.Stop(gameObject);
        _anim = StartCoroutine(PlayPulsate());
    }

    IEnumerator PlayPulsate() {
        yield return new WaitForEndOfFrame();
        while (gameObject.activeInHierarchy) {
            iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(_amount, _amount, _amount), "time", _time));
            yield return new WaitForSeconds(_cooldown);
        }
    }

}
