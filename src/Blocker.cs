/*
 * Breaks a blocker bubble. OnPopped runs once: it marks the bubble popping, adds it to the waiting
 * queue and starts Anim_BlockerBreak. That coroutine hides the image, plays the brick particles
 * until they finish, leaves the queue and calls Destroyed. The static _audioPlaying flag is shared
 * by every blocker, so blockers breaking together play one sound between them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Blocker : MonoBehaviour
{
    // cached
    BubbleBaseScript _base;
    bool _triggered;

    public GameObject imge;
    public ParticleSystem bricks;

    public static bool _audioPlaying = false;

    public AudioClip[] _sfx;


    void Start ()
    {
        _base = GetComponent<BubbleBaseScript>();
    }

    /// <summary>
    /// Has no chained check, so a chained pop still breaks a blocker.
    /// </summary>
    public void OnPopped ()
    {
        if (_triggered)
            return;
        _triggered = true;

        _base = GetComponent<BubbleBaseScript>();

        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        StartCoroutine( Anim_BlockerBreak() );
    }

    IEnumerator Anim_BlockerBreak (  )
    {
        if (!_audioPlaying)
        {
            float _r = Random.Range( 0.9f, 1.1f );
            int _i = Random.Range( 0, _sfx.Length );

            AudioManager.Instance.PlaySFX( _sfx[_i], 0.7f, _r );

            _audioPlaying = true;
        }

        imge.SetActive(false);

        yield return null;

        bricks.Play();

        while (bricks.IsAlive(true))
        {
            yield return null;
        }

        // Cleared only when this blocker's particles finish, so a later break can play a sound
        // again.
        _audioPlaying = false;

        yield return new WaitForSeconds( 0.1f );

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);

        _base.Destroyed();
    }

    /// <summary>
    /// Calls Destroyed on the bubble script when this component is destroyed, provided the script
    /// was cached in Start or OnPopped.
    /// </summary>
    void OnDestroy ()
    {
        if (_base)
            _base.Destroyed();
    }
}
