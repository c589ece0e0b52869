/*
 * Plays the standard pop animation for a bubble, then calls the base script's Destroyed. The
 * sequence is a squash and rebound, a solid flash that grows while fading, a burst ring, and star
 * particles, about 1.4 seconds in all. PlayEffect starts the main coroutine, which launches
 * Anim_Score partway through so the score label rises while the burst plays. Start hides the score
 * label and removes any child named "Text".
 */
using System.Collections;
using UnityEngine;

public class BubbleFXs : MonoBehaviour {

    /// <summary>
    /// Assigned in Start; Anim_Score reads popScore from it.
    /// </summary>
    BubbleBaseScript _base;

    public SpriteRenderer _bubble;
    public SpriteRenderer _solid;
    public SpriteRenderer _burst;
    public TextMesh _score;
    public ParticleSystem _particleBubble;
    public ParticleSystem _particleStarA;
    public ParticleSystem _particleSparkle;
    public GameObject _sparkle;

    void Start() {
        _base = GetComponent<BubbleBaseScript>();

        _score.gameObject.SetActive(false);
        if (transform.Find("Text") != null) Destroy(transform.Find("Text").gameObject);
    }

    public void PlayEffect() {
        StartCoroutine(Anim_Effect());
    }

    IEnumerator Anim_Effect() {

        if (_sparkle != null) {
            GameObject sparkle = Instantiate(_sparkle);
            sparkle.transform.position = transform.position;
            sparkle.transform.localScale = Vector3.one;
        }

        AudioManager.Instance.PlayBubblePop();

        _score.gameObject.SetActive(false);

        // Each tween lasts _t, and each wait between stages is _t/2, so stages overlap by half a
        // tween: waits of 0.1+0.1+0.1+0.1 plus the final 1s give 1.4s before Destroyed.
        float _t = .2f;

        // Shrinks the bubble to half its local scale and back, a 0.2s bounce.
        iTween.ScaleTo(_bubble.gameObject, iTween.Hash("scale", Vector3.one / 2, "time", _t, "islocal", true));
        yield return new WaitForSeconds(_t / 2);
        iTween.ScaleTo(_bubble.gameObject, iTween.Hash("scale", Vector3.one, "time", _t, "islocal", true));
        yield return new WaitForSeconds(_t / 2);

        // The solid starts at zero so it grows to 2.5 while fading to alpha 0 over the same 0.2s.
        _solid.transform.localScale = Vector3.zero;
        _solid.gameObject.SetActive(true);

        iTween.ScaleTo(_solid.gameObject, iTween.Hash("scale", new Vector3(2.5f, 2.5f, 2.5f), "time", _t, "islocal", true));

        StartCoroutine(Anim_Score());

        iTween.FadeTo(_solid.gameObject, iTween.Hash("alpha", 0, "time", _t));
        iTween.FadeTo(_bubble.gameObject, iTween.Hash("alpha", 0, "time", _t));

        // Any custom graphic reported by the base script is hidden at once rather than faded.
        if (GetComponent<BubbleBaseScript>().HasCustomGraphic()) GetComponent<BubbleBaseScript>().GetBubbleGraphic().SetActive(false);

        yield return new WaitForSeconds(_t / 2);

        _burst.transform.localScale = Vector3.zero;
        _burst.gameObject.SetActive(true);

        iTween.ScaleTo(_burst.gameObject, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", _t, "islocal", true));

        yield return new WaitForSeconds(_t / 2);

        iTween.FadeTo(_burst.gameObject, iTween.Hash("alpha", 0, "time", _t));

        _particleStarA.gameObject.SetActive(true);
        _particleStarA.Play();

        // The 1s wait lets the star particles play before the bubble is destroyed.
        yield return new WaitForSeconds(1);

        GetComponent<BubbleBaseScript>().Destroyed();
    }

    private IEnumerator Anim_Score() {

        if (_particleBubble != null) {
            _particleBubble.gameObject.SetActive(true);
            _particleBubble.Play();
        }
        if (_particleSparkle != null) {
            _particleSparkle.gameObject.SetActive(true);
            _particleSparkle.Play();
        }

        _score.transform.localScale = Vector3.zero;

        // Sorting order 10 makes the text mesh draw above renderers with lower orders.
        _score.gameObject.GetComponent<MeshRenderer>().sortingOrder = 10;
        _score.gameObject.SetActive(true);
        _score.text = _base.popScore.ToString();
        _score.color = Common.Instance.BubbleScoreColour;

        // The score scales up over 1s and rises to local y 0.5 over 2s. Its fade starts after 0.1s
        // and lasts 1s, so it is invisible well before the rise ends.
        iTween.ScaleTo(_score.gameObject, iTween.Hash("scale", Vector3.one, "time", 1, "islocal", true, "easetype", "easeOutBack"));

        iTween.MoveTo(_score.gameObject, iTween.Hash("y", .5f, "time", 2, "islocal", true));

        yield return new WaitForSeconds(.1f);

        iTween.FadeTo(_score.gameObject, iTween.Hash("alpha", 0, "time", 1f));
    }
}
