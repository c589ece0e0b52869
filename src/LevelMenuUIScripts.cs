/*
 * Shows one menu panel at a time and drives a level picker. OpenCloseMenu activates the panel at
 * activePanelIndex, hides the others and refreshes the picker, so index 0 hides every panel from 1
 * up. Panel 1 shows the current level and hides its previous or next button at either end of
 * GlobalController's level range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelMenuUIScripts : MonoBehaviour
{
    public int activePanelIndex;
    public List<Transform> MenuPanels = new List<Transform>();

    // Start is called before the first frame update
    void Start()
    {
        OpenCloseMenu();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OpenMenu(int menu)
    {
        activePanelIndex = menu;
        OpenCloseMenu();
    }

    public void CloseMenu()
    {
        activePanelIndex = 0;
        OpenCloseMenu();
    }

    public void OpenCloseMenu()
    {
        // Starts at 1, so MenuPanels[0] is never shown or hidden here.
        for (int i = 1; i < MenuPanels.Count; i++)
        {
            if (i == activePanelIndex)
            {
                MenuPanels[i].gameObject.SetActive(true);
            }
            else
            {
                if (MenuPanels[i].gameObject.activeSelf)
                {
                    MenuPanels[i].gameObject.SetActive(false);
                }
            }
        }

        SetValues();
    }

    public void SetValues()
    {
        if (activePanelIndex == 1) // Actually this is edit game
        {
            // Children are found by name; if one is renamed, Find returns null and this line
            // throws.
            MenuPanels[1].Find("Level Text").GetComponent<Text>().text = "Level " + GlobalController.activeLvl.ToString();
            if (GlobalController.activeLvl == 0) { MenuPanels[1].Find("PrevLevel").gameObject.SetActive(false); }
            else { MenuPanels[1].Find("PrevLevel").gameObject.SetActive(true); }
            if ((GlobalController.activeLvl + 1) >= GlobalController.numberOfLevels) { MenuPanels[1].Find("NextLevel").gameObject.SetActive(false); }
            else { MenuPanels[1].Find("NextLevel").gameObject.SetActive(true); }
        }
    }

    public void AdjacentMenu(int next)
    {
        // With 5 levels and activeLvl 4, a step of +1 is ignored, keeping activeLvl between 0 and
        // numberOfLevels - 1.
        if ((GlobalController.activeLvl + next) >= 0 && (GlobalController.activeLvl + next) < GlobalController.numberOfLevels)
        {
            GlobalController.activeLvl += next;
            SetValues();
        }
    }

    public void PlayLevel()
    {
        // These pickers page through levels only; the level is played in the first chapter.
        GlobalController.SetChapterLevel(new ChapterLevel(Mathf.Max(GlobalController.activeChapter, 0), Mathf.Max(GlobalController.activeLvl, 0)));
        // Runs after the chapter and level, each raised to at least 0, are stored.
        GlobalController.LoadLevel();
    }
}
