/*
 * A special bubble that points in one of six hex directions, turns one step each time a turn ends,
 * and zaps every bubble along that line when popped. Start builds the direction table, picks a
 * random start index and spin direction, and subscribes GetRandomPosition to the end-turn event.
 * OnPopped skips chained and repeat pops, joins the waiting queue and runs Anim_PopArrow. That
 * coroutine raycasts from the bubble's slot, pops the bubbles hit, leaves the queue and destroys
 * the bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowBubble : MonoBehaviour
{
    /// <summary>
    /// currentIndex (0 to 5) selects the angle 30 + 60 × currentIndex degrees; direction ends up as
    /// +1 or -1.
    /// </summary>
    int currentIndex, direction = 0;
    Vector2[] directions = new Vector2[6];

    public float _scoreMultiplier = 1f;

    // cached
    BubbleBaseScript _base;
    bool _triggered;
    public ParticleSystem zap;
    public AudioClip _sfx;


    void Start ()
    {
        for (int i = 0; i < 6; i++)
        {
            // Rotating (0,1) by 30, 90, 150, 210, 270 and 330 degrees gives the six hex
            // directions.
            directions[i] = SpawnScript.RotateVector(new Vector2(0, 1), (30 + (i * 60)));
        }

        _base = GetComponent<BubbleBaseScript>();

        GameplayManager.Instance.endTurn.AddListener(GetRandomPosition);

        currentIndex = Random.Range(0, 6);
        // Called once here, so the index moves one step from the random start and the arrow turns
        // to face it right away.
        GetRandomPosition();

        // Range(-1, 3) gives -1, 0, 1 or 2: 1 and 2 turn clockwise (1), -1 and 0 anticlockwise
        // (-1), so both directions are equally likely.
        direction = Random.Range(-1, 3);
        if (direction >= 1)
            direction = 1;
        else
            direction = -1;
    }

    void OnDestroy ()
    {
        GameplayManager.Instance.endTurn.RemoveListener(GetRandomPosition);
    }


    void GetRandomPosition()
    {
        // After triggering, the arrow stops turning, so it fires the way it faced when popped.
        if (_triggered) return;

        currentIndex += direction;
        // Wraps within 0 to 5: 5 + 1 gives 6, which becomes 0, and 0 - 1 gives -1, which becomes
        // 5.
        if (currentIndex < 0)
            currentIndex = 5;
        else if (currentIndex == 6)
            currentIndex = 0;

        StartCoroutine(Rotate());
    }

    IEnumerator Rotate ()
    {
        // Forward is +Z and the up vector is the firing angle plus a further 90 degrees, so the
        // graphic sits at a fixed 90-degree offset from the firing direction.
        Quaternion targetRotation = Quaternion.LookRotation(new Vector3(0, 0, 1), SpawnScript.RotateVector(new Vector2(0, 1), (30 + (currentIndex * 60) + 90)));
        Quaternion startRotation = transform.rotation;
        float startTime = Time.time;
        float progress = 0f;

        while (progress < 1f)
        {
            // Progress reaches 1 after 0.5 s; Slerp clamps t, so a last frame past 1 still lands
            // exactly on the target.
            progress = (Time.time - startTime) / 0.5f;

            transform.rotation = Quaternion.Slerp(startRotation, targetRotation, progress);

            yield return null;
        }
    }

    int GetAngle ()
    {
        return (30 + (currentIndex * 60));
    }

    Vector2 GetDirection ()
    {
        return (SpawnScript.RotateVector(new Vector2(0, 1), (30 + (currentIndex * 60))));
    }

    public void OnPopped ()
    {
        if (_base.chained)
            return;

        if (_triggered)
            return;

        _triggered = true;
        _base = GetComponent<BubbleBaseScript>();
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        StartCoroutine( Anim_PopArrow() );
    }


    IEnumerator Anim_PopArrow ()
    {
        zap.gameObject.SetActive( true );

        float _r = Random.Range( 0.9f, 1.1f );

        AudioManager.Instance.PlaySFX(_sfx, 0.8f, _r);

        yield return new WaitForSeconds( 0.3f );

        // No distance is given, so the ray runs the full line from the slot's world position along
        // the current direction.
        RaycastHit2D[] hits = Physics2D.RaycastAll( GridHelpers.GetSlotWorldLoc(_base.positionInGrid), SpawnScript.RotateVector(new Vector2(0, 1), (30 + (currentIndex * 60))) );
        foreach (RaycastHit2D hit in hits)
        {
            GameObject obj = hit.transform.gameObject;

            if (obj != null)
            {
                BubbleBaseScript script = obj.GetComponent<BubbleBaseScript>();

                // Skips bubbles too far up: with lowestY 20 and RowsOnScreen 12, only rows with y
                // of 8 or more are hit.
                if (script != null && !script.popping && (script.positionInGrid.y >= (InGameGrid.Instance.lowestY - GeneralScript.Instance.RowsOnScreen)))
                {
                    Debug.Log( "[Arrow Bubble] Targeting; " + obj.name, obj.transform );

                    // Plain bubbles pass true and special bubbles pass false as PopBubble's second
                    // argument.
                    if (script.Special == GeneralScript.Specials.None)
                        script.PopBubble(_base.Special, true, _scoreMultiplier);
                    else
                        script.PopBubble(_base.Special, false, _scoreMultiplier);
                }
            }
        }

        zap.Play();
        
        yield return new WaitForSeconds( 0.2f );

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);

        _base.Destroyed();
    }
}
