/*
 * Plays the unicorn special. PlayEffect collects the transforms at grid positions that hold a
 * bubble and starts Effect. After the sound and a rainbow effect, the starting bubble is hidden.
 * Each affected bubble not already popping gets burst, spark and ring particles tinted from
 * _gradient by its place in the list, and Anim_ScaleAndPop shrinks and pops it. The spawner is
 * notified 0.55 s later, and the effect destroys itself a second after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnicornEffect : MonoBehaviour
{
    public GameObject _startingBubble;
    public AudioClip _sfx;
    public Gradient _gradient;
    public GameObject _prefabBurst, _prefabSpark, _prefabRing;

    void Start()
    {
        _startingBubble.SetActive(true);
    }

    public void PlayEffect(List<Vector2> affected)
    {
        List<Transform> _transforms = new List<Transform>();
        foreach (Vector2 _pos in affected)
        {
            // Empty grid positions are skipped, so _bubbles may be shorter than affected.
            if (GridHelpers.GetBubbleObj(_pos) != null)
                _transforms.Add(GridHelpers.GetBubbleObj(_pos).transform);
        }

        StartCoroutine(Effect(_transforms));
    }

    IEnumerator Effect(List<Transform> _bubbles)
    {
        float _r = UnityEngine.Random.Range(0.9f, 1.1f);
        AudioManager.Instance.PlaySFX(_sfx, 1, _r);

        yield return new WaitForSeconds(0.2f);

        // pop all the bubbles now
        int _count = _bubbles.Count;
        // Row used as the reference for pausing; -1 means no bubble has been seen yet.
        int _y = -1;

        EffectsManager.Instance.CheekyRainbow();

        yield return new WaitForSeconds(0.2f);

        _startingBubble.SetActive(false);
        EffectsManager.Instance.QuakeHard();

        for (int i = 0; i < _bubbles.Count; i++)
        {
            if (_bubbles[i] != null && !_bubbles[i].GetComponent<BubbleBaseScript>().popping)
            {
                // Fraction of the list passed, used to sample _gradient. With 4 bubbles, indices 0
                // to 3 give 0, 0.25, 0.5 and 0.75, so the gradient's end colour is never sampled.
                float _value = (float)i / _count;

                #region Spawn FX

                GameObject _burst = Instantiate(_prefabBurst);
                _burst.transform.position = _bubbles[i].position;
                _burst.transform.localScale = Vector3.one;

                ParticleSystem _burst_fx = _burst.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule _main = _burst_fx.main;
                Color _colour_a = new Color(_gradient.Evaluate(_value).r, _gradient.Evaluate(_value).g, _gradient.Evaluate(_value).b, 0.3f);
                _main.startColor = _colour_a;

                if (_y == -1)
                {
                    _y = (int)_bubbles[i].GetComponent<BubbleBaseScript>().positionInGrid.y;
                }

                // When a bubble lies more than one row below the reference row, the loop waits for
                // the end of the frame and makes that row the new reference, so bursts arrive in
                // bands. Starting at row 8, rows 8 and 7 spawn together, and a bubble in row 6
                // waits a frame.
                if (_y - 1 > (int)_bubbles[i].GetComponent<BubbleBaseScript>().positionInGrid.y)
                {
                    yield return new WaitForEndOfFrame();
                    _y = (int)_bubbles[i].GetComponent<BubbleBaseScript>().positionInGrid.y;
                }

                GameObject _spark = Instantiate(_prefabSpark);
                _spark.transform.position = _bubbles[i].position;
                _spark.transform.localScale = Vector3.one / 2;

                ParticleSystem _spark_fx = _spark.GetComponent<ParticleSystem>();
                ParticleSystem.ColorOverLifetimeModule _life = _spark_fx.colorOverLifetime;
                Color _colour_b = new Color(_gradient.Evaluate(_value).r, _gradient.Evaluate(_value).g, _gradient.Evaluate(_value).b, 0.9f);
                _life.color = _colour_b;


                GameObject _ring = Instantiate(_prefabRing);
                _ring.transform.position = _bubbles[i].position;
                _ring.transform.localScale = new Vector3(0.16f, 0.16f, 0.16f);

                ParticleSystem _ring_fx = _ring.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule _ring_main = _ring_fx.main;
                _ring_main.startColor = _colour_b;


                #endregion

                // Each bubble shrinks and pops on its own coroutine, so this loop does not wait
                // for them.
                StartCoroutine(Anim_ScaleAndPop(_bubbles[i]));
            }
        }


        // 0.55 s is longer than the 0.5 s scale-and-pop started for the last bubble.
        yield return new WaitForSeconds(0.55f);
        SpawnScript.Instance.OnCallback_FinishedFireSpecial();


        yield return new WaitForSeconds(1f);

        // end the fx
        Destroy(this.gameObject);
    }

    IEnumerator Anim_ScaleAndPop(Transform _bubble)
    {
        // A bubble already destroyed when this starts is skipped.
        if (_bubble == null)
            yield break;

        if (_bubble.GetComponent<BubbleBaseScript>().Special == GeneralScript.Specials.None)
        {
            iTween.ScaleTo(_bubble.gameObject, Vector3.zero, 0.5f);
        }
        yield return new WaitForSeconds(0.5f);

        // The bubble may be destroyed during the 0.5 s wait, so Unity's overloaded null test runs
        // again before popping.
        BubbleBaseScript _b = _bubble ? _bubble.GetComponent<BubbleBaseScript>() : null;
        if (_b && !_b.popping)
        {
            _b.PopBubbleViaPowerup();
        }
    }
}
