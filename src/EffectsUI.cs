/*
 * Provides two UI effects through a shared Instance: a collected power-up icon is cloned, flown to
 * a target and absorbed with sounds and a punch, and the result text counts up from zero to a
 * final score in about a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EffectsUI : MonoBehaviour {

    public static EffectsUI Instance;

    public AudioClip _audioPass;
    public AudioClip _audioAdd;

    int _score, _max_score;

    string _tickerString = string.Empty;

    private void Awake() {
        if(Instance == null) {
            Instance = this;
        }
    }

    public void CollectPowerup(GameObject _icon, Transform _location) {
        GameObject _clone = Instantiate(_icon);
        // Removing these keeps the clone from replaying the enable animation or carrying on the
        // source's tweens; it joins the target's parent but keeps the icon's world position.
        Destroy(_clone.GetComponent<OnEnableFX>());
        Destroy(_clone.GetComponent<iTween>());
        _clone.transform.SetParent(_location.transform.parent);
        _clone.transform.position = _icon.transform.position;
        _clone.GetComponent<Image>().color = Color.white;
        _clone.transform.localScale = Vector3.one;

        StartCoroutine(Anim_CollectPowerup(_clone, _location));
    }

    IEnumerator Anim_CollectPowerup(GameObject _clone, Transform _location) {

        AudioManager.Instance.PlaySFX(_audioPass, 1, 1);
        iTween.MoveTo(_clone, iTween.Hash("position", _location.transform.position, "time", 0.5f, "islocal", false, "easetype", iTween.EaseType.linear));
        // Scaling starts at 0.25 s, so the clone shrinks to nothing over the second half of its
        // 0.5 s flight.
        iTween.ScaleTo(_clone, iTween.Hash("scale", Vector3.zero, "delay", 0.25f, "time", 0.25f, "islocal", false, "easetype", iTween.EaseType.linear));
        
        yield return new WaitForSeconds(0.5f);
        iTween.PunchScale(_location.gameObject, iTween.Hash("amount", new Vector3(2f, 2f, 2f), "time", 0.5f));
        AudioManager.Instance.PlaySFX(_audioAdd, 1, 1);
        yield return new WaitForSeconds(0.5f);

        Destroy(_clone);
    }

    public void TickScore(int _endScore) {
        CommonUI.Instance._resultText.text = "0";
        _max_score = _endScore;
        StartCoroutine(Anim_TickScore());
    }

    IEnumerator Anim_TickScore() {
        _score = 0;

        float max_time = 1f;
        float update_time = 0.01f;
        // Each tick adds a hundredth of the score: 1234 gives 12.34, rounded to 12, so 103 ticks
        // reach 1236 and the clamp below restores 1234; 30 gives 0.3, lifted to 1 by Max. A score
        // of zero or less skips the loop.
        float diff = _max_score / (max_time / update_time);
        while(_score < _max_score) {
            _score += Mathf.Max(1, Mathf.RoundToInt(diff));
            CommonUI.Instance._resultText.text = _score.ToString();
            yield return new WaitForSeconds(update_time);
        }
        _score = _max_score;
        CommonUI.Instance._resultText.text = _score.ToString();
    }
}
