/*
 * Pops a balloon bubble by flying it off along a random curved path before removing it. OnPopped
 * skips chained and repeat pops, marks the bubble popping, adds it to the waiting queue and starts
 * Anim_BalloonDeflate. That coroutine grows the balloon, plays a deflate sound and the Spine fly
 * animation, and moves the object along a seven-point path. About 30% of the way along it nukes
 * the bubble and leaves the waiting queue; at the end it hides the balloon, shows the pop effect
 * and calls Destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class BalloonBubble : MonoBehaviour
{
    // cached
    BubbleBaseScript _base;
    bool _triggered;

    public GameObject balloonImage, balloonEffect;
    public SkeletonAnimation balloon;

    public AudioClip[] _sfxDeflate;
    public AudioClip[] _sfxPops;

    float deflateSpeed = 1.5f;


    void Start ()
    {
        _base = GetComponent<BubbleBaseScript>();
    }


    public void OnPopped ()
    {
        if (_base.chained)
            return;
        
        if (_triggered)
            return;
        _triggered = true;

        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        StartCoroutine( Anim_BalloonDeflate() );
    }

    IEnumerator Anim_BalloonDeflate()
    {
        iTween.ScaleAdd(gameObject, iTween.Hash("amount", transform.localScale * 1.3f, "time", 1.5f, "easetype", iTween.EaseType.easeOutSine));

        float _r = Random.Range( 0.9f, 1.1f );
        int _i = Random.Range( 0, _sfxDeflate.Length );

        AudioManager.Instance.PlaySFX( _sfxDeflate[_i], 0.7f, _r );

        balloon.AnimationState.SetAnimation(0, "fly", true);

        Vector3[] points = new Vector3[7];

        // World point at the right edge and mid-height of the main camera; its x serves as a
        // radius and its y as the vertical centre of the random path.
        Vector2 screen = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0.5f));

        points[0] = transform.position;
        for (int x = 1; x < 7; x++)
        {
            // Points 1 to 6 are random points within a circle of radius screen.x centred at height
            // screen.y, with z forced to 0; point 0 is the balloon's start.
            points[x] = Random.insideUnitCircle;
            points[x] *= screen.x;
            points[x] += new Vector3(0, screen.y, 0);
            points[x] -= new Vector3(0, 0, points[x].z);
        }


        yield return null;

        float progress = 0f;
        // At deflateSpeed 1.5, the step is 1 / 1.5 ≈ 0.667 per second, so the flight lasts about
        // 1.5 s and the 0.3 mark comes after roughly 0.45 s.
        float step = 1f / deflateSpeed;
        bool nuked = false;

        while (progress <= 1f)
        {
            transform.up = (iTween.PointOnPath(points, progress) - transform.position);

            iTween.PutOnPath(gameObject, points, progress);
            progress += (step * Time.deltaTime);

            yield return null;

            // nuked makes the queue removal and NukeBubble happen once, while the balloon keeps
            // flying to the end of its path.
            if (progress >= 0.3f && !nuked)
                {
                 nuked = true;
                 GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
                 _base.NukeBubble();
                }
        }

        balloonImage.SetActive(false);

        yield return null;

        balloonEffect.SetActive(true);

        float _rr = Random.Range( 0.9f, 1.1f );
        int _ii = Random.Range( 0, _sfxPops.Length );

        AudioManager.Instance.PlaySFX( _sfxPops[_ii], 0.8f, _rr );

        yield return new WaitForSeconds( 0.1f );
 
        _base.Destroyed();
    }
}
