using UnityEngine;

public class OnEnableFX_Rotate : MonoBehaviour {

    public bool _playOnEnable = false;
    Vector3 c_rotation;
    public float _time = 1f;
    public Vector3 _rotateTo;
    public float _delay;
    public bool _onUpdate = true;

    private void OnEnable() {
        if (c_rotation == Vector3.zero) {
            c_rotation = transform.localEulerAngles;
        }
        else {
            transform.localEulerAngles = c_rotation;
        }

        if (!_playOnEnable) {
            return;
        }

        PlayEffect();
    }

    /// <summary>
    /// With _onUpdate set, Update's continuous spin is the effect and the one-shot tween is
    /// skipped.
    /// </summary>
    public void PlayEffect() {
        if (_onUpdate)
            return;

        iTween.Stop(gameObject);

        iTween_RotateTo();
    }

    void iTween_RotateTo() {
        iTween.RotateTo(gameObject, iTween.Hash("rotate", _rotateTo, "time", _time, "delay", _delay, "islocal", true));
    }

    void Update() {
        // Spins continuously at _rotateTo degrees per second scaled by _time, so _time acts as a
        // speed multiplier here.
        transform.Rotate(_rotateTo * (_time * Time.deltaTime));
    }

}
