/*
 * Gives a UI element press feedback: a press plays its clip or the shared tap sound and pops the
 * scale up by a fifth, and a release eases it back and raises _OnClick only once that return tween
 * completes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonSFX : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    public AudioClip _audio;
    /// <summary>
    /// Resting scale, read again from localScale while it is still zero, so an object first enabled
    /// at scale zero gets its real scale at the first press; for example (1,1,1) grows to
    /// (1.2,1.2,1.2).
    /// </summary>
    Vector3 c_scale;
    public UnityEvent _OnClick;

    private void OnEnable() {
        if (c_scale == Vector3.zero)
            c_scale = transform.localScale;

        iTween.Stop(gameObject);
        if (c_scale == Vector3.zero)
            c_scale = transform.localScale;
    }

    private void OnDisable() {
        iTween.Stop(gameObject);
    }

    public void OnPointerDown(PointerEventData _data) {
        if (c_scale == Vector3.zero)
            c_scale = transform.localScale;

        if(_audio != null) {
            AudioManager.Instance.PlaySFX(_audio, 1, 1);
        }
        else {
            AudioManager.Instance.PlayGenericTap();
        }

        iTween.ScaleTo(gameObject, iTween.Hash("scale", c_scale * 1.2f, "time", 0.2f, "islocal", true, "easetype", "easeOutBack"));
    }

    public void OnPointerUp(PointerEventData _data) {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", c_scale, "time", 0.2f, "islocal", true, "easetype", "easeOutBack", "oncompletetarget", gameObject, "oncomplete", "iTween_OnComplete_Tween"));
    }

    public void iTween_OnComplete_Tween() {
        _OnClick.Invoke();
    }
}
