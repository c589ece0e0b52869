/*
 * A bonus bubble that counts down from +5 on each counted turn on screen and, if popped, adds its
 * current bonus to the player's remaining bubbles. OnTurn, listening to the end-turn event, runs
 * Switch to play a Spine transition and decrement bonus. When one more step would reach zero, it
 * runs Anim_ResetToNormal instead, turning the bubble into an ordinary one of a random on-screen
 * group and setting isNormal. OnPopped skips chained, normal and repeat pops. Otherwise
 * Anim_PopBonus bursts particles, shrinks the bubble, adds bonus to the ball bag and
 * bubblesRemaining, leaves the waiting queue and calls Destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class BonusBubblesBubble : MonoBehaviour
{
    // cached
    BubbleBaseScript _base;
    bool _triggered;
    bool isNormal;

    public ParticleSystem countdown, popEffect;
    public AudioClip _sfxPoof;

    public ParticleSystem count;
    public SkeletonAnimation anim;

    bool onScreen = true;
    /// <summary>
    /// Runs from 5 down to 1 and never below, because at 1 OnTurn resets the bubble to normal
    /// instead of decrementing.
    /// </summary>
    int bonus = 5;


    public void OnPopped()
    {
        if (_base.chained)
            return;

        if (isNormal)
            return;

        if (_triggered)
            return;
        _triggered = true;

        _base = GetComponent<BubbleBaseScript>();
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        StartCoroutine(Anim_PopBonus());
    }


    IEnumerator Anim_PopBonus()
    {
        yield return new WaitForSeconds(0.5f);

        popEffect.gameObject.SetActive(true);

        popEffect.Stop();
        // The count system bursts bonus particles at time 0, so a bubble popped at +3 emits 3.
        count.emission.SetBurst( 0, new ParticleSystem.Burst( 0, bonus ) );
        popEffect.Play();

        AudioManager.Instance.PlaySFX(_sfxPoof, 0.8f, 1f);

        iTween.ScaleTo( gameObject, iTween.Hash( "scale", Vector3.zero, "time", 1 ) );


        yield return new WaitForSeconds(1.5f);

        // add ball bag
        PowerupUI.Instance.BallbagAdd( bonus );
        // The same bonus goes to both the ball bag UI and the gameplay counter.
        GameplayManager.Instance.bubblesRemaining += bonus;

        // finish
        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);

        _base.Destroyed();
    }


    void Start()
    {
        _base = GetComponent<BubbleBaseScript>();

        countdown.gameObject.SetActive(false);
        popEffect.gameObject.SetActive(false);


        GameplayManager.Instance.endTurn.AddListener( OnTurn );

        anim.AnimationState.SetAnimation(0, "Plus5", true);
    }

    void OnDestroy()
    {
        GameplayManager.Instance.endTurn.RemoveListener( OnTurn );
    }


    public void OnTurn ()
    {
        // A turn ending with the bubble above TopOfScreenY only marks it off screen; the first
        // turn back only sets onScreen again, so the countdown resumes a turn later.
        if (_base.positionInGrid.y < GridHelpers.TopOfScreenY || isNormal)
        {
            if (_base.positionInGrid.y < GridHelpers.TopOfScreenY)
            {
                onScreen = false;
            }
            return;
        }

        if (onScreen == false)
        {
            onScreen = true;
            return;
        }


        // Example: at bonus 2, 2 - 1 = 1 > 0, so Switch shows +1; on the next counted turn, 1 - 1
        // = 0, so the bubble resets to normal.
        if (bonus - 1 > 0)
            StartCoroutine(Switch());
        else
            StartCoroutine(Anim_ResetToNormal());
    }


    IEnumerator Switch()
    {
        Spine.TrackEntry track;

        // The transition is picked from the value before the decrement; the default covers values
        // outside 2 to 5.
        switch (bonus)
        {
            case 5: track = anim.AnimationState.SetAnimation(0, "Plus5to4", false); break;
            case 4: track = anim.AnimationState.SetAnimation(0, "Plus4to3", false); break;
            case 3: track = anim.AnimationState.SetAnimation(0, "Plus3to2", false); break;
            case 2: track = anim.AnimationState.SetAnimation(0, "Plus2to1", false); break;
            default: track = anim.AnimationState.SetAnimation(0, "Plus2to1", false); break;
        }

        bonus--;

        countdown.gameObject.SetActive(true);
        countdown.Stop();
        countdown.Play();

        // The looping idle animation for the new value starts only once the transition track
        // completes.
        while (track.IsComplete == false)
        {
            yield return null;
        }

        switch (bonus)
        {
            case 4: anim.AnimationState.SetAnimation(0, "Plus4", true); break;
            case 3: anim.AnimationState.SetAnimation(0, "Plus3", true); break;
            case 2: anim.AnimationState.SetAnimation(0, "Plus2", true); break;
            case 1: anim.AnimationState.SetAnimation(0, "Plus1", true); break;
            default: anim.AnimationState.SetAnimation(0, "Plus2", true); break;
        }

        while (countdown.isEmitting)
        {
            yield return null;
        }

        countdown.gameObject.SetActive(false);
    }

    IEnumerator Anim_ResetToNormal ()
    {

        Spine.TrackEntry track = anim.AnimationState.SetAnimation(0, "Bonus_destroyToNormal", false);

        // Set before the animation, so OnPopped and OnTurn already ignore the bubble while it
        // changes.
        isNormal = true;

        countdown.gameObject.SetActive(true);
        countdown.Stop();
        countdown.Play();


        while (track.IsComplete == false)
        {
            yield return null;
        }

        // setGraphics
        Vector2 loc = _base.positionInGrid;
        int x = (int)loc.x;
        int y = (int)loc.y;

        gameObject.name = "Normal_" + gameObject.name;
        GeneralScript.Groups group = GridHelpers.GetRandomGroupOnScreen();
        _base.sprite.sprite = Common.Instance.GetAssetsFromColour( Common.Instance.GetActualColourFromGroup(group) )._bubble;
        _base.sprite.enabled = true;

        // The grid entry and its script both get the new group and lose the special, so the bubble
        // now matches like any other.
        InGameGrid.Instance.gridList[y][x].colour = group;
        InGameGrid.Instance.gridList[y][x].script.colour = group;
        InGameGrid.Instance.gridList[y][x].special = GeneralScript.Specials.None;
        InGameGrid.Instance.gridList[y][x].script.CanBeMatched = true;
        InGameGrid.Instance.gridList[y][x].script.useColour = true;
        InGameGrid.Instance.gridList[y][x].script.CheckColour();

        iTween.ScaleTo(anim.gameObject, iTween.Hash("scale", Vector3.zero, "time", 1));

        countdown.gameObject.SetActive(false);

        yield return new WaitForSeconds(1);

        // Only the Spine object is destroyed; the bubble stays in the grid as a normal bubble
        // showing its own sprite.
        Destroy(anim.gameObject);
    }
}
