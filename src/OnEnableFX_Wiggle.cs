/*
 * Wiggles the object about z in a loop: it waits a random _minWig to _maxWig seconds, punches the
 * rotation by _wiggleAmount over _wiggleTime, then waits _resetTime, so with the defaults a cycle
 * takes 4 to 6 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnEnableFX_Wiggle : MonoBehaviour {

    public float _wiggleTime = 2f;
    public float _resetTime = 3f;
    public float _wiggleAmount = 20f;

    [Space]
    public float _minWig = 1f;
    public float _maxWig = 3f;

    private void OnEnable() {
        StartCoroutine(Anim_Wiggle());
    }

    IEnumerator Anim_Wiggle() {
        while (true) {
            float _r = Random.Range(_minWig, _maxWig);
            yield return new WaitForSeconds(_r);
            iTween.PunchRotation(gameObject, iTween.Hash("z", _wiggleAmount, "time", _wiggleTime));
            yield return new WaitForSeconds(_resetTime);
        }
    }
}
