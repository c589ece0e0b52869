/*
 * Logs the active scene name as an error at Awake, OnEnable, Start and on every active-scene
 * change, so the console shows the order in which these callbacks fire across loads. Only the
 * first instance persists and subscribes; later copies destroy their GameObject in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChangeTest : MonoBehaviour {

    public static SceneChangeTest Instance;

    public SceneChangeTest()
    {

    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);
        SceneManager.activeSceneChanged += ActiveSceneChanged;


        string _sceneName = SceneManager.GetActiveScene().name;
        Debug.LogError("ON AWAKE ; " + _sceneName);
    }
    
    void Start () {

        string _sceneName = SceneManager.GetActiveScene().name;
        Debug.LogError("ON START ; " + _sceneName);
    }

    void OnEnable()
    {
        string _sceneName = SceneManager.GetActiveScene().name;
        Debug.LogError("ON ENABLED ; " + _sceneName);
    }

    public void ActiveSceneChanged(Scene previousScene, Scene newScene)
    {
        // Reads the name from SceneManager rather than from newScene.
        string _sceneName = SceneManager.GetActiveScene().name;
        Debug.LogError("ON DELEGATE ; " + _sceneName);
    }
}
