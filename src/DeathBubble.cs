/*
 * A death bubble that ends the player's run when popped. It plays an impact, hides its graphic and
 * shows a death screen at the camera position. Four and a half seconds later (0.3, 3 and 1 second
 * waits) it sets the remaining bubble count to zero and destroys itself. A static flag lets only
 * one death sequence start until turn end resets it.
 */
using System.Collections;
using UnityEngine;

public class DeathBubble : MonoBehaviour {

    /// <summary>
    /// Static, so it is shared by every death bubble; it is cleared on each turn end by
    /// ResetStatic.
    /// </summary>
    private static bool _triggered = false;
    
    BubbleBaseScript _base;
    
    public ParticleSystem popEffect;
    public GameObject deathScreen;
    public AudioClip _sfxImpact;
    public AudioClip _sfxScreen;
    public AudioClip _sfxLeave;

    public void OnPopped() {
        _base = GetComponent<BubbleBaseScript>();
        // Chained calls return before the flag is set, so a later unchained call can still
        // trigger.
        if (_base.chained) return;

        if (_triggered) return;
        _triggered = true;
        _base.popping = true;

        GameplayManager.Instance.AddSpecialToWaitingQueue(_base);
        StartCoroutine(Anim_Death());
    }

    void ResetStatic() {
        _triggered = false;
    }
    
    private void Start() {
        // Every death bubble adds its own listener; each resets the same static flag.
        GameplayManager.Instance.endTurn.AddListener(ResetStatic);
        _base = GetComponent<BubbleBaseScript>();
    }

    IEnumerator Anim_Death() {
        AudioManager.Instance.PlaySFX(_sfxImpact, 1f, 1f);
        
        popEffect.gameObject.SetActive(true);
        transform.Find("BubbleGraphic").gameObject.SetActive(false);
        
        yield return new WaitForSeconds(0.3f);
        
        AudioManager.Instance.PlaySFX(_sfxScreen, 1f, 1f);
        var death = Instantiate(deathScreen);
        death.transform.position = Camera.main.transform.position;
        // Subtracting the z component leaves the screen at the camera's x and y with z = 0.
        death.transform.position -= new Vector3(0f, 0f, death.transform.position.z);

        yield return new WaitForSeconds(3f);
        
        AudioManager.Instance.PlaySFX(_sfxLeave, 1f, 1f);
        
        yield return new WaitForSeconds(1f);

        // Setting the remaining bubbles to zero happens before leaving the waiting queue.
        GameplayManager.Instance.bubblesRemaining = 0;
        GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
        _base.Destroyed();
    }
}
