/*
 * An ice-covered bubble whose pop only breaks the ice. After the crush animation it becomes an
 * ordinary matchable bubble instead of being destroyed. The bubble is held in the special waiting
 * queue for 0.7 seconds while its own flags and its grid cell's special are cleared.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class BubbleIceBomb : MonoBehaviour {

    BubbleBaseScript _base;
    bool _triggered = false;

    public SkeletonAnimation ice;

    public AudioClip[] _sfx;

    void Start() {
        _base = GetComponent<BubbleBaseScript>();
    }

    public void OnPopped() {
        // Reads _base from Start; chained calls return before _triggered is set, so a later
        // unchained pop can still trigger.
        if (_base.chained) return;

        if (_triggered) return;
        _triggered = true;
        _base = GetComponent<BubbleBaseScript>();
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);
        StartCoroutine(Anim_IceEffect());
    }

    IEnumerator Anim_IceEffect() {

        ice.timeScale = 2f;
        ice.AnimationState.SetAnimation(0, "crush", false);
        var _r = Random.Range(.9f, 1.1f);
        // A random clip and a pitch between 0.9 and 1.1 vary repeated ice breaks.
        var _i = Random.Range(0, _sfx.Length);

        AudioManager.Instance.PlaySFX(_sfx[_i], .6f, _r);

        yield return new WaitForSeconds(0.5f);

        ice.gameObject.SetActive(false);

        // popping is cleared, Special becomes None and CanBeMatched is set, so later pops and
        // matches treat it as a normal bubble.
        _base.popping = false;
        _base.Special = GeneralScript.Specials.None;
        _base.CanBeMatched = true;
        gameObject.name = "Normal_" + gameObject.name;

        InGameGrid.Instance.gridList[(int)_base.positionInGrid.y][(int)_base.positionInGrid.x].SetSpecial(GeneralScript.Specials.None);

        yield return new WaitForSeconds(.2f);

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
    }
}
