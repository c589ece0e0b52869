/*
 * Turns an object either by a one-off iTween to the local Euler angles _rotateTo or, with
 * _onUpdate set, by spinning every frame; each re-enable first restores the rotation saved at the
 * first enable.
 */
using UnityEngine;

public class OnEnableFX_Rotate : MonoBehaviour {

    public bool _playOnEnable = false;
    Vector3 c_rotation;
    bool c_stored;
    public float _time = 1f;
    public Vector3 _rotateTo;
    public float _delay;
    public bool _onUpdate = true;

    private void OnEnable() {
        if (!c_stored) {
            c_rotation = transform.localEulerAngles;
            c_stored = true;
        }
        else {
            transform.localEulerAngles = c_rotation;
        }

        if (!_playOnEnable) {
            return;
        }

        PlayEffect();
    }

    public void PlayEffect() {
        // In spin mode Update already turns the object, so no tween is started.
        if (_onUpdate)
            return;

        iTween.Stop(gameObject);

        iTween_RotateTo();
    }

    void iTween_RotateTo() {
        iTween.RotateTo(gameObject, iTween.Hash("rotation", _rotateTo, "time", _time, "delay", _delay, "islocal", true));
    }

    void Update() {
        // With _onUpdate set, spins continuously at _rotateTo degrees per second scaled by _time,
        // so _time acts as a speed multiplier here.
        if (!_onUpdate)
            return;
        transform.Rotate(_rotateTo * (_time * Time.deltaTime));
    }

}
