/*
 * A special bubble that, when popped, pops the bubbles at the positions in its base's
 * surroundingBubbles list. OnPopped queues it as a waiting special and starts a coroutine that
 * spawns a following blast effect, shakes the screen and hides its glow, bubble, flame and
 * graphic. The coroutine pops the neighbours after 0.1 seconds and destroys this bubble 0.2
 * seconds later. PopList runs at most once, and OnDestroy calls it as a fail-safe if the object is
 * destroyed after triggering but before the neighbours were popped.
 */
using System.Collections;
using UnityEngine;

public class BubbleSurroundExplode : MonoBehaviour {
    private BubbleBaseScript _base;
    private bool _triggered = false;

    private GameObject _blastFX;

    [Space]
    public GameObject burstEffect;
    public GameObject _fxPrefab;
    public GameObject _glow;
    public GameObject _bubble;
    public GameObject _flame;
    public Color _colour;
    public float _scoreMultiplier = 1f;


    bool _pop_triggered = false;

    private void Awake() {
        // Set in Awake, so OnPopped's chained check has the component even if it runs before
        // Start.
        _base = GetComponent<BubbleBaseScript>();
    }

    public void OnPopped() {
        // Chained calls return before _triggered is set, so a later unchained call can still
        // trigger.
        if (_base.chained) return;

        if (_triggered) return;
        _triggered = true;
        _base = GetComponent<BubbleBaseScript>();
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

        StartCoroutine(Anim_BurstSurroundingEffect());
    }

    private void Update() {
        // Keeps the spawned effect on the bubble while both exist.
        if (_blastFX != null) _blastFX.transform.position = transform.position;
    }

    IEnumerator Anim_BurstSurroundingEffect() {
        _blastFX = Instantiate(_fxPrefab);
        _blastFX.transform.position = transform.position;

        EffectsManager.Instance.QuakeHard();
        EffectsManager.Instance.GradientLineBlast(transform, _colour);
        
        _glow.SetActive(false);
        _bubble.SetActive(false);
        _flame.SetActive(false);
        // Depends on a child named "BubbleGraphic"; Find returns null without it and the coroutine
        // throws here.
        transform.Find("BubbleGraphic").gameObject.SetActive(false);
        _base.popping = true;
        
        yield return new WaitForSeconds(0.1f);

        PopList();
        
        yield return new WaitForSeconds(0.2f);

        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
        _base.Destroyed();
    }

    private void PopList() {
        if (_pop_triggered) return;
        _pop_triggered = true;

        // Positions come from the base script; each is resolved to an object, and empty positions
        // are skipped.
        foreach (Vector2 _pos in _base.surroundingBubbles) {
            GameObject _bubble = GridHelpers.GetBubbleObj(_pos);

            if (_bubble != null) {
                BubbleBaseScript _bubbleB = GridHelpers.GetBubbleScript(_pos);

                // Bubbles already popping are skipped, so overlapping blasts do not pop the same
                // bubble twice.
                if (!_bubbleB.popping) {
                    // Normal and ice-bomb bubbles get true as PopBubble's second argument, every
                    // other special gets false.
                    if (_bubbleB.Special == GeneralScript.Specials.None || _bubbleB.Special == GeneralScript.Specials.IceBomb) {
                        _bubbleB.PopBubble(_base.Special, true, _scoreMultiplier);
                    } else {
                        _bubbleB.PopBubble(_base.Special, false, _scoreMultiplier);
                    }
                }
            }
        }
    }

    private void OnDestroy() {
        // Destroyed is called on the base whenever it still exists.
        if (_base) _base.Destroyed();

        // Only a bubble that was triggered but had not yet popped its neighbours reaches the
        // fail-safe PopList.
        if (!_triggered) return;
        if (_pop_triggered) return;

        Debug.LogError("** [Fail Safe was Triggered] " + _base.Special + " Object; " + gameObject.name + " Loc; " + _base.positionInGrid + " **");
        
        PopList();
    }
}
