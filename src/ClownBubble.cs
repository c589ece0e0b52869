/*
 * A clown bubble that, when popped, takes two shots from the player's remaining bubbles for every
 * clown popped in the same laugh. The two static fields are shared by all clowns. The first popped
 * clown plays the laugh animation and applies the penalty, while clowns popped during it just
 * shrink and go. Each clown is held in the special waiting queue until its coroutine ends, and the
 * statics are reset when the laughing clown finishes.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class ClownBubble : MonoBehaviour {
    BubbleBaseScript _base;
    private bool _triggered = false;

    public Transform clownLaugh;

    public SkeletonAnimation anim;

    public GameObject bubble;
    public GameObject steal;
    public ParticleSystem confetti;

    /// <summary>
    /// Count of clowns popped since the current laugh began; each coroutine adds one and the
    /// laughing clown resets it to 0.
    /// </summary>
    public static int _effectTriggered;
    /// <summary>
    /// Set while one clown's laugh runs; later clowns see it and skip the animation.
    /// </summary>
    public static bool _effectPlaying = false;

    public AudioClip[] _sfx;
    public AudioClip _sfxEnd;

    Spine.TrackEntry track;

    public void OnPopped() {
        if (_triggered) return;
        _triggered = true;
        _base = GetComponent<BubbleBaseScript>();
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);
        StartCoroutine(Anim_ClownLaugh());
    }

    private void Start() {
        _base = GetComponent<BubbleBaseScript>();
    }

    IEnumerator Anim_ClownLaugh() {

        // The first clown counts itself before checking the flag.
        _effectTriggered++;

        // A clown popped during another's laugh only shrinks away over 0.5s; its shots are charged
        // by the laughing clown.
        if (_effectPlaying) {
            iTween.ScaleTo(bubble.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));

            yield return new WaitForSeconds(0.5f);

            GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
            _base.Destroyed();
            yield break;
        }

        _effectPlaying = true;

        EffectsManager.Instance.Neon();

        clownLaugh.transform.localScale = Vector3.zero;
        clownLaugh.gameObject.SetActive(true);
        iTween.ScaleTo(clownLaugh.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
        track = anim.AnimationState.SetAnimation(0, "animation", false);
        track.TimeScale = 1.5f;

        var _r = Random.Range(.9f, 1.1f);
        var _i = Random.Range(0, _sfx.Length);

        AudioManager.Instance.PlaySFX(_sfx[_i], .6f, _r);

        yield return new WaitForSeconds(1);

        // Counted 1s into the laugh: with two clowns popped by then, _effectTriggered is 2 and
        // _total is 4.
        int _total = 2 * _effectTriggered;

        GameplayManager.Instance.bubblesRemaining -= _total;
        PowerupUI.Instance.BallbagRemove(_total);

        yield return new WaitForSeconds(1);

        iTween.ScaleTo(clownLaugh.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInElastic));

        yield return new WaitForSeconds(0.5f);

        AudioManager.Instance.PlaySFX(_sfxEnd, 0.8f, 0.5f);

        EffectsManager.Instance.QuakeSoft();

        clownLaugh.gameObject.SetActive(false);
        bubble.SetActive(false);

        confetti.gameObject.SetActive(true);

        // The late count is read 2s after _total, so clowns popped in that window are charged
        // here: one more clown makes _effectTriggered 3 and _late 6-4 = 2.
        yield return new WaitForSeconds(0.5f);

        // Clowns popped after the count was read take their shots now.
        int _late = 2 * _effectTriggered - _total;
        if (_late > 0) {
            GameplayManager.Instance.bubblesRemaining -= _late;
            PowerupUI.Instance.BallbagRemove(_late);
        }

        // Resetting both statics lets the next clown popped start a new laugh.
        _effectPlaying = false;
        _effectTriggered = 0;

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
        _base.Destroyed();
    }
}
