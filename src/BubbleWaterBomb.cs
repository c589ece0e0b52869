/*
 * A special bubble that, when popped, picks up to three random filled bubbles anywhere on the grid
 * and pops them one second later. OnPopped queues it as a waiting special and starts a coroutine
 * that plays a sound and sends a water-jet effect to each target. It also shrinks eligible targets
 * and spawns a splash. PopList pops the chosen targets, spawns the boom and water effects and
 * hides this bubble's graphic; it runs at most once, either from the coroutine or from OnDestroy
 * as a fail-safe.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleWaterBomb : MonoBehaviour {
    BubbleBaseScript _base;
    bool _triggered = false;

    [Space]
    public AudioClip _sfx;

    public GameObject _waterJet;
    public GameObject _waterBlast;
    public GameObject _boom;

    bool _pop_triggered = false;
    public float _scoreMultiplier = 1f;

    /// <summary>
    /// Filled in the coroutine before its first yield, so it is populated by the time OnDestroy
    /// could reach the fail-safe.
    /// </summary>
    List<Vector2> toPop = new List<Vector2>();

    public void OnPopped() {
        // Chained calls return before _triggered is set, so a later unchained call can still
        // trigger.
        if (_base.chained) return;

        if (_triggered) return;
        _triggered = true;
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        StartCoroutine(Anim_WaterEffect());
    }

    private void Start() {
        _base = GetComponent<BubbleBaseScript>();
    }
    
    IEnumerator Anim_WaterEffect() {
        var _r = Random.Range(.9f, 1.1f);

        AudioManager.Instance.PlaySFX(_sfx, .7f, _r);

        toPop = GridHelpers.GetRandomBubble(GridHelpers.BubblesToGet.Filled, 3);

        // Fewer than three filled bubbles yields a shorter list; the loop and PopList work with
        // whatever count comes back.
        if (toPop.Count < 3) Debug.LogError("[WaterBubble] List count is less than 3!");

        for (int _i = 0; _i < toPop.Count; _i++) {
            GameObject _jet = Instantiate(_waterJet);

            var _obj = GridHelpers.GetBubbleScript(toPop[_i]).gameObject;
            // Each jet is given this bubble as its start and the target as its end.
            _jet.GetComponent<WaterJetEffect>().DefineTarget(transform, _obj.transform);

            // Targets that are not popping and are neither Clown nor Balloon shrink to zero over
            // 0.5s after a 0.5s delay, finishing just as the 1s wait ends.
            if (!GridHelpers.GetBubbleScript(toPop[_i]).popping && GridHelpers.GetBubbleScript(toPop[_i]).Special != GeneralScript.Specials.Clown && GridHelpers.GetBubbleScript(toPop[_i]).Special != GeneralScript.Specials.Balloon) iTween.ScaleTo(_obj.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 0.5f));
        }

        GameObject _inital = Instantiate(_waterBlast);
        _inital.transform.position = transform.position;
        _inital.transform.localScale = Vector3.one / 2;

        // Targets are popped only after this 1s wait.
        yield return new WaitForSeconds(1f);

        PopList();

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
        _base.Destroyed();
    }

    private void PopList() {
        if (_pop_triggered) return;
        _pop_triggered = true;

        foreach (Vector2 _pos in toPop) {
            GameObject _bubble = GridHelpers.GetBubbleObj(_pos);

            if (_bubble != null) {
                BubbleBaseScript _bubbleB = GridHelpers.GetBubbleScript(_pos);

                if (!_bubbleB.popping) {
                    // Only specials set to None get true as PopBubble's second argument; ice bombs
                    // fall into the false branch here.
                    if (_bubbleB.Special == GeneralScript.Specials.None) {
                        _bubbleB.PopBubble(_base.Special, true, _scoreMultiplier);
                    } else {
                        _bubbleB.PopBubble(_base.Special, false, _scoreMultiplier);
                    }
                }
            }
        }

        // Because these effects are spawned inside PopList, the fail-safe path spawns them as
        // well.
        GameObject _boomFX = Instantiate(_boom);
        _boomFX.transform.position = transform.position;
        _boomFX.transform.localScale = Vector3.one / 2;

        GameObject _waterFX = Instantiate(_waterBlast);
        _waterFX.transform.position = transform.position;
        _waterFX.transform.localScale = Vector3.one / 2f;

        // Depends on a child named "BubbleGraphic" on the base object.
        _base.transform.Find("BubbleGraphic").gameObject.SetActive(false);
    }

    private void OnDestroy() {
        // Destroyed is called on the base whenever it still exists.
        if (_base) _base.Destroyed();

        // Only a bubble that was triggered but had not yet popped its targets reaches the
        // fail-safe PopList.
        if (!_triggered) return;
        if (_pop_triggered) return;

        Debug.LogError("** [Fail Safe was Triggered] " + _base.Special + " Object; " + gameObject.name + " Loc; " + _base.positionInGrid + " **");
        
        PopList();
    }
}
