/*
 * Moves the bedroom camera between preset viewpoints and routes menu buttons to scenes and
 * prompts. currentCamPos holds the target; Update eases the camera's position and facing toward it
 * every frame and sets atLoc once the position matches. The View and Return methods only swap that
 * target. OpenAtLatestLevel reads the latest cleared chapter and level, stores them as the
 * selection unless every chapter is done, and sends the camera to the bookcase. The cinematic
 * variant also blocks input until the camera arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BedroomInput : MonoBehaviour {

    public Transform cam;
	public Transform mainTransform;
	public Transform shelfTransform;
	public Transform shopTransform;
	public GameObject shelf;

	private bool drag = false;
    private bool atLoc = false;

    public Transform currentCamPos;
    private Vector2 mousePos;

    public int selectedChapter;
    public int selectedLevel;

    public static BedroomInput Instance;

    private float camMoveSpeed = 20;
    private float camRotSpeed = 0.8f;

    private float sensitivity = 2.0f;
    private float maxRotAngle = 30.0f;

    public bool inputEnabled = true;
    
	void Awake () {
        if (Instance == null)
        {
            Instance = this;
        } else
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
            return;
        }
        
        // The starting target is the main view, so the camera moves there from wherever it was
        // placed in the scene.
        currentCamPos = mainTransform;
	}

    private void Start()
    {
        BedroomUI.Instance.MoveCam();
    }

    // Update is called once per frame
    void Update () {
        // MoveTowards at 20 units per second lands exactly on the target, so this equality
        // eventually holds and atLoc becomes true.
        if(cam.position != currentCamPos.position)
        {
            atLoc = false;
            cam.position = Vector3.MoveTowards(cam.position, currentCamPos.position, camMoveSpeed * Time.deltaTime);
            cam.rotation = Quaternion.LookRotation(Vector3.RotateTowards(cam.forward, currentCamPos.forward, camRotSpeed * Time.deltaTime, 0.0f));
        } else
        {
            atLoc = true;
        }

        // Rotation keeps turning at 0.8 radians per second after the position arrives, because
        // arrival is judged by position alone.
        if (cam.rotation != currentCamPos.rotation)
        {
            cam.rotation = Quaternion.LookRotation(Vector3.RotateTowards(cam.forward, currentCamPos.forward, camRotSpeed * Time.deltaTime, 0.0f));
        }

        if (!inputEnabled) return;

		if(Input.GetMouseButtonUp(0))
		{
            // Clicks are ignored while the camera is still travelling.
            if(!atLoc)
            return;

			RaycastHit _hit;
			if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit))
			{
			}
			drag = false;
            
        }
	}

    public void OpenRewardScanner()
    {
        SceneManager.LoadScene("QRScan");
    }

    public void OpenRealShop()
    {
        CommonUI.Instance.ShowShopPrompt();
    }

    public void OpenLivesShop()
    {
        CommonUI.Instance.ShowLivesPrompt();
    }

    private void ViewBookCase()
	{
        currentCamPos = shelfTransform;
	}
    
    public void ViewShop()
    {
        currentCamPos = shopTransform;
    }

    public void ReturnToMainView()
    {
        currentCamPos = mainTransform;
    }

    public void OpenAtLatestLevel()
    {
        // get latest play data
        ChapterLevel _latestClear = GlobalController.GetLatestChapterLevel();

        // check if cleared all currently available levels
        if (_latestClear.chapter >= BedroomUI.Instance.chapters.Count)
        {
            // go to bookcase
            ViewBookCase();
            return;
        }

        // set values
        selectedChapter = _latestClear.chapter;
        selectedLevel = _latestClear.level;

        ViewBookCase();
    }

    public void OpenAtLatestLevel(bool cinematic)
    {
        if (!cinematic)
        {
            OpenAtLatestLevel();
            return;
        }

        // get latest play data
        ChapterLevel _latestClear = GlobalController.GetLatestChapterLevel();

        // check if cleared all currently available levels
        if (_latestClear.chapter >= BedroomUI.Instance.chapters.Count)
        {
            // go to bookcase
            ViewBookCase();
            return;
        }

        // set values
        selectedChapter = _latestClear.chapter;
        selectedLevel = _latestClear.level;

        StartCoroutine(AutoOpenLatestLevel());
    }

    IEnumerator AutoOpenLatestLevel()
    {
        // Input stays off until the camera position reaches the bookcase target; rotation may
        // still be finishing when input comes back.
        inputEnabled = false;
        ViewBookCase();

        yield return new WaitUntil(() => cam.position == currentCamPos.position);
        inputEnabled = true;
    }

    public void Ducks()
    {
        SceneManager.LoadScene("HookADuck");
    }

	public void ResetSave()
	{
		BedroomUI.Instance.NukeThisMother();
	}
}
