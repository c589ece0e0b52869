/*
 * Drives the bedroom menu. A single instance switches between the main, chapter-select and
 * level-select windows, asks once about notifications before first play, and shows and buys gummy
 * packs. Both answers to the notification prompt mark the question answered, save, and call play
 * again, which then opens the chapter window. The level window reads _selectedChapter to pick
 * which chapter content the scroll view shows, and the shop keeps the chosen pack size in
 * selectedGummies between describing and purchasing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BedroomUI : MonoBehaviour
{
    public static BedroomUI Instance;

    public GameObject _livesCounter;

    public int selectedGummies;
    public Text liveTxt = null;
    public Text gummyTxt = null;
    public Text liveCD = null;

    [Header("Shop")]
    public Text itemName;
    public Image itemImage;
    public Text description;

    public GameObject _btnBack;
    [Space]
    public GameObject _mainWindow;
    public GameObject _chapterSelectWindow;
    public ScrollRect _chapterRect;
    public GameObject _selnorioSitting;
    public GameObject _levelSelectWindow;
    public ScrollRect _levelRect;
    public Text levelNumberText;
    [Space]
    public Image[] stars = new Image[3];
    public int _selectedChapter = 0;

    public List<RectTransform> chapters = new List<RectTransform>();

    /// <summary>
    /// Keeps the first instance in the static field; a later one removes this component and leaves
    /// the first in place.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }
    }

    public void ButtonBack()
    {
        ChapterWindowOpen();
    }
    public void ButtonPlayGame()
    {
        // On first play systemNotification is false, so the prompt appears; once either callback
        // below has set it true, their call back into this method goes straight to the chapter
        // window.
        if (!PlayerManager.Instance._PlayerSaveData.systemNotification)
        {
            CommonUI.Instance.ShowConfirmPrompt("Notifications", "Would you like Selnorio to send you notifications throughout her adventure?",
                gameObject, "OnCallback_Notifications");
        }
        else
        {
            ChapterWindowOpen();
        }
        
    }
    public void ButtonFacebook()
    {
        Common.Instance.Facebook_InviteApp();
    }
    public void ButtonOpenQR()
    {
        ScenePreloader.Instance.BeginLoadScene("QRScan");
    }
    public void OnCallback_Notifications_Confirm()
    {
        //enable notifications
        PlayerManager.Instance._PlayerSaveData.systemNotification = true;
        PlayerManager.Instance.SavePlayerData();
        Common.Instance.Notifications_Initiate();

        ButtonPlayGame();
    }

    /// <summary>
    /// This sets systemNotification to true just as the confirm path does, so the prompt is shown
    /// only once, and records the refusal so no notifications start.
    /// </summary>
    public void OnCallback_Notifications_Cancelled()
    {
        PlayerManager.Instance._PlayerSaveData.systemNotification = true;
        PlayerManager.Instance._PlayerSaveData.systemNotificationDeclined = true;
        PlayerManager.Instance.SavePlayerData();

        ButtonPlayGame();
    }


    //chap window
    public void ChapterWindowOpen()
    {
        _mainWindow.SetActive(false);
        _chapterSelectWindow.SetActive(true);
        _levelSelectWindow.SetActive(false);
        _selnorioSitting.SetActive(false);
        _btnBack.SetActive(false);

        // OnEnable is invoked directly on each chapter button, so it runs every time this window
        // opens, not only when a button's object is newly activated.
        for (int i = 0; i < ScrollSnap.Instance._Bttn.Length; i++)
        {
            ScrollSnap.Instance._Bttn[i].gameObject.GetComponent<ChapterSelectionButton>().OnEnable();
        }
    }
    public void ChapterWindowClose()
    {
        _chapterSelectWindow.SetActive(false);
        _mainWindow.SetActive(true);

        _selnorioSitting.SetActive(true);
    }
    /// <summary>
    /// Jumps straight to one chapter's levels; it also hides the main window, which LevelWindowOpen
    /// alone leaves as it is.
    /// </summary>
    public void LevelWindowOpenOverride(int _chapter)
    {
        _mainWindow.SetActive(false);
        _selectedChapter = _chapter;
        LevelWindowOpen();
    }
    //lvl window
    public void LevelWindowOpen()
    {
        _btnBack.SetActive(true);
        _chapterSelectWindow.SetActive(false);
        _levelSelectWindow.SetActive(true);
        // _selectedChapter must be a valid index into chapters; the scroll view is pointed at that
        // chapter's content.
        _levelRect.content = chapters[_selectedChapter];
        _levelRect.content = chapters[_selectedChapter];

        // Only the selected chapter stays active: with four chapters and _selectedChapter 2,
        // entries 0, 1 and 3 are hidden.
        for (int i = 0; i < chapters.Count; i++)
        {
            chapters[i].gameObject.SetActive((i == _selectedChapter));
        }
        
    }
    public void LevelWindowClose()
    {
        _levelSelectWindow.SetActive(false);
    }

    public void LaunchLevel()
    {
        GlobalController.LoadLevel();
    }

    public void ToggleDebug()
    {
        GlobalController._MasterDebug = !GlobalController._MasterDebug;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void MoveCam()
    {

    }

    public void OpenShopItemWindow(int _gummies)
    {
        selectedGummies = _gummies;
        UpdateInfo();
    }

    public void CloseShopItemWindow()
    {
        // Zero stands for no selection; UpdateInfo finds no pack for it unless one has amount 0.
        selectedGummies = 0;
    }

    public void PurchaseCurrent()
    {
        // Passes whatever size is stored, including 0 after CloseShopItemWindow.
        IAPManager.Instance.BuyGummy(selectedGummies);
    }

    /// <summary>
    /// Shows the pack of the selected size from Common's gummy list: its name, icon, and amount and
    /// price.
    /// </summary>
    public void UpdateInfo()
    {
        // Takes the first item whose amount matches; with no match the texts and image keep the
        // previous pack's values.
        Common.GummyItem _item = Common.Instance.gummyItemList.Find(i => i.amount == selectedGummies);
        if (_item == null)
        {
            return;
        }
        itemName.text = _item.name;
        if (_item.icon != null)
        {
            itemImage.sprite = _item.icon.sprite;
        }
        // The price is formatted with two decimals, so amount 100 at 1.5 reads "100 gummies for
        // 1.50".
        description.text = _item.amount + " gummies for " + _item.DiscountPrice.ToString("0.00");
    }

    public void FacebookLike()
    {
        Common.Instance.Facebook_Like();
    }

    public void FacebookInvite()
    {
        Common.Instance.Facebook_InviteApp();
    }

    public void NukeThisMother()
    {
        // Wipes all PlayerPrefs, then writes a freshly constructed SaveData so the manager's
        // in-memory copy matches the reset state before the app quits.
        PlayerPrefs.DeleteAll();
        PlayerManager.Instance._PlayerSaveData = new PlayerManager.SaveData();
        PlayerManager.Instance.SavePlayerData();
        Debug.LogWarning("** NUKING APP ** Goodbye world!");
        Application.Quit();
    }
}
