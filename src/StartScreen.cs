/*
 * Waits 1.5 seconds after the object wakes, then loads the Bedroom scene by name from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScreen : MonoBehaviour {

    private void Awake ()
    {
        StartCoroutine(LoadSceneAsyc());
    }
    private IEnumerator LoadSceneAsyc()
    {
        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene("Bedroom");
    }
}
