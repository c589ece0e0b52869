/*
 * Lays out one chapter's map and drives its ScrollRect. Enabling reparents the shared background
 * behind the map, ScrollToLocation eases to a stall's stored scroll position, and the reveal
 * coroutine scrolls through the map while popping pedestals in, then hands off to a conversation.
 * Every scroll tween reports through iTween_OnUpdate_Scroll, which writes
 * verticalNormalizedPosition. When the conversation calls back, background music resumes and
 * UIProgression is told the chapter's reveal is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// OnEnable also runs in the editor, so the background snaps into place while editing.
/// </summary>
[ExecuteInEditMode]
public class LevelMap : MonoBehaviour
{
    public int _chapter;
    public Image _backgroundShared;
    public int _backgroundAlignment = 0;
    public ScrollRect _scroll;

    public AudioClip _audioReveal;


    public List<LevelSelectionButton> _pedestals = new List<LevelSelectionButton>();
    [Space]
    public DialogueManager.Conversation _mapConversation;

    void OnEnable()
    {
        SnapImageToMap();
    }

    public void SnapImageToMap()
    {
        _backgroundShared.transform.SetParent(transform);
        // As first sibling the background is drawn before, and therefore behind, the pedestals.
        _backgroundShared.transform.SetAsFirstSibling();
        _backgroundShared.transform.localPosition = new Vector3(_backgroundAlignment, 0, _backgroundShared.transform.localPosition.z);
    }

    public void ScrollToLocation(LevelSelectionButton _stall)
    {
        float _normalizedPos = _stall._scrollLocation;

        // iTween calls the update method by name on gameObject, so renaming iTween_OnUpdate_Scroll
        // stops every scroll tween here from moving the view.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _scroll.verticalNormalizedPosition,
            "to", _normalizedPos,
            "time", 1,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Scroll"
            ));
    }

    public void HideMapInstantly()
    {
        for (int i = 0; i < _pedestals.Count; i++)
        {
            _pedestals[i].gameObject.SetActive(false);
        }
    }

    public void PlayMapReveal()
    {
        StartCoroutine(Anim_MapReveal());
    }
    IEnumerator Anim_MapReveal()
    {
        AudioManager.Instance.StopBackground(true);
        AudioManager.Instance.PlaySFX(_audioReveal, 1f, 1f);

        HideMapInstantly();

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 4,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Scroll"
            ));

        for (int i = 0; i < _pedestals.Count; i++)
        {
            _pedestals[i].gameObject.SetActive(true);
            _pedestals[i].PopAndShow();

            // Spreads pedestal reveals over the 4-second scroll: with 8 pedestals each waits 0.5
            // s. An empty list skips the loop and this division.
            float _t = 4f / _pedestals.Count;

            yield return new WaitForSeconds(_t);
        }

        yield return new WaitForSeconds(1f);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 1,
            "onupdatetarget", gameObject,
            "onupdate", "iTween_OnUpdate_Scroll"
            ));

        yield return new WaitForSeconds(1);

        // Interaction is enabled only after the scroll back to 0 has had its second to finish.
        CommonUI.Instance.AllowInteraction(true);

        CommonUI.Instance.ShowConversation(_mapConversation, gameObject);
    }

    public void OnCallback_Dialogue_Complete()
    {
        print("dialogue complete");

        AudioManager.Instance.PlayBackground(true);
        UIProgression.Instance.OnCallback_MapRevealComplete(_chapter);
    }

    public void iTween_OnUpdate_Scroll(float _value)
    {
        _scroll.verticalNormalizedPosition = _value;
    }
}
