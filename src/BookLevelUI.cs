/*
 * Pages a two-level book spread through the levels and starts the chosen one, keeping the shared
 * GlobalController.activeLvl between 0 and numberOfLevels - 1. ChangePage moves that index and
 * SetPage redraws the spread, its page numbers and its arrow buttons; the Open and Close methods
 * toggle the book and shelf panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class BookLevelUI : MonoBehaviour {
    public RectTransform bookTemplate;
    public int menuIndex;
    public GameObject nextPage;
    public GameObject previousPage;
    /// <summary>
    /// Index 0 is the left page number and index 1 the right one.
    /// </summary>
    public Text[] levelNumbers = new Text[2];
    /// <summary>
    /// Needs at least three entries: index 1 is the book panel and index 2 the shelf panel.
    /// </summary>
    public List<GameObject> menuPanels = new List<GameObject>();

	// Use this for initialization
	void Start () {
        SetPage();
        CloseBook();
        CloseBookShelf();
    }

    // Update is called once per frame
    void Update () {
	
	}

    public void ChangePage(int dir)
    {
        // A step that would leave the range is ignored, so with 10 levels, ChangePage(1) on level
        // 9 does nothing.
        if (GlobalController.activeLvl +dir >= 0 && GlobalController.activeLvl +dir < GlobalController.numberOfLevels)
        {
            GlobalController.activeLvl += dir;
            SetPage();
        }
    }

    public void SetPage()
    {

        // Each spread holds an even level on the left and the next level on the right. On an odd
        // level the template slides left by half its width, so level 3 shows pages "2" and "3",
        // shifted.
        if (GlobalController.activeLvl%2 == 0)
        {

            bookTemplate.localPosition = new Vector3(0, 0, 0);
            levelNumbers[0].text = GlobalController.activeLvl.ToString();
            levelNumbers[1].text = (GlobalController.activeLvl+1).ToString();

        } else
        {

            bookTemplate.localPosition = new Vector3(-bookTemplate.sizeDelta.x/2f, 0, 0);

            levelNumbers[1].text = GlobalController.activeLvl.ToString();
            levelNumbers[0].text = (GlobalController.activeLvl-1).ToString();

        }


        if (GlobalController.activeLvl-1 < 0)
        {
            previousPage.SetActive(false);
        } else
        {
            previousPage.SetActive(true);
        }

        // Hides the next arrow on the last level, just as the previous arrow is hidden on level 0.
        if (GlobalController.activeLvl+1 >= GlobalController.numberOfLevels)
        {
            nextPage.SetActive(false);
        } else
        {
            nextPage.SetActive(true);
        }

    }

    public void OpenBookShelf()
    {
        menuPanels[2].SetActive(true);
    }

    public void CloseBookShelf()
    {
        menuPanels[2].SetActive(false);
    }

    public void OpenBook()
    {
        menuPanels[1].SetActive(true);
    }

    public void CloseBook()
    {
        menuPanels[1].SetActive(false);
    }

    public void PlayLevel()
    {

        // These pickers page through levels only; the level is played in the first chapter.
        GlobalController.SetChapterLevel(new ChapterLevel(Mathf.Max(GlobalController.activeChapter, 0), Mathf.Max(GlobalController.activeLvl, 0)));
        GlobalController.LoadLevel();

    }

}
