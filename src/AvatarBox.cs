/*
 * Moves a marker between level-selection stalls and bobs its child graphic while enabled. OnEnable
 * restarts the idle loop, the Snap, Set and Move methods record the current stall, and Hide and
 * Show toggle only the graphic, so the idle loop keeps running while it is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarBox : MonoBehaviour
{
    public GameObject _graphic;

    public LevelSelectionButton _currentStall;
    private Coroutine _anim_idle;

    void OnEnable()
    {
        // Stopping any earlier handle first means repeated enables never leave two idle loops
        // running.
        if (_anim_idle != null)
        {
            StopCoroutine(_anim_idle);
            _anim_idle = null;
        }
        _anim_idle = StartCoroutine(Anim_Idle());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SnapLocation(LevelSelectionButton _stall)
    {
        _currentStall = _stall;
        transform.position = _currentStall.transform.position;
    }

    public void SetLocation(LevelSelectionButton _stall)
    {
        _currentStall = _stall;
    }

    public void MoveToNewStall(LevelSelectionButton _prev, LevelSelectionButton _new)
    {
        _currentStall = _new;

        // Tweens in world space over 2 seconds; _currentStall already points at the destination
        // while the marker is still travelling.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", _currentStall.transform.position,
            "time", 2,
            "islocal", false
            ));
    }


    IEnumerator Anim_Idle()
    {
        while (gameObject.activeInHierarchy)
        {
            // Alternates the graphic's local x between -5 and 0, starting a new 1-second eased
            // tween every 0.5 seconds.
            iTween.MoveTo(_graphic, iTween.Hash("x", -5, "time", 1f, "islocal", true, "easetype", "easeInOutSine"));
            yield return new WaitForSeconds(0.5f);
            iTween.MoveTo(_graphic, iTween.Hash("x", 0, "time", 1f, "islocal", true, "easetype", "easeInOutSine"));
            yield return new WaitForSeconds(0.5f);
        }

    }

    public void Hide()
    {
        _graphic.gameObject.SetActive(false);
    }
    public void Show()
    {
        _graphic.gameObject.SetActive(true);
    }
}
