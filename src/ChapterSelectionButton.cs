using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChapterSelectionButton : MonoBehaviour
{

    public ScrollRect _scroll;
    public bool _isSpotlight;

    public Sprite _spriteLoock;
    private Sprite c_sprite;


    [Space]
    public int _chapter;
    public bool _isLocked;

    private Coroutine _wait;

    public bool _isAllowed = true; // incase we are going via touch or spotlight

    public void OnEnable()
    {
        if (c_sprite == null)
        {
            // The first sprite seen is cached so it can be put back after the lock sprite has been
            // shown.
            c_sprite = GetComponent<Image>().sprite;
        }
        // Chapters beyond the player's current chapter are locked. For example, current chapter 2
        // locks chapter 3 but not chapter 2.
        if (PlayerManager.Instance.GetCurrentChapter() < _chapter)
        {
            _isLocked = true;
        }
        else
        {
            _isLocked = false;
        }
        if (_chapter == 0) // Always unlock the first chapter  
        {
            _isLocked = false;
        }
        if (GlobalController._MasterDebug) // if debug mose, enable all
        {
            _isLocked = false;
        }
        if (_isLocked)
        {
            GetComponent<Image>().sprite = _spriteLoock;
        }
        else
        {
            GetComponent<Image>().sprite = c_sprite;
        }
        // Stops any delayed prompt left over from a previous enable, so a stale coroutine cannot
        // open the chapter info.
        if (_wait != null)
        {
            StopCoroutine(_wait);
            _wait = null;
        }
        _isSpotlight = false;
    }

    public void OnSpotlightActive()
    {
        if (!_isSpotlight)
        {
            AudioManager.Instance.PlayGenericTap();
            // Started only on the change into spotlight, so repeated calls while it is already
            // active do not stack coroutines.
            _wait = StartCoroutine(WaitAndShow());
            BedroomUI.Instance._selectedChapter = _chapter;
        }
        _isSpotlight = true;
    }

    public void OnSpotlightDeactive()
    {
        // Make sure on spotlight was deactived (on enable calls first sometimes)
        if (_isSpotlight) // guard as this could be called when scrolling
        {
            if (_wait != null)
            {
                StopCoroutine(_wait);
                _wait = null;
            }
            CommonUI.Instance.CloseChapterInfoPrompt();
        }
        // Clearing the flag after the close stops a later deactivate call from closing the prompt
        // a second time.
        if (!_isSpotlight) { return; }
        _isSpotlight = false;
    }

    private IEnumerator WaitAndShow()
    {
        // Scrolling either way holds the coroutine here.
        while (Mathf.Abs(_scroll.velocity.x) > 100) // Wait until scrolling STOPS
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f); // There must be a gap
        // The spotlight may have moved during the wait, so it is checked again before the prompt
        // is shown.
        if (!_isSpotlight) { yield break; } // Check that if the users taped somewhere else
        if (!_isAllowed) { yield break; } // If touched prev
        CommonUI.Instance.ShowChapterInfoPrompt(_chapter, this);
    }

    public void Callback_Play()
    {
        // Chapter 0 and debug mode are always playable, matching the unlock rules in OnEnable.
        if (_chapter != 0 && _isLocked && !GlobalController._MasterDebug)
        {
            print("chapter not unlocked");
            return; // guard locked
        }
        CommonUI.Instance.CloseChapterInfoPrompt();
        // The chapter info prompt, that something fires to the Common UI and this is the callback from the CommonUI
        BedroomUI.Instance.LevelWindowOpen();
        UIProgression.Instance.ChapterSelected(_chapter, false);
    }

    // Play events
    public void PlayProgression_Unlock() // Unlocks via spotlight / touch
    {
        _isLocked = false;
        GetComponent<Image>().sprite = c_sprite;
    }
}
