/*
 * Drives the loading screen between scenes. On Start the screen is placed at posMidLoad and
 * tweened to posEndLoad over loadSeconds, and then the static loadedAndVisible flag is set.
 * LoadSceneAsyc waits loadSeconds, then loads the named scene asynchronously, logging progress
 * each frame until it is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoadManager : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake. Later instances destroy only this component, not their
    /// GameObject.
    /// </summary>
    public static SceneLoadManager Instance = null;
    /// <summary>
    /// Static, so once set it keeps its value across scene loads.
    /// </summary>
    public static bool loadedAndVisible;

    [SerializeField]
    private RectTransform loadScreen;
    [SerializeField]
    private GameObject selnorioCar;

    [SerializeField]
    private Vector3 posBeginLoad, posMidLoad, posEndLoad;

    public float loadSeconds = 0f;


    private void Awake()
    {
        // Singleton pattern
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
    }

    // Use this for initialization
    void Start () 
    {
        loadScreen.gameObject.SetActive(true);
        StartCoroutine(FinaliseLoad());
    }
	
	// Update is called once per frame
	void Update () 
    {

	}

    IEnumerator LoadSceneAsyc(string _toLoad)
    {
        // after the transition looks like it should be ended, load the next scene
        yield return new WaitForSeconds(loadSeconds);

        Debug.Log("Begin Load");
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(_toLoad);

        while (!asyncLoad.isDone)
        {
            Debug.Log("Loading; Progress - " + asyncLoad.progress);
            yield return null;
        }

        Debug.Log("Loaded Level");

        asyncLoad.allowSceneActivation = true;

    }

    IEnumerator FinaliseLoad()
    {
        loadScreen.transform.position = posMidLoad;
        iTween.MoveTo(loadScreen.gameObject, iTween.Hash("name", "balloonsUp", "position", posEndLoad, "time", loadSeconds, "easetype", iTween.EaseType.linear));

        // Waiting the same loadSeconds as the tween makes the flag turn true when the movement
        // ends.
        yield return new WaitForSeconds(loadSeconds);
        loadedAndVisible = true;
    }
}
