/*
 * Each enable plays the source, silent first if _fadeIn is set, then tweens volume to 1 over one
 * second after _delay.
 */
using UnityEngine;

public class AudioFX : MonoBehaviour
{
    public AudioSource _source;
    public float _delay = 0f;

    public bool _fadeIn = true;

    void OnEnable()
    {
        if (_fadeIn)
            _source.volume = 0f;
        _source.Play();
        FadeIn();
    }

    private void FadeIn()
    {
        iTween.AudioTo(this.gameObject, iTween.Hash("audiosource", _source, "volume", 1f, "time", 1f, "delay", _delay));
    }
}
