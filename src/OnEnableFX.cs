/*
 * Plays an entrance animation each time the object is enabled: it records the resting scale, hides
 * the object at zero scale, and then either bounces it back up or flies it in from twenty times
 * its size while fading the alpha of its Image or Text from 0 to 1. Both animations reach
 * iTween_OnStart and iTween_OnComplete through iTween callbacks. Those raise the optional
 * UnityEvents, play the sound and optionally call EffectsManager.QuakeSoft.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class OnEnableFX : MonoBehaviour {

    public enum AnimationType {
        GrowInBounce, FlyInSmack
    }
    public AnimationType _animationType;

    /// <summary>
    /// Target scale, taken from localScale while it is still zero; an object that is at zero scale
    /// when it is enabled animates towards zero.
    /// </summary>
    Vector3 c_size;
    public bool _hideOnEnable = true;
    public float _time = 0.5f, _delay = 0;
    public bool _useQuake = false;

    [Header("Sound FX")]
    public AudioClip _sfx;
    public float _volume = 1;
    public float _pitch = 1;

    [Space]
    public bool _OnTweenStartEnabled = true;
    public UnityEvent _OnTweenStart;
    public bool _OnTweenFinishEnabled = true;
    public UnityEvent _OnTweenFinish;

    Coroutine _anim;

    Image c_image;
    Text c_text;

    private void OnEnable() {
        if (c_size == Vector3.zero)
            c_size = transform.localScale;

        if (_hideOnEnable) {
            transform.localScale = Vector3.zero;
            // Lets scripts on this object and its children that listen for OnEnable_OverrideScale,
            // such as PulsateFX, drop their own tweens and match the hidden scale.
            BroadcastMessage("OnEnable_OverrideScale", Vector3.zero, SendMessageOptions.DontRequireReceiver);
        }
        SetComponent();

        // A re-enable restarts the entrance and drops a coroutine that is still waiting for the
        // end of the frame.
        if (_anim != null) {
            StopCoroutine(_anim);
            _anim = null;
        }

        if(_animationType == AnimationType.GrowInBounce) {
            _anim = StartCoroutine(iTween_BounceIn());
        }
        if (_animationType == AnimationType.FlyInSmack) {
            _anim = StartCoroutine(iTween_FlyIn());
        }
    }

    IEnumerator iTween_BounceIn() {
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(gameObject, iTween.Hash("scale", c_size, "time", _time, "delay", _delay, "easetype", "easeOutBack", "onstarttarget", gameObject, "onstart", "iTween_OnStart", "oncompletetarget", gameObject, "oncomplete", "iTween_OnComplete"));
    }

    public void iTween_OnStart() {
        if(_OnTweenStartEnabled)
            _OnTweenStart.Invoke();

        if (_sfx != null)
            AudioManager.Instance.PlaySFX(_sfx, _volume, _pitch);
    }

    public void iTween_OnComplete() {
        if (_OnTweenFinishEnabled)
            _OnTweenFinish.Invoke();

        if (_useQuake)
            EffectsManager.Instance.QuakeSoft();
    }

    IEnumerator iTween_FlyIn() {
        yield return new WaitForEndOfFrame();
        iTween_OnUpdate_Fade(0);
        // For example, with c_size (1,1,1) it starts at (20,20,20) and shrinks back to (1,1,1)
        // over _time. The ValueTo below carries the fade and the start and finish callbacks, so
        // they fire once.
        transform.localScale = c_size * 20;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", c_size, "time", _time, "delay", _delay, "easetype", "easeInSine"));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", _time, "delay", _delay, "easetype", "easeInSine", "onupdatetarget", gameObject, "onupdate", "iTween_OnUpdate_Fade", "onstarttarget", gameObject, "onstart", "iTween_OnStart", "oncompletetarget", gameObject, "oncomplete", "iTween_OnComplete"));
    }

    public void iTween_OnUpdate_Fade(float _value) {
        FadeComponent(_value);
    }

    void FadeComponent(float _value) {
        if (c_image != null) {
            c_image.color = new Color(c_image.color.r, c_image.color.g, c_image.color.b, _value);
        }

        if (c_text != null) {
            c_text.color = new Color(c_text.color.r, c_text.color.g, c_text.color.b, _value);
        }
    }

    void SetComponent() {
        if (c_image == null)
            c_image = GetComponent<Image>();

        if (c_text == null)
            c_text = GetComponent<Text>();
    }
}
