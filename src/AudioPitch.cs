/*
 * On Awake, gives the audio source a random pitch between _minPitch and _maxPitch.
 */
using UnityEngine;

public class AudioPitch : MonoBehaviour
{
    public AudioSource _source;
    public float _minPitch = 0.9f;
    public float _maxPitch = 1.1f;

    private void Awake()
    {
        _source.pitch = Random.Range(_minPitch, _maxPitch);
    }
}
