/*
 * Plays the strawberry special. PlayEffect maps grid coordinates to bubble transforms and starts
 * Effect, a timed sequence. A blast particle grows until it passes scale 2, then ordinary bubbles
 * are darkened, pulled and spun toward the effect for 0.7 s, then shrunk for 0.5 s while the blast
 * collapses. Afterwards each affected bubble not already popping is popped, the shockwave, splats
 * and quake play, the spawner is told the special is finished, and the object destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StrawberryblastEffect : MonoBehaviour
{
    public GameObject bubble;
    public GameObject trail;
    public GameObject bubbleHider;
    public AudioClip _sfx;

    /// <summary>
    /// Effect animates only blasts[0], so this list needs at least one entry. Every entry in splats
    /// plays at the end.
    /// </summary>
    public List<ParticleSystem> blasts = new List<ParticleSystem>();
    public List<ParticleSystem> splats = new List<ParticleSystem>();

    void Start()
    {
        // Stopping here keeps the particles idle until Effect starts them.
        foreach (ParticleSystem part in blasts)
        {
            part.Stop();
        }
        foreach (ParticleSystem part in splats)
        {
            part.Stop();
        }
    }

    public void PlayEffect(List<Vector2> affected)
    {
        List<Transform> _transforms = new List<Transform>();
        foreach(Vector2 _pos in affected)
        {
            // Each Vector2 is (x column, y row), so y indexes gridList first. Each addressed cell
            // must hold an object.
            _transforms.Add(InGameGrid.Instance.gridList[(int)_pos.y][(int)_pos.x].obj.transform);
        }

        trail.SetActive(false);
        StartCoroutine(Effect(_transforms));
    }

    IEnumerator Effect(List<Transform> _bubbles)
    {
        // range for the pitch shift of the sound effect
        var _r = UnityEngine.Random.Range(0.9f, 1.1f);

        AudioManager.Instance.PlaySFX(_sfx, 1, _r);


        // start the effect and do the killmode effece, then pop everything

        blasts[0].transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        blasts[0].Play();

        iTween.ScaleTo(bubble, iTween.Hash("scale", Vector3.zero, "time",2, "easetype", iTween.EaseType.easeOutElastic));
        iTween.ScaleTo(blasts[0].gameObject, iTween.Hash("scale", new Vector3(3.5f, 3.5f,3.5f), "time", 1f, "easetype", iTween.EaseType.easeInSine));

        // wait until the effect is bigger than a certain scale
        while (blasts[0].transform.localScale.x < 2)
        {
            yield return null;
        }

        Vector4 col = new Vector4(1, 1, 1, 1);
        float seconds = 0;

        // after the effect has reached a certain size, move all bubbles toward the centre
        while (seconds < 0.7f)
        {
            // Each frame takes 0.01 off RGB until red is 0.6 or less, about 40 frames from 1.
            // Alpha stays at 1.
            if(col.x > 0.6f)
            {
                // darken the bubbles as they move for nice kill effect
                col -= new Vector4(0.01f, 0.01f, 0.01f, 0);
                foreach (Transform bubble in _bubbles)
                {
                    // Only bubbles with Special None are recoloured, moved, rotated and shrunk.
                    // Special bubbles stay put but are still popped below.
                    if (bubble.GetComponent<BubbleBaseScript>().Special == GeneralScript.Specials.None)
                    {
                        bubble.Find("BubbleGraphic").GetComponent<SpriteRenderer>().color = col;
                    }
                }
            }

            foreach (Transform bubble in _bubbles)
            {
                if (bubble.GetComponent<BubbleBaseScript>().Special == GeneralScript.Specials.None)
                {
                    // The speed is bubbleScale divided by a random integer from 3 to 9 (the int
                    // Range excludes 10), redrawn every frame.
                    bubble.position = Vector3.MoveTowards(bubble.position, this.transform.position, (GeneralScript.Instance.bubbleScale / UnityEngine.Random.Range(3, 10)) * Time.deltaTime);
                }
            }

            foreach (Transform bubble in _bubbles)
            {
                if (bubble.GetComponent<BubbleBaseScript>().Special == GeneralScript.Specials.None)
                {
                    // RandDir picks a +1 or -1 Z axis every frame, so the spin direction changes
                    // from frame to frame.
                    bubble.RotateAround(transform.position, new Vector3(0, 0, RandDir()), UnityEngine.Random.Range(10, 20) * Time.deltaTime);
                }
            }

            seconds += Time.deltaTime;
            yield return null;
        }

        seconds = 0;
        // when all bubbles are in the centre, shrink the effect back down
        iTween.ScaleTo(blasts[0].gameObject, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "time", 0.7f, "easetype", iTween.EaseType.easeOutCubic));
        bubbleHider.SetActive(false);

        // and shrink the bubbles down
        while (seconds < 0.5f)
        {
            foreach (Transform bubble in _bubbles)
            {
                if (bubble.GetComponent<BubbleBaseScript>().Special == GeneralScript.Specials.None)
                {
                    bubble.position = Vector3.MoveTowards(bubble.position, this.transform.position, (GeneralScript.Instance.bubbleScale * 7) * Time.deltaTime);
                    if (bubble.localScale.x > 0)
                    {
                        bubble.localScale -= new Vector3(0.02f, 0.02f, 0.02f);
                    }
                }
            }

            seconds += Time.deltaTime;
            yield return null;
        }

        // all bubbles should be in the center, pop them
        foreach (Transform bubble in _bubbles)
        {
            BubbleBaseScript _b = bubble.GetComponent<BubbleBaseScript>();
            // Bubbles already popping are skipped, so none is popped twice.
            if (!_b.popping)
            { 
               _b.PopBubbleViaPowerup();
            }
        }


        yield return new WaitForSeconds(0.3f);

        // while managers do stuff like effects, freeze board, etc
        EffectsManager.Instance.StrawberryShockwave(transform.position);
        // The spawner is told the special is finished before the splats and quake play.
        SpawnScript.Instance.OnCallback_FinishedFireSpecial();

        // play the particle effect
        foreach (ParticleSystem part in splats)
        {
            part.Play();
        }
        EffectsManager.Instance.QuakeHard();

        // Together these waits keep the object alive 0.8 s after the splats start, before Destroy
        // removes it.
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.5f);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Returns -1 or 1. Range(-1, 2) gives -1, 0 or 1, and 0 becomes 1, so 1 comes up about twice
    /// as often.
    /// </summary>
    int RandDir()
    {
        int _r = UnityEngine.Random.Range(-1, 2);
        if(_r == 0)
        {
            _r = 1;
        }

        return _r;
    }


}
