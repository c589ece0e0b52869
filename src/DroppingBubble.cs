/*
 * Drives a dropped bubble: it gets one random push, then either falls below the gun's height and
 * scores a drop bonus outside phase 8, or is ended through EndFired, which pops it after a short
 * random delay and scores it by its thrown count. Colour sprites and explosions come from Common's
 * library.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DroppingBubble : MonoBehaviour
{
    private float lowestY;
    private Rigidbody2D rb;
    public int thrown;
    private ParticleSystem _particle;
    private bool force = true;

    public Common.LibraryColours _colour;

    public bool _allowScore = true;

    //DEBUG
    public string _debugHistory;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        // Caches the Gun-tagged object's height once; Update destroys the bubble as soon as it
        // falls below this.
        lowestY = GameObject.FindGameObjectWithTag("Gun").transform.position.y;

        float scaleRandom = UnityEngine.Random.Range(0.1f, 1f);

        iTween.PunchScale(gameObject, new Vector3(scaleRandom, scaleRandom, scaleRandom), 2f);
    }

    public void Initate(Common.LibraryColours _c)
    {
        _colour = _c;
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Common.Instance.GetAssetsFromColour(_colour)._bubble;
    }

    private void Update()
    {
        if (transform.position.y < lowestY)
        {
            //If not in rank mode, addscore
            if (GameplayManager.Instance.phase != 8) //Not Rank Mode
            {
                GeneralScript.Instance.AddScore(GlobalController.DropScore, this.gameObject);
            }

            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        if (force)
        {
            // Sent only on the first physics step: an integer Range gives a sideways force from
            // -50 to 49, plus 200 upward.
            rb.AddForce(new Vector2(UnityEngine.Random.Range(-50, 50), 200));
            force = false;
        }
    }

    public void SetSprite(Sprite sprite)
    {
        if (sprite == null)
        {
            // A null sprite hides the child renderer instead of being assigned.
            transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite;
            transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 5;
        }
    }

    public void EndFired()
    {
        StartCoroutine(FiredEnd());
    }

    IEnumerator FiredEnd()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));

        rb.constraints = RigidbodyConstraints2D.FreezeAll;

        transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;

        _particle = Common.Instance.GetAssetsFromColour(_colour)._smallExplosion;
        // Spawns the colour's explosion as a child; the loop below waits for it to stop playing
        // before scoring and destroying the bubble.
        _particle = Instantiate(_particle, transform);

        while (_particle.isPlaying)
        {
            yield return new WaitForFixedUpdate();
        }

        if(_allowScore)
        {
            // Score grows with thrown: if RemainingBubbleScore were 10 and thrown 2, this gives 10
            // + 20 = 30.
            int toScore = GlobalController.RemainingBubbleScore + (GlobalController.RemainingBubbleScore * thrown);
            GeneralScript.Instance.AddScore(toScore, this.gameObject);
        }

        Destroy(transform.gameObject);
    }
}
