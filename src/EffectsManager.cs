/*
 * Drives one-shot screen effects by animating fields on camera filter components and a gradient
 * sprite. Each public trigger starts iTween value tweens whose update and completion callbacks are
 * named by string and aimed at this object, so each matching public method is called every tween
 * step with the current value. The quake and gradient effects turn themselves off through
 * completion callbacks, and the shockwave coroutine disables its filter after a per-frame ramp.
 * Awake fills the static Instance only when it is still empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class EffectsManager : MonoBehaviour
{

    public static EffectsManager Instance;

    public Camera _camera;

    [Space]
    public CameraFilterPack_Distortion_Water_Drop _Water;
    public CameraFilterPack_Distortion_ShockWaveManual _Shock;
    public CameraFilterPack_FX_EarthQuake _Quake;
    public CameraFilterPack_Vision_Rainbow _Rainbow;
    public CameraFilterPack_Gradients_NeonGradient _Neon;

    public SpriteRenderer _gradient;
    private Transform _gradientTransform;
    private bool _gradient_playing;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void Neon()
    {
        float _middle = 0.33f;

        // Two tweens run back to back, because the second is delayed by the first one's 0.5 s
        // duration: Fade goes 0 to 0.33 and then back to 0 over one second in all.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", _middle,
            "time", .5f,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Neon"));
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _middle,
            "to", 0,
            "time", .5f,
            "delay", 0.5f,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Neon"));
    }

    public void iTween_OnUpdate_Neon(float _value)
    {
        _Neon.Fade = _value;
    }

    public void CheekyRainbow()
    {
        float _middle = 0.75f;

        // Same two-stage pattern as Neon but inverted: Vision dips from 1 to 0.75 and returns to
        // 1.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", _middle,
            "time", .5f,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Rainbow"));
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _middle,
            "to", 1,
            "time", .5f,
            "delay", 0.5f,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Rainbow"));
    }

    public void iTween_OnUpdate_Rainbow(float _value)
    {
        _Rainbow.Vision = _value;
    }

    private void Start()
    {
        if (_Water != null)
        {
            // Keeps the water drop filter off until something else enables it.
            _Water.enabled = false;
        }
    }

    public void QuakeSoft()
    {
        float _speed = 75f;
        float _value = 0.01f;
        float _time = 0.2f;
        float _delay = 0.1f;
        Quake(_speed, _value, _time, _delay);
    }
    public void QuakeHard()
    {
        float _speed = 75f;
        float _value = 0.05f;
        float _time = 0.3f;
        float _delay = 0.1f;
        Quake(_speed, _value, _time, _delay);
    }

    /// <summary>
    /// The quake starts at full strength at once, holds through the delay, then decays to zero. For
    /// QuakeSoft that is X and Y at 0.01 for 0.1 s, falling to 0 over 0.2 s, after which the filter
    /// is disabled.
    /// </summary>
    private void Quake(float _speed, float _value, float _time, float _delay)
    {
        _Quake.enabled = true;
        _Quake.Speed = _speed;
        // Applies the starting amplitude immediately, since the tween only begins sending values
        // after its delay.
        iTween_OnUpdate_Quake(_value);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _value,
            "to", 0,
            "time", _time,
            "delay", _delay,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Quake",
            "oncompletetarget", gameObject,
            "oncomplete", "iTween_OnComplete_Quake"));
    }

    public void iTween_OnUpdate_Quake(float _value)
    {
        _Quake.X = _value;
        _Quake.Y = _value;
    }

    public void iTween_OnComplete_Quake()
    {
        _Quake.enabled = false;
    }

    public void BubbleSpecialFX(Vector3 _location)
    {
        // The implicit Vector3-to-Vector2 conversion drops the viewport depth and keeps the 0 to 1
        // screen fractions that PosX and PosY take.
        Vector2 viewport = _camera.WorldToViewportPoint(_location);
        _Shock.enabled = true;
        // Clears any Invoke calls still pending on the shockwave component before it is reused.
        _Shock.CancelInvoke();
        _Shock.PosX = viewport.x;
        _Shock.PosY = viewport.y;

        float _time = 1f;
        float _size = 5f;

        // Value sweeps -0.1 to 2 while Size shrinks 5 to 0, both over one second, so the ring
        // widens as it thins.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", -0.1f,
            "to", 2,
            "time", 1,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Value"));
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _size,
            "to", 0,
            "time", _time,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Size"));
    }

    public void iTween_OnUpdate_Value(float _value)
    {
        _Shock.Value = _value;
    }

    public void iTween_OnUpdate_Size(float _value)
    {
        _Shock.Size = _value;
    }

    public void GradientLineBlast(Transform _bubble, Color _colour)
    {
        // While a blast is fading, further calls are ignored until the fade's completion callback
        // clears the flag.
        if (_gradient_playing)
        {
            return;
        }

        _gradient_playing = true;
        _gradientTransform = _bubble;
        _gradient.color = _colour;

        _gradient.gameObject.SetActive(true);
        // Starts flat on Y and grows to full height over 0.75 s while the alpha fades from 1 to 0
        // over the same time.
        _gradient.transform.localScale = new Vector3(2, 0, 1);
        iTween.ScaleTo(_gradient.gameObject, iTween.Hash(
            "y", 1,
            "time", 0.75f,
            "islocal", true));

        // The tween runs on the gradient object, but its callbacks are sent to this object, where
        // the handlers live.
        iTween.ValueTo(_gradient.gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", .75f,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Fade",
            "oncompletetarget", gameObject,
            "oncomplete", "iTween_OnComplete_Fade"));
    }

    public void iTween_OnUpdate_Fade(float _value)
    {
        _gradient.color = new Color(_gradient.color.r, _gradient.color.g, _gradient.color.b, _value);
    }

    public void iTween_OnComplete_Fade()
    {
        _gradient_playing = false;
    }

    /// <summary>
    /// Pins the gradient to the tracked bubble's height at world X and Z of 0. The tracked
    /// transform is never reset here, so the gradient keeps following it after the fade ends.
    /// </summary>
    void Update()
    {
        if (_gradientTransform != null)
        {
            _gradient.transform.position = new Vector3(0, _gradientTransform.position.y, 0);
        }
    }

    public void StarShockwave(Vector2 _pos)
    {
        StartCoroutine(Shock(_pos, true));
    }

    public void StrawberryShockwave(Vector2 _pos)
    {
        StartCoroutine(Shock(_pos, false));
    }

    /// <summary>
    /// Star shockwaves wait 0.7 s before showing, while strawberry ones show at once. Value then
    /// rises 0.08 per frame, so it passes 1 after 13 frames (0.96 after 12, then 1.04). The
    /// duration therefore depends on frame rate.
    /// </summary>
    IEnumerator Shock(Vector2 _loc, bool delay)
    {
        _Shock.Size = 1.5f;
        // Unlike BubbleSpecialFX, this uses Camera.main rather than the assigned _camera.
        _Shock.PosX = Camera.main.WorldToViewportPoint(_loc).x;
        _Shock.PosY = Camera.main.WorldToViewportPoint(_loc).y;

        if (delay)
        {
            yield return new WaitForSeconds(0.7f);
        }
        _Shock.enabled = true;
        _Shock.Value = 0;

        float val = 0;
        while (val < 1f)
        {
            val += 0.08f;
            _Shock.Value = val;
            yield return null;
        }

        _Shock.enabled = false;
    }
}
