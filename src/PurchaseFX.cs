/*
 * Animates a reward being granted: a burst of physics-driven icons is spawned at this object and
 * each is handed a target. A sound, a punch on the consumer bar holder and its poof effect follow,
 * and then a floating "+N" label fades out. CommonUI interaction is switched off for the whole
 * sequence, and IsGummyAnimating and IsLivesAnimating report the sequence to callers. Setting
 * _trigger in the inspector runs the gummy sequence once with 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseFX : MonoBehaviour {

    public static PurchaseFX Instance;

    public GameObject _prefabGummy, _prefabLife;
    
    [Space]
    public GameObject _targetGummy;
    public GameObject _targetLife;

    [Space]
    public AudioClip _sfxPop;
    public AudioClip _sfxWow, _sfxBang;

    public bool _trigger = false;

    public Text _gummyTxt, _livesTxt;

    [Space]
    public float _forceY = 280;
    public float _forceX = 100;
    public float _timeGap = 0.05f;
    public float _timeMove = 0.5f;
    int _gummies;
    bool _isGummyAnimating ,_isLivesAnimating;
    /// <summary>
    /// Label start positions, stored on first use while still zero, so each repeat puts the label
    /// back there before it drifts upward.
    /// </summary>
    Vector3 cPos_gummyTxt, cPos_livesTxt;

    private void Awake() {
        if(Instance == null) {
            Instance = this;
        }
    }

    private void Update() {
        if (_trigger == true) {
            AddGummies(10);
            _trigger = false;
        }
    }

    public void AddGummies(int _quantity) {
        _gummies = _quantity;
        _gummyTxt.text = "+" + _quantity.ToString();
        _isGummyAnimating = true;
        CommonUI.Instance.AllowInteraction(false);
        Debug.Log("[PurchaseFX] Gummies; " + _quantity);
        StartCoroutine(Anim_Gummy());
    }

    public bool IsGummyAnimating() {
        return _isGummyAnimating;
    }

    public bool IsLivesAnimating() {
        return _isLivesAnimating;
    }

    IEnumerator Anim_Gummy() {

        // Fixed at ten whatever quantity is passed to AddGummies; that quantity only appears in
        // the label.
        int _count = 10;

        for (int i = 0; i < _count; i++) {
            GameObject _gummy = Instantiate(_prefabGummy, transform);
            _gummy.transform.localPosition = Vector3.zero;

            Rigidbody2D _rigid = _gummy.GetComponent<Rigidbody2D>();
            // A random sideways push within ±_forceX and a fixed upward _forceY make the icons fan
            // out as they rise.
            _rigid.AddForce(new Vector2(Random.Range(-_forceX, _forceX), _forceY));

            PurchaseFX_GummyModule _module = _gummy.GetComponent<PurchaseFX_GummyModule>();
            _module._target = _targetGummy.transform;
            _module._wait = _timeMove;

            float _p = Random.Range(0.8f, 1.2f);
            AudioManager.Instance.PlaySFX(_sfxPop, 0.5f, _p);

            yield return new WaitForSeconds(_timeGap);
        }

        // With the defaults the sequence runs 10 × 0.05 s of spawning, then 0.5 s here and two
        // more 0.5 s waits, so interaction returns about 2 s after AddGummies.
        yield return new WaitForSeconds(_timeMove);

        AudioManager.Instance.PlaySFX(_sfxWow, 1f, 1f);

        yield return new WaitForSeconds(0.5f);

        iTween.PunchScale(CommonUI.Instance._consumerGummiesHolder, iTween.Hash("amount", new Vector3(1.4f, 1.4f, 1.4f), "time", 0.5f));
        AudioManager.Instance.PlaySFX(_sfxBang, 1f, 1f);
        
        yield return new WaitForSeconds(0.5f);

        CommonUI.Instance.ConsumerBar_GummiesPoof();

        StartCoroutine(Anim_GummyText());
        // The flag clears while the label is still fading, because Anim_GummyText runs as its own
        // coroutine.
        _isGummyAnimating = false;

        CommonUI.Instance.AllowInteraction(true);
    }

    IEnumerator Anim_GummyText() {
        if (cPos_gummyTxt == Vector3.zero)
            cPos_gummyTxt = _gummyTxt.transform.position;

        _gummyTxt.transform.position = cPos_gummyTxt;
        _gummyTxt.gameObject.SetActive(true);
        iTween_OnUpdate_GummyText(1f);
        // The tween runs on the label, but the alpha callback targets this object, where
        // iTween_OnUpdate_GummyText lives; alpha goes from 1 to 0 in 1 s while the label rises 0.5
        // units over 2 s.
        iTween.ValueTo(_gummyTxt.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1, "onupdatetarget", gameObject, "onupdate", "iTween_OnUpdate_GummyText"));
        iTween.MoveAdd(_gummyTxt.gameObject, iTween.Hash("y", 0.5f, "time", 2));
        yield return new WaitForSeconds(1f);
    }

    public void iTween_OnUpdate_GummyText(float _value) {
        _gummyTxt.color = new Color(_gummyTxt.color.r, _gummyTxt.color.g, _gummyTxt.color.b, _value);
    }

    public void GummyPop() {
        // A short punch that lasts _timeGap, the same as the spacing between spawns.
        iTween.PunchScale(CommonUI.Instance._consumerGummiesHolder, iTween.Hash("amount", new Vector3(2f, 2f, 2f), "time", _timeGap));
    }

    public void AddLives(int _difference) {
        
        // Lives spawn one icon per unit of _difference; zero or a negative value spawns none, but
        // the sounds, punch and poof still play.
        _livesTxt.text = "+" + _difference.ToString();
        _isLivesAnimating = true;
        CommonUI.Instance.AllowInteraction(false);
        Debug.Log("[PurchaseFX] Lives; " + _difference);
        StartCoroutine(Anim_Lives(_difference));
    }

    IEnumerator Anim_Lives(int _difference) {

        for (int i = 0; i < _difference; i++) {
            GameObject _life = Instantiate(_prefabLife, transform);
            _life.transform.localPosition = Vector3.zero;

            Rigidbody2D _rigid = _life.GetComponent<Rigidbody2D>();
            _rigid.AddForce(new Vector2(Random.Range(-_forceX, _forceX), _forceY));

            PurchaseFX_GummyModule _module = _life.GetComponent<PurchaseFX_GummyModule>();
            _module._target = _targetLife.transform;
            _module._wait = _timeMove;

            float _p = Random.Range(0.8f, 1.2f);
            AudioManager.Instance.PlaySFX(_sfxPop, 0.5f, _p);

            yield return new WaitForSeconds(_timeGap);
        }

        // Timing matches the gummy sequence, with _difference × _timeGap of spawning, so 3 lives
        // take 0.15 + 1.5 = 1.65 s.
        yield return new WaitForSeconds(_timeMove);

        AudioManager.Instance.PlaySFX(_sfxWow, 1f, 1f);

        yield return new WaitForSeconds(0.5f);

        iTween.PunchScale(CommonUI.Instance._consumerLiveHolder, iTween.Hash("amount", new Vector3(1.4f, 1.4f, 1.4f), "time", 0.5f));
        AudioManager.Instance.PlaySFX(_sfxBang, 1f, 1f);

        yield return new WaitForSeconds(0.5f);

        CommonUI.Instance.ConsumerBar_LivesPoof();

        StartCoroutine(Anim_LivesText());
        _isLivesAnimating = false;

        CommonUI.Instance.AllowInteraction(true);
    }

    IEnumerator Anim_LivesText() {
        if (cPos_livesTxt == Vector3.zero)
            cPos_livesTxt = _livesTxt.transform.position;

        _livesTxt.transform.position = cPos_livesTxt;
       _livesTxt.gameObject.SetActive(true);
        iTween_OnUpdate_LivesText(1f);
        // Same fade and drift as the gummy label, with the callback on this object.
        iTween.ValueTo(_livesTxt.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1, "onupdatetarget", gameObject, "onupdate", "iTween_OnUpdate_LivesText"));
        iTween.MoveAdd(_livesTxt.gameObject, iTween.Hash("y", 0.5f, "time", 2));
        yield return new WaitForSeconds(1f);
    }

    public void iTween_OnUpdate_LivesText(float _value) {
        _livesTxt.color = new Color(_livesTxt.color.r, _livesTxt.color.g, _livesTxt.color.b, _value);
    }

    public void LivesPop() {
        iTween.PunchScale(CommonUI.Instance._consumerLiveHolder, iTween.Hash("amount", new Vector3(2f, 2f, 2f), "time", _timeGap));
    }
}
