/*
 * After each enable, waits _wait seconds, shrinks its object to zero scale, then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnDestroy : MonoBehaviour
{
    public float _wait = 2f;

    private void OnEnable()
    {
        StartCoroutine(WaitFor());
    }

    private IEnumerator WaitFor()
    {
        yield return new WaitForSeconds(_wait);
        iTween.ScaleTo(this.gameObject, Vector3.zero, 1f);
        // Matches the one-second scale tween so the shrink finishes before the object is
        // destroyed.
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
