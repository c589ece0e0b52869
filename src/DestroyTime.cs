/*
 * Destroys its game object _timer seconds after Start, using a coroutine that waits and then
 * destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyTime : MonoBehaviour
{
    public float _timer = 2f;
    void Start()
    {
        StartCoroutine(Kill());
    }

    private IEnumerator Kill()
    {
        yield return new WaitForSeconds(_timer);
        Destroy(this.gameObject);
    }
}
