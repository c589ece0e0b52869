using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;

using UnityEngine.Purchasing.Security;
public class CommonUI : MonoBehaviour {

#region Singleton
  public static CommonUI Instance = null;

#endregion

#region Header Fields
  [Header("Debug")]
  public Text _debugFps;
  public Text _debuTarget;

  float fps;
#endregion

#region Debug
  float updateInterval = 0.5F;
  float accum = 0; // FPS accumulated over the interval
  float frames = 0; // Frames drawn over the interval
  float timeleft; // Left time for current interval

  void Update () {
    FPSTicker ();

    OnUI = false;
    if (_basicPrompt.activeSelf) {
      OnUI = true;
    }
    if (_confirmPrompt.activeSelf) {
      OnUI = true;
    }
    if (_resultPrompt.activeSelf) {
      OnUI = true;
    }
    if (_respawnPrompt.activeSelf) {
      OnUI = true;
    }
    if (_retryPrompt.activeSelf) {
      OnUI = true;
    }
    if (_pausePrompt.activeSelf) {
      OnUI = true;
    }
    if (_powerupContainer.activeSelf) {
      OnUI = true;
    }
    if (_powerupSingularContainer.activeSelf) {
      OnUI = true;
    }
    if (_shopContainer.activeSelf) {
      OnUI = true;
    }
    if (_livesContainer.activeSelf) {
      OnUI = true;
    }
    if (TutorialManager._onTutorial) {
      OnUI = true;
    }

    if (GlobalController._MasterDebug) {
      _debugFps.gameObject.SetActive (true);
      _debuTarget.gameObject.SetActive (true);
      _debugFps.text = fps.ToString ("00")+ " FPS";
      _debuTarget.text = Common._TargetFPS + " TARGET";
    } else {
      _debugFps.gameObject.SetActive (false);
      _debuTarget.gameObject.SetActive (false);
    }

    if (_consumersBar.activeSelf) {
      // Fill in UI for gummies
      if (!PurchaseFX.Instance.IsGummyAnimating ()) {
        _consumerGummies.text = PlayerManager.Instance.Gummies.ToString ();
      }
      if (!PurchaseFX.Instance.IsLivesAnimating ()) {
        _consumerLives.text = PlayerManager.Instance.Lives.ToString () + "/" + GlobalController.livesMaximum.ToString ();
      }

      _consumerLivesTimer.text = LivesManager.Instance.GetTimerTickString ();
      if (_consumerLivesTimer.text == string.Empty || _consumerLivesTimer.text == null || !LivesManager.Instance.HasLoseLife()) {
        _consumerLivesDropdown.SetActive (false);
      } else {
        _consumerLivesDropdown.SetActive (true);
      }
    }

    if (PlayerManager.Instance.Gummies < GlobalController.gummiesLowWarning) {
      _consumerGummiesFx.SetActive (true);
    } else {
      _consumerGummiesFx.SetActive (false);
    }

    if (PlayerManager.Instance.Lives < GlobalController.livesMaximum) {
      _consumerLivesFx.SetActive (true);
    } else {
      _consumerLivesFx.SetActive (false);
    }
  }
    
  public void ConsumerBar_GummiesPoof( ) {
    _consumerGummiesPoof.SetActive (true);
  }

  public void ConsumerBar_LivesPoof( ) {
    _consumerLivesPoof.SetActive (true);
  }

  void FPSTicker () {
    timeleft -= Time.deltaTime;
    accum += Time.timeScale / Time.deltaTime;
    ++frames;

    // Interval ended - update GUI text and start new interval
    if (timeleft <= 0.0) {
      fps = accum / frames;
      timeleft = updateInterval;
      accum = 0f;
      frames = 0;
    }
  }

  void Start () {
    timeleft = updateInterval;
  }
#endregion

#region Editor Fields
  public Sprite _muteOff;
  public Sprite _muteOn;
  public Image _imgMute;

  public Image _backdrop;
  public Image _backdropShop;
  public GameObject _loader;

  public GameObject _iphoneNipple;

  [Header("Consumer")]
  public GameObject _consumersBar;
  public GameObject _consumerGummiesHolder;
  public GameObject _consumerLiveHolder;
  public Text _consumerGummies;
  public Text _consumerLives;
  public GameObject _consumerLivesDropdown;
  public Text _consumerLivesTimer;
  public GameObject _consumerGummiesFx;
  public GameObject _consumerLivesFx;
  public GameObject _consumerGummiesPoof;
  public GameObject _consumerLivesPoof;

  [Header("Basic Prompt")]
  public GameObject _basicPrompt;
  public Text _basicTitle;
  public Text _basicMessage;

  [Header("Confirm Prompt")]
  public GameObject _confirmPrompt;
  public Text _confirmTitle;
  public Text _confirmMessage;
  GameObject _confirmCallback;
  string _confirmCallbackMethod;

  [Header("Result Prompt")]
  public GameObject _resultPrompt;
  public Text _resultText;
  public Text _resultBestText;
  public GameObject _resultsHighscore;
  public Image _resultProgress;
  public Image[] _resultStars;
  GameObject _resultCallback;
  string _resultCallbackMethod;

  [Header("End Prompts")]
  public GameObject _respawnPrompt;
  GameObject _respawnCallback;
  string _respawnCallbackMethod;
  bool _respawn_open = false;
  public Text _respawnBubbleQuan;
  public Text _respawnGummyCost;
  public Text _respawnText;
  public GameObject _respawnSkipContainer;
  public Text _respawnSkipQuan;

  public GameObject _retryPrompt;
  GameObject _retryCallback;
  string _retryCallbackMethod;
  bool _retry_open = false;

  [Header("Pause Prompt")]
  public GameObject _pausePrompt;

  [Header("Rewards Prompt")]
  public UIRewards _rewardPrompt;
  GameObject _rewardCallback;
  string _rewardCallbackMethod;
  bool _reward_addToPlayer = true;
  GlobalController.ConsumableInfo _rewardType;


  [Header("Chapter Info Prompt")]
  public GameObject _chapterInfoPromp;
  public ChapterSelectionButton _chapterInfoBtn;
  public Text _chapterInfoTitle;
  public Text _chapterInfoStars;
  public Text _chapterInfoStalls;
  public Text _chapterInfoProgress;


  [Header("Level Info Prompt")]
  public GameObject _levelInfoPromp;
  public Image[] _levelInfoStars;
  public Image _levelInfoReward;
  public Text _levelInfoTitleChapter;
  public Text _levelInfoTitleLevel;
  public Text _levelInfoScore;
  ChapterLevel _levelChapter;
  public GameObject _levelInfoSkipContainer;
  public Text _levelInfoSkipQuan;


  [Header("Powerup Shop")]
  public GameObject _powerupContainer;
  public Text[] _powerupCosts;
  public Text[] _powerupQuants;
  GlobalController.ConsumableInfo _powerupConsumables;
  bool _powerup_open = false;

  [Header("Powerup Shop Singular")]
  public GameObject _powerupSingularContainer;
  public Image _powerupSingularIcon;
  public Text _powerupSingularTitle;
  public Text _powerupSingularCost;
  public Text _powerupSingularBody;
  public Text _powerupSingularQuan;
  GlobalController.ConsumableInfo _powerupSingularConsumables;

  [Space(10)]
  public GameObject _livesContainer;
  public Text _livesCost;
  int _lives_difference;

  [Space(10)]
  public GameObject _shopContainer;
  public Text[] _shopQuantities;

  [Header("Dialog")]
  public GameObject _ConversationContainer;
  public DialogueManager.Conversation _currentConversation;
  public bool _conversationActive;
  public Text _dialogueText;
  public Image iconLeft;
  public Image iconRight;
  public GameObject dialogueBox;
  public Text _dialogueName;
  bool _proceedConv;
  GameObject _dialogueCallback;

#endregion

#region Fields


  public static bool isGamePaused;
  public static bool OnUI;

  float _fixedAlpha = 0.75f;
  float _fixedTime = 0.25f;

#endregion

#region Unity Functions
  void Awake() {
    _iphoneNipple.SetActive (false);
    _consumersBar.SetActive (true);

    if (Instance == null) {
      Instance = this;
    }

    _backdrop.gameObject.SetActive (false);
    _backdropShop.gameObject.SetActive (false);
    _loader.gameObject.SetActive (false);


    _basicPrompt.SetActive (false);
    _confirmPrompt.SetActive (false);
    _resultPrompt.SetActive (false);
    _pausePrompt.SetActive (false);
    _rewardPrompt.gameObject.SetActive (false);

    _basicPrompt.transform.position = Vector3.zero;
    _confirmPrompt.transform.position = Vector3.zero;
    _resultPrompt.transform.position = Vector3.zero;
    _respawnPrompt.transform.position = Vector3.zero;
    _retryPrompt.transform.position = Vector3.zero;
    _pausePrompt.transform.position = Vector3.zero;
    _chapterInfoPromp.transform.position = Vector3.zero;
    _levelInfoPromp.transform.position = Vector3.zero;
    _livesContainer.transform.position = Vector3.zero;


    string _sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    if (_sceneName == "Bedroom") {
      _consumersBar.SetActive (true);

      // Block all interaction when in just entering from a single level?
      if (ScenePreloader._PrevScene != "QRScan") {
        AllowInteraction (false);
      }

    } else if (_sceneName == "Levels") {
      _consumersBar.SetActive (false);
    }
  }
#endregion

#region External Functions
  public void MuteToggle() {
    if (AudioListener.volume == 1) {
      AudioListener.volume = 0;
      _imgMute.sprite = _muteOff;
    } else {
      AudioListener.volume = 1;
      _imgMute.sprite = _muteOn;
    }
  }

  public void AllowInteraction(bool _allow) {

    Debug.LogWarning ("[Common UI] AllowInteraction; " + _allow);

    GameObject _eventSystems = GameObject.Find ("EventSystem");
    _eventSystems.GetComponent<UnityEngine.EventSystems.EventSystem> ().enabled = _allow;
    _eventSystems.GetComponent<UnityEngine.EventSystems.StandaloneInputModule> ().enabled = _allow;
  }



  IEnumerator FadeBackdrop(bool _fadeIn, GameObject _container) {

    _backdrop.gameObject.SetActive (true);

    if (_container != null) {
      _backdrop.transform.SetSiblingIndex (_container.transform.GetSiblingIndex () - 1);
    }

    if (_fadeIn) {
      iTween.ValueTo (this.gameObject, iTween.Hash ("from", _backdrop.color.a, "to", _fixedAlpha, "time", _fixedTime, "onupdatetarget", this.gameObject, "onupdate", "iTween_OnUpdate_Fade"));
    } else {
      iTween.ValueTo (this.gameObject, iTween.Hash ("from", _backdrop.color.a, "to", 0, "time", _fixedTime, "onupdatetarget", this.gameObject, "onupdate", "iTween_OnUpdate_Fade"));

      yield return new WaitForSeconds (_fixedTime);

      _backdrop.gameObject.SetActive (false);
    }

  }
  public void iTween_OnUpdate_Fade(float _value) {
    Color _oldColor = _backdrop.color;
    _backdrop.color = new Color (_oldColor.r, _oldColor.g, _oldColor.b, _value);
  }

  IEnumerator FadeBackdropShop(bool _fadeIn, GameObject _container) {

    _backdropShop.gameObject.SetActive (true);

    if (_fadeIn) {
      iTween.ValueTo (this.gameObject, iTween.Hash ("from", _backdropShop.color.a, "to", _fixedAlpha, "time", _fixedTime, "onupdatetarget", this.gameObject, "onupdate", "iTween_OnUpdate_FadeShop"));
    } else {
      iTween.ValueTo (this.gameObject, iTween.Hash ("from", _backdropShop.color.a, "to", 0, "time", _fixedTime, "onupdatetarget", this.gameObject, "onupdate", "iTween_OnUpdate_FadeShop"));

      yield return new WaitForSeconds (_fixedTime);

      _backdropShop.gameObject.SetActive (false);
    }
  }
  public void iTween_OnUpdate_FadeShop(float _value) {
    Color _oldColor = _backdropShop.color;
    _backdropShop.color = new Color (_oldColor.r, _oldColor.g, _oldColor.b, _value);
  }
#endregion

#region Callbacks

#region ShowBasicPrompt
  public void ShowBasicPrompt(string title, string message) {
    _basicPrompt.SetActive (true);
    _basicTitle.text = title;
    _basicMessage.text = message;
  }
  public void OnCallback_ShowBasicPrompt_Close() {
    _basicPrompt.SetActive (false);
  }
#endregion

#region ShowConfirmPrompt
  public void ShowConfirmPrompt(string title, string message, GameObject callback, string callbackMethod) {
    _confirmPrompt.SetActive (true);
    _confirmTitle.text = title;
    _confirmMessage.text = message;
    _confirmCallback = callback;
    _confirmCallbackMethod = callbackMethod;
  }
  public void OnCallback_ShowConfirmPrompt_Confirm() {
    _confirmPrompt.SetActive (false);
    _confirmCallback.SendMessage (_confirmCallbackMethod + "_Confirm");
    _confirmCallback = null;
    _confirmCallbackMethod = string.Empty;
  }
  public void OnCallback_ShowConfirmPrompt_Close() {
    _confirmPrompt.SetActive (false);
    _confirmCallback.SendMessage (_confirmCallbackMethod + "_Cancelled");
    _confirmCallback = null;
    _confirmCallbackMethod = string.Empty;
  }
#endregion

#region ShowResultsPrompt
  public void ShowResultPrompt(int stars, int score, int prev_score, GameObject callback, string callbackMethod) {
    print ("Stars; " + stars + " Score; " + score + " Prev; " + prev_score);
    _resultPrompt.SetActive (true);
    _resultText.text = score.ToString ();
    _resultBestText.text = prev_score.ToString ();

    // Store new highscore instead!
    if (prev_score == 0) {
      _resultBestText.text = _resultText.text;
    }

    _resultCallback = callback;
    _resultCallbackMethod = callbackMethod;

    for (int _i = 0; _i < _resultStars.Length; _i++) {
      _resultStars [_i].gameObject.SetActive (false);
    }

    for (int _i = 0; _i < stars; _i++) {
      _resultStars [_i].gameObject.SetActive (true);
    }

    EffectsUI.Instance.TickScore(score);

    if (prev_score < score) {
      _resultsHighscore.SetActive (true);
    } else {
      _resultsHighscore.SetActive (false);
    }

    if (score == prev_score) {
      _resultsHighscore.SetActive (true);
    }
  }
  public void OnCallback_ShowResultPrompt_Close() {
    StartCoroutine (ShrinkAndClose (_resultPrompt.gameObject));

    _resultCallback.SendMessage (_resultCallbackMethod);
    _resultCallback = null;
    _resultCallbackMethod = string.Empty;
  }
  string GetHashLength(int end_score) {

    int _length = end_score.ToString ().Length;

    if (_length == 1) {
      return "D1";
    } else if (_length == 2) {
      return "D2";
    } else if (_length == 3) {
      return "D3";
    } else if (_length == 4) {
      return "D4";
    } else if (_length == 5) {
      return "D5";
    } else if (_length == 6) {
      return "D6";
    } else if (_length == 7) {
      return "D7";
    }

    return "D1";
  }
#endregion

#region ShowRespawnPrompt
  public void ShowRespawnPrompt(GameObject _callback, string _callbackMethod) {
    _respawnBubbleQuan.text = "+" + GlobalController.bubblesRespawn.ToString ();
    _respawnGummyCost.text = GlobalController.costRespawn.ToString ();
    _respawnText.text = "Get " + GlobalController.bubblesRespawn.ToString () + " extra bubbles to continue?";

    StartCoroutine (FadeBackdrop (true, _respawnPrompt));

    _consumersBar.SetActive (true);
    _respawnSkipContainer.transform.GetChild (0).gameObject.SetActive (false);
    _respawnPrompt.SetActive (true);
    _respawnCallback = _callback;
    _respawnCallbackMethod = _callbackMethod;

    _respawn_open = true;

    _respawnSkipContainer.transform.localPosition = new Vector3 (0, -55, 0);
    _respawnSkipQuan.text = GlobalController.costSkip.ToString ();

    if (PlayerManager.Instance._PlayerSaveData.levelTracker.levelConsecutiveCount >= GlobalController.countSkipFails) {
      iTween.MoveTo (_respawnSkipContainer,
        iTween.Hash (
        "position", new Vector3 (0, -170, 0),
        "time", 0.5f,
        "delay", 1.5f,
        "islocal", true,
        "onstarttarget", this.gameObject,
        "onstart", "iTween_OnStart_Skip")
      );
    }

  }
  public void OnCallback_ShowRespawnPrompt_Close() {
    _respawnPrompt.SetActive (false);

    LivesManager.Instance.LoseLife ();

    if (_respawnCallback != null) {
      _respawnCallback.SendMessage (_respawnCallbackMethod + "_Cancelled");
      _respawnCallbackMethod = string.Empty;
      _respawnCallback = null;
    }

    _respawn_open = false;
  }
  public void OnCallback_ShowRespawnPrompt_Confirm() {
    int _cost = GlobalController.costRespawn;
    int _userQuan = PlayerManager.Instance.Gummies;

    if (_cost > _userQuan) {
      ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies. Would you like to get more?", this.gameObject, "OnCallback_Respawn_MoreGummies");
    } else {
      PlayerManager.Instance.DecreaseUserConsumables (GlobalController.Consumables.Gummies, _cost);
      PlayerManager.Instance.SavePlayerData ();

      _respawnPrompt.SetActive (false);

      if (_respawnCallback != null) {
        _respawnCallback.SendMessage (_respawnCallbackMethod + "_Confirm");
        _respawnCallbackMethod = string.Empty;
        _respawnCallback = null;
      }

      _consumersBar.SetActive (false);

      StartCoroutine (FadeBackdrop (false, null));

      _respawn_open = false;
    }

  }
  public void OnCallback_Respawn_MoreGummies_Confirm() {
    ShowShopPrompt ();
  }
  public void OnCallback_Respawn_MoreGummies_Cancelled() { }
#endregion

#region Skip
  public void OnCallback_Skip() {
    int _cost = GlobalController.costSkip;
    int _userQuan = PlayerManager.Instance.Gummies;

    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "Levels") {

      if (_cost > _userQuan) {
        ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies. Would you like to get more?", this.gameObject, "OnCallback_Skip_MoreGummies");
      } else {
        PlayerManager.Instance.DecreaseUserConsumables (GlobalController.Consumables.Gummies, _cost);

        UnityEngine.Debug.Log ("[Common UI] SKIPING LEVEL! - InGame");
        PlayerManager.Instance.ResetTracker ();

        GeneralScript.Instance.OverrideScore (LevelManager.Instance.ScoreStarThree);
        GameplayManager.Instance.EndGameVictoryOverride ();

        _consumersBar.SetActive (false);

        _respawnPrompt.SetActive (false);
        StartCoroutine (FadeBackdrop (false, null));
      }

    } else {

      if (_cost > _userQuan) {
        ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies. Would you like to get more?", this.gameObject, "OnCallback_Skip_MoreGummies");
      } else {
        PlayerManager.Instance.DecreaseUserConsumables (GlobalController.Consumables.Gummies, _cost);

        UnityEngine.Debug.Log ("[Common UI] SKIPING LEVEL! - InMenu");

        int _scoreStarThree = LevelManager.Instance._OverviewChapter [_levelChapter.chapter]._level [_levelChapter.level].scoreStarThree;
        int _stars = 3;

        for (int _i = 0; _i < _levelInfoStars.Length; _i++) {
          _levelInfoStars [_i].gameObject.SetActive (true);
        }

        CloseLevelInfoPrompt ();
        PlayerManager.Instance.ResetTracker ();
        PlayerManager.Instance.GameFinishedAndUpdate (_scoreStarThree, _stars, _levelChapter);

        UIProgression.Instance.ForceReplay ();
      }
    }

  }
  public void OnCallback_Skip_MoreGummies_Confirm() {
    ShowShopPrompt ();
  }
  public void OnCallback_Skip_MoreGummies_Cancelled() { }
#endregion

#region Retry
  public void ShowRetryPrompt(GameObject _callback, string _callbackMethod) {
    StartCoroutine (FadeBackdrop (true, _retryPrompt));

    _consumersBar.SetActive (true);

    _retryPrompt.SetActive (true);
    _retryCallback = _callback;
    _retryCallbackMethod = _callbackMethod;

    _retry_open = true;
  }
  public void OnCallback_ShowRetryPrompt_Close() {
    _retryPrompt.SetActive (false);
    _retry_open = false;

    if (_retryCallback != null) {
      _retryCallback.SendMessage (_retryCallbackMethod + "_Cancelled");
      _retryCallbackMethod = string.Empty;
      _retryCallback = null;
    }
  }
  public void OnCallback_ShowRetryPrompt_Confirm() {

    int _lives = PlayerManager.Instance.Lives;
    if (_lives <= 0) {
      UnityEngine.Debug.LogError ("[Common UI] User has no LIVES left... TODO; complete this section!");

      ShowLivesPrompt ();

      return;
    }

    _retryPrompt.SetActive (false);
    _retry_open = false;

    if (_retryCallback != null) {
      _retryCallback.SendMessage (_retryCallbackMethod + "_Confirm");
      _retryCallbackMethod = string.Empty;
      _retryCallback = null;
    }

  }
#endregion

#region ShowPausePrompt
  public void ShowPausePrompt() {
    StartCoroutine (FadeBackdrop (true, _pausePrompt));

    _consumersBar.SetActive (true);

    _pausePrompt.SetActive (true);

    isGamePaused = true;
  }
  public void OnCallback_ShowPausePrompt_Resume() {
    StartCoroutine (FadeBackdrop (false, null));

    _consumersBar.SetActive (false);

    _pausePrompt.SetActive (false);

    isGamePaused = false;

    SpawnScript.Instance.continued = true;
    Time.timeScale = 1f;
  }



  public void OnCallback_ShowPausePrompt_Menu() {
    ShowConfirmPrompt ("Quit Level?", "Leaving the level will cause you to lose a life.", this.gameObject, "OnCallback_ShowPausePrompt_Exit");
  }

  public void OnCallback_ShowPausePrompt_Restart() {
    int _lives = PlayerManager.Instance.Lives;
    if (_lives > 0) {
      ShowConfirmPrompt ("Restart?", "Restarting will cause you to lose a life.", this.gameObject, "OnCallback_ShowPausePrompt_Restart_LoseLife");
    } else {
      ShowConfirmPrompt ("No Lives", "You have no more lives left. Would you like to refill them now?", this.gameObject, "OnCallback_ShowPausePrompt_Restart_Refill");
    }
  }

  public void OnCallback_ShowPausePrompt_Restart_Refill_Cancelled() {
  }

  public void OnCallback_ShowPausePrompt_Restart_Refill_Confirm() {
    ShowLivesPrompt ();
  }

  public void OnCallback_ShowPausePrompt_Restart_LoseLife_Cancelled() {
  }

  public void OnCallback_ShowPausePrompt_Restart_LoseLife_Confirm() {

    LivesManager.Instance.LoseLife ();

    EndLevelMenuScript.Instance.Callback_RetryUI_Confirm ();

    _consumersBar.SetActive (false);

    _pausePrompt.SetActive (false);
    isGamePaused = false;
  }

  public void OnCallback_ShowPausePrompt_Exit_Cancelled() {
  }

  public void OnCallback_ShowPausePrompt_Exit_Confirm() {
    EndLevelMenuScript.Instance.GameDepart ();

    _consumersBar.SetActive (false);

    isGamePaused = false;
  }
#endregion

#region ShowRewardPrompt
  public void ShowRewardPrompt(GlobalController.Consumables _type, int _quantity, GameObject _callback, string _callbackMethod, bool _addToPlayer) {
    _rewardCallback = _callback;
    _rewardCallbackMethod = _callbackMethod;
    _reward_addToPlayer = _addToPlayer;

    _rewardType = new GlobalController.ConsumableInfo ();
    _rewardType.consumable = _type;
    _rewardType.quantity = _quantity;

    StartCoroutine (FadeBackdrop (true, _rewardPrompt.gameObject));
    _rewardPrompt.gameObject.SetActive (true);
    _rewardPrompt.Display (_type, _quantity);
  }
  public void CloseRewardPrompt() {
    StartCoroutine (FadeBackdrop (false, null));
    _rewardPrompt.gameObject.SetActive (false);

    if (_rewardCallback != null) {
      _rewardCallback.SendMessage (_rewardCallbackMethod);
      _rewardCallback = null;
      _rewardCallbackMethod = string.Empty;
    }

    if (_reward_addToPlayer) {
      PlayerManager.Instance.IncreaseUserConsumables (_rewardType.consumable, _rewardType.quantity);
      PlayerManager.Instance.SavePlayerData ();
    }
    _rewardType = null;
  }
#endregion

#region Chapter Info Prompt
  public void ShowChapterInfoPrompt(int _chapter, ChapterSelectionButton _button) {
    _chapterInfoBtn = _button;
    _chapterInfoPromp.SetActive (true);
    _chapterInfoTitle.text = LevelManager.Instance.GetChapterName (_chapter);

    PlayerManager.SaveData.ChapterLevelData _chapterData = PlayerManager.Instance.GetChapterData (_chapter);

    if (_chapterData == null) {
      return;
    }

    int _stars = 0;
    int maxStars = _chapterData.level.Count * 3;
    for (int _i = 0; _i < _chapterData.level.Count; _i++) {
      _stars += _chapterData.level [_i].stars;
    }
    _chapterInfoStars.text = _stars.ToString() + "/" + maxStars.ToString();

    int _stalls = 0;
    int _maxStalls = _chapterData.level.Count;
    for (int _i = 0; _i < _chapterData.level.Count; _i++) {
      if (_chapterData.level [_i].stars > 0) {
        _stalls++;
      }
    }
    _chapterInfoStalls.text = _stalls.ToString () + "/" + _maxStalls.ToString ();

    if (_stars == 0) {
      _chapterInfoProgress.text = "0%";
    } else {
      float _progress = (float)_stars / maxStars;
      _progress *= 100;
      _chapterInfoProgress.text = Mathf.RoundToInt(_progress).ToString() + "%";
    }
  }
  public void CloseChapterInfoPrompt() {
    _chapterInfoPromp.SetActive (false);
  }
  public void OnCallback_ChapterInfo_Return() {
    CloseChapterInfoPrompt ();
    BedroomUI.Instance.ChapterWindowClose ();
  }
  public void OnCallback_ChapterInfo_Play() {
    _chapterInfoBtn.Callback_Play ();
  }
#endregion

#region Level Info Prompt

  public void ShowLevelInfoPrompt (ChapterLevel _chapterLevel) {

    if (PlayerManager.Instance.Lives <= 0) {
      return;
    }

    StartCoroutine (FadeBackdrop (true, _levelInfoPromp.gameObject));
    _levelInfoPromp.SetActive (true);
    _levelInfoSkipContainer.transform.GetChild (0).gameObject.SetActive (false);

    _levelChapter = _chapterLevel;

    _levelInfoTitleChapter.text = LevelManager.Instance.GetChapterName (_chapterLevel.chapter);

    int _lastLevel = 0;

    int _chapter_one = LevelManager.Instance._chapters [0]._levels.Count;
    int _chapter_two = LevelManager.Instance._chapters [1]._levels.Count;
    int _chapter_three = LevelManager.Instance._chapters [2]._levels.Count;
    int _chapter_four = LevelManager.Instance._chapters [3]._levels.Count;
    int _chapter_five = LevelManager.Instance._chapters [4]._levels.Count;
    int _chapter_six = LevelManager.Instance._chapters [5]._levels.Count;
    int _chapter_seven = LevelManager.Instance._chapters [6]._levels.Count;
    int _chapter_eight = LevelManager.Instance._chapters [7]._levels.Count;
    int _chapter_nine = LevelManager.Instance._chapters [8]._levels.Count;

    if (_chapterLevel.chapter == 0) {
      _lastLevel = _chapterLevel.level;
    }
    if (_chapterLevel.chapter == 1) {
      _lastLevel = _chapterLevel.level + _chapter_one;
    }
    if (_chapterLevel.chapter == 2) {
      _lastLevel = _chapterLevel.level + (_chapter_one + _chapter_two); 
    }
    if (_chapterLevel.chapter == 3) {
      _lastLevel = _chapterLevel.level + (_chapter_one + _chapter_two + _chapter_three);
    }
    if (_chapterLevel.chapter == 4) {
      _lastLevel = _chapterLevel.level + (_chapter_one + _chapter_two + _chapter_three + _chapter_four);
    }
    if (_chapterLevel.chapter == 5) {
      _lastLevel = _chapterLevel.level + (_chapter_one + _chapter_two + _chapter_three + _chapter_four + _chapter_five);
    }
    if (_chapterLevel.chapter == 6) {
      _lastLevel = _chapterLevel.level + (_chapter_one + _chapter_two + _chapter_three + _chapter_four + _chapter_five + _chapter_six);
    }
    if (_chapterLevel.chapter == 7) {
      _lastLevel = _chapterLevel.level + (_chapter_one + _chapter_two + _chapter_three + _chapter_four + _chapter_five + _chapter_six + _chapter_seven);
    }
    if (_chapterLevel.chapter == 8) {
      _lastLevel = _chapterLevel.level + (_chapter_one + _chapter_two + _chapter_three + _chapter_four + _chapter_five + _chapter_six + _chapter_seven + _chapter_eight);
    }
    if (_chapterLevel.chapter == 9) {
      _lastLevel = _chapterLevel.level + (_chapter_one + _chapter_two + _chapter_three + _chapter_four + _chapter_five + _chapter_six + _chapter_seven + _chapter_eight + _chapter_nine);
    }

    _lastLevel += 1;
    _levelInfoTitleLevel.text = "Level " + _lastLevel;

    PlayerManager.SaveData.LevelData _levelData = PlayerManager.Instance.GetChapterLevelData (_chapterLevel);

    _levelInfoScore.text = _levelData.points.ToString ();

    for (int _i = 0; _i < _levelInfoStars.Length; _i++) {
      _levelInfoStars [_i].gameObject.SetActive (false);
      if (_levelData.stars > _i) {
        _levelInfoStars [_i].gameObject.SetActive (true);
      }
    }

    _levelInfoSkipContainer.transform.localPosition = new Vector3 (0, -30, 0);
    _levelInfoSkipQuan.text = GlobalController.costSkip.ToString ();

    ChapterLevel _chapterprev = PlayerManager.Instance._PlayerSaveData.levelTracker.lastLevelPlayed;
    if (_chapterprev.chapter == _chapterLevel.chapter && _chapterprev.level == _chapterLevel.level) {
      if (PlayerManager.Instance._PlayerSaveData.levelTracker.levelConsecutiveCount >= GlobalController.countSkipFails) {
        if (PlayerManager.Instance._PlayerSaveData.chapterLevelData [_chapterLevel.chapter].level [_chapterLevel.level].stars <= 0) {
          iTween.MoveTo (_levelInfoSkipContainer,
            iTween.Hash (
            "position", new Vector3 (0, -170, 0),
            "time", 0.5f,
            "delay", 1.5f,
            "islocal", true,
            "onstart", "iTween_OnStart_Skip",
            "onstarttarget", this.gameObject)
          );
        }
      }
    }
  }

  public void iTween_OnStart_Skip() {
    _respawnSkipContainer.transform.GetChild (0).gameObject.SetActive (true);
    _levelInfoSkipContainer.transform.GetChild (0).gameObject.SetActive (true);
  }


  public void CloseLevelInfoPrompt() {
    StartCoroutine (FadeBackdrop (false, null));
    StartCoroutine (ShrinkAndClose (_levelInfoPromp.gameObject));
  }
  public void OnCallback_LevelInfo_Play() {

    if (!PlayerManager.Instance._PlayerSaveData.systemNotification && _levelChapter.chapter == 0 && _levelChapter.level == 1) {
      Instance.ShowConfirmPrompt ("Notifications", "Would you like Selnorio to send you notifications throughout her adventure?", this.gameObject, "OnCallback_Notifications");
    } else {
      ScenePreloader.Instance.BeginLoadScene ("Levels");
    }
  }
  public void OnCallback_Notifications_Confirm() {
    PlayerManager.Instance._PlayerSaveData.systemNotification = true;
    PlayerManager.Instance.SavePlayerData ();

    Common.Instance.Notifications_Initiate ();
    ScenePreloader.Instance.BeginLoadScene ("Levels");
  }
  public void OnCallback_Notifications_Cancelled() {
    PlayerManager.Instance._PlayerSaveData.systemNotification = true;
    PlayerManager.Instance._PlayerSaveData.systemNotificationDeclined = true;
    PlayerManager.Instance.SavePlayerData ();

    ScenePreloader.Instance.BeginLoadScene ("Levels");
  }

#endregion

#region Utility

  IEnumerator ShrinkAndClose(GameObject _window) {
    iTween.ScaleTo (_window, iTween.Hash ("scale", Vector3.zero, "time", 0.2f, "islocal", true));
    yield return new WaitForSeconds (0.2f);
    _window.SetActive (false);
  }

#endregion

#region Powerups
  public void ShowPowerupPrompt() {
    StartCoroutine (FadeBackdrop(true, _powerupContainer));
    _powerupContainer.SetActive (true);

    _consumersBar.SetActive (true);

    _powerup_open = true;
    // This prompt, not a single power-up's, is the one a shop opened from here returns to.
    _powerupSingularConsumables = null;

    _powerupCosts [0].text = GlobalController.costPowerupA.ToString ();
    _powerupCosts [1].text = GlobalController.costPowerupB.ToString ();
    _powerupCosts [2].text = GlobalController.costPowerupC.ToString ();
    _powerupCosts [3].text = GlobalController.costPowerupD.ToString ();

    _powerupQuants [0].text = "+" + GlobalController.quanPowerupA.ToString ();
    _powerupQuants [1].text = "+" + GlobalController.quanPowerupB.ToString ();
    _powerupQuants [2].text = "+" + GlobalController.quanPowerupC.ToString ();
    _powerupQuants [3].text = "+" + GlobalController.quanPowerupD.ToString ();
  }
  IEnumerator ShowPowerupPrompt_Delay ( ) {
    yield return new WaitForSeconds (0.25f);
    StartCoroutine (FadeBackdrop(true, _powerupContainer));
    _powerupContainer.SetActive (true);
  }
  public void OnCallback_Powerup_Close() {
    StartCoroutine (FadeBackdrop(false, null));
    _powerupContainer.SetActive (false);
    _consumersBar.SetActive (false);
    _powerup_open = false;
  }

  public void OnCallback_Powerup_A() {
    MonoBehaviour.print ("[CommonUI] Purchase A");
    _powerupConsumables = GlobalController.GetConsumerInfo (GlobalController.Consumables.PowerupA);

    int _userQuan = PlayerManager.Instance.Gummies;
    if (_powerupConsumables.cost > _userQuan) {
      ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies, would you like to get more?", this.gameObject, "OnCallback_Powerup_MoreGummies");
    } else {
      ShowConfirmPrompt ("Swap?", "Buy one " + _powerupConsumables.name + " for " + _powerupConsumables.cost + " gummies?", this.gameObject, "OnCallback_Powerup_Purchase");
    }
  }

  public void OnCallback_Powerup_B() {
    MonoBehaviour.print ("[CommonUI] Purchase B");
    _powerupConsumables = GlobalController.GetConsumerInfo (GlobalController.Consumables.PowerupB);

    int _userQuan = PlayerManager.Instance.Gummies;
    if (_powerupConsumables.cost > _userQuan) {
      ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies, would you like to get more?", this.gameObject, "OnCallback_Powerup_MoreGummies");
    } else {
      ShowConfirmPrompt ("Swap?", "Buy one " + _powerupConsumables.name + " for " + _powerupConsumables.cost + " gummies?", this.gameObject, "OnCallback_Powerup_Purchase");
    }
  }

  public void OnCallback_Powerup_C() {
    MonoBehaviour.print ("[CommonUI] Purchase C");
    _powerupConsumables = GlobalController.GetConsumerInfo (GlobalController.Consumables.PowerupC);

    int _userQuan = PlayerManager.Instance.Gummies;
    if (_powerupConsumables.cost > _userQuan) {
      ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies, would you like to get more?", this.gameObject, "OnCallback_Powerup_MoreGummies");
    } else {
      ShowConfirmPrompt ("Swap?", "Buy one " + _powerupConsumables.name + " for " + _powerupConsumables.cost + " gummies?", this.gameObject, "OnCallback_Powerup_Purchase");
    }
  }

  public void OnCallback_Powerup_D() {
    MonoBehaviour.print ("[CommonUI] Purchase D");
    _powerupConsumables = GlobalController.GetConsumerInfo (GlobalController.Consumables.PowerupD);

    int _userQuan = PlayerManager.Instance.Gummies;
    if (_powerupConsumables.cost > _userQuan) {
      ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies, would you like to get more?", this.gameObject, "OnCallback_Powerup_MoreGummies");
    } else {
      ShowConfirmPrompt ("Swap?", "Buy " + GlobalController.NumberToAlpha(_powerupConsumables.quantity) + " " + _powerupConsumables.name + " for " + _powerupConsumables.cost + " gummies?", this.gameObject, "OnCallback_Powerup_Purchase");
    }
  }


  public void OnCallback_Powerup_Purchase_Confirm() {
    int _cost = 0;
    if (_powerupConsumables.consumable == GlobalController.Consumables.PowerupA) {
      _cost = GlobalController.costPowerupA;
    }
    if (_powerupConsumables.consumable == GlobalController.Consumables.PowerupB) {
      _cost = GlobalController.costPowerupB;
    }
    if (_powerupConsumables.consumable == GlobalController.Consumables.PowerupC) {
      _cost = GlobalController.costPowerupC;
    }
    if (_powerupConsumables.consumable == GlobalController.Consumables.PowerupD) {
      _cost = GlobalController.costPowerupD;
    }

    PlayerManager.Instance.DecreaseUserConsumables (GlobalController.Consumables.Gummies, _cost);
    PlayerManager.Instance.IncreaseUserConsumables (_powerupConsumables.consumable, _powerupConsumables.quantity);
    PlayerManager.Instance.SavePlayerData ();

    _consumersBar.SetActive (false);

    _powerupConsumables = null;
    _powerupContainer.SetActive (false);
    _powerup_open = false;

    StartCoroutine (FadeBackdrop(false, null));
  }
  public void OnCallback_Powerup_Purchase_Cancelled() {}

  public void OnCallback_Powerup_MoreGummies_Confirm() {
    OnCallback_Powerup_Close ();
    _powerup_open = true;

    ShowShopPrompt ();
  }
  public void OnCallback_Powerup_MoreGummies_Cancelled() { }

  public void ShowPowerupSingularPrompt(GlobalController.ConsumableInfo _product) {
    StartCoroutine (FadeBackdrop(true, _powerupContainer));

    _powerupSingularTitle.text = _product.name.ToString ();
    _powerupSingularCost.text = _product.cost.ToString();
    _powerupSingularBody.text = _product.desc.ToString();
    _powerupSingularQuan.text = "+" + _product.quantity.ToString ();

    _powerupSingularIcon.sprite = _product.icon;

    _powerupSingularContainer.SetActive (true);

    _consumersBar.SetActive (true);

    _powerup_open = true;

    _powerupSingularConsumables = _product;
  }
  public void OnCallback_PowerupSingular_Close() {
    StartCoroutine (FadeBackdrop(false, null));
    _powerupSingularContainer.SetActive (false);

    _consumersBar.SetActive (false);

    _powerup_open = false;
  }

  public void OnCallback_PowerupSingular_Purchase() {

    MonoBehaviour.print ("[CommonUI] PowerUp " + _powerupSingularConsumables.name);


    int _userQuan = PlayerManager.Instance.Gummies;
    if (_powerupSingularConsumables.cost > _userQuan) {
      ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies, would you like to get more?", this.gameObject, "OnCallback_PowerupSingular_MoreGummies");
    } else {
      OnCallback_PowerupSingular_Purchase_Confirm ();
    }
  }

  void OnCallback_PowerupSingular_Purchase_Confirm() {
    PlayerManager.Instance.DecreaseUserConsumables (GlobalController.Consumables.Gummies, _powerupSingularConsumables.cost);
    PlayerManager.Instance.IncreaseUserConsumables (_powerupSingularConsumables.consumable, _powerupSingularConsumables.quantity);
    PlayerManager.Instance.SavePlayerData ();

    if (_powerupSingularConsumables.consumable == GlobalController.Consumables.PowerupA) {
      EffectsUI.Instance.CollectPowerup (_powerupSingularIcon.gameObject, PowerupUI.Instance._btnPowerupA.transform);
    }
    if (_powerupSingularConsumables.consumable == GlobalController.Consumables.PowerupB) {
      EffectsUI.Instance.CollectPowerup (_powerupSingularIcon.gameObject, PowerupUI.Instance._btnPowerupB.transform);
    }
    if (_powerupSingularConsumables.consumable == GlobalController.Consumables.PowerupC) {
      EffectsUI.Instance.CollectPowerup (_powerupSingularIcon.gameObject, PowerupUI.Instance._btnPowerupC.transform);
    }
    if (_powerupSingularConsumables.consumable == GlobalController.Consumables.PowerupD) {
      EffectsUI.Instance.CollectPowerup (_powerupSingularIcon.gameObject, PowerupUI.Instance._btnPowerupD.transform);
    }

    AnalyticsManager.SendPurchaseData (_powerupSingularConsumables.consumable, _powerupSingularConsumables.quantity, _powerupSingularConsumables.cost, "PowerUps");

    _consumersBar.SetActive (false);
    _powerupSingularConsumables = null;
    _powerupSingularContainer.SetActive (false);
    _powerup_open = false;
    StartCoroutine (FadeBackdrop(false, null));
  }
  public void OnCallback_PowerupSingular_Purchase_Cancelled() { }

  public void OnCallback_PowerupSingular_MoreGummies_Confirm() {
    OnCallback_PowerupSingular_Close ();
    _powerup_open = true;

    ShowShopPrompt ();
  }

  public void OnCallback_PowerupSingular_MoreGummies_Cancelled() { }
#endregion

#region Lives
  public void ShowLivesPrompt() {
    _livesCost.text = GlobalController.livesCost.ToString ();

    if (_shopContainer.activeSelf) {
      OnCallback_Shop_Close ();
      StartCoroutine (ShowLivesPrompt_Delay ());
    } else {
      StartCoroutine (FadeBackdropShop (true, _livesContainer));
      _livesContainer.SetActive (true);

      _consumersBar.SetActive (true);
    } 
  }
  IEnumerator ShowLivesPrompt_Delay ( ) {
    yield return new WaitForSeconds (0.25f);
    StartCoroutine (FadeBackdropShop (true, _livesContainer));
    _livesContainer.SetActive (true);
  }
  public void OnCallback_Lives_Purchase() {
    MonoBehaviour.print ("[CommonUI] Lives purchase");
    int _userQuan = PlayerManager.Instance.Gummies;
    int _userLives = PlayerManager.Instance.Lives;
    if (_userLives >= GlobalController.livesMaximum) {
      ShowBasicPrompt ("Maxed", "You already have the maximum amount of lives.");
      return;
    }

    if (GlobalController.livesCost > _userQuan) {
      ShowConfirmPrompt ("No Gummies", "You don't have enough Gummies, would you like to get more?", this.gameObject, "OnCallback_Lives_MoreGummies");
    } else {
      _lives_difference = GlobalController.livesMaximum - _userLives;

      OnCallback_Lives_Purchase_Confirm ();
    }
  }
  public void OnCallback_Lives_Close() {
    _livesContainer.SetActive (false);
    StartCoroutine (FadeBackdropShop (false, null));

    if (_powerup_open) {
      // Back to the power-up prompt the shop was opened from: the single one, or the one of all four.
      if (_powerupSingularConsumables != null) {
        ShowPowerupSingularPrompt (_powerupSingularConsumables);
      } else {
        ShowPowerupPrompt ();
      }
    } else {
      if (!_pausePrompt.activeSelf) {
        if (!_respawn_open) {
          if (!_retry_open) {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "Levels") {
              _consumersBar.SetActive (false);
            }
          }
        }
      }
    }
  }
  void OnCallback_Lives_Purchase_Confirm() {
    PlayerManager.Instance.DecreaseUserConsumables (GlobalController.Consumables.Gummies, GlobalController.livesCost);
    LivesManager.Instance.RefillLives ();
    PlayerManager.Instance.SavePlayerData ();

    PurchaseFX.Instance.AddLives (_lives_difference);
    _lives_difference = 0;

    OnCallback_Lives_Close ();

    AnalyticsManager.SendPurchaseData (GlobalController.Consumables.Lives, GlobalController.livesMaximum, GlobalController.livesCost, "LivesRefil");
  }

  public void OnCallback_Lives_MoreGummies_Confirm() {
    ShowShopPrompt ();
  }
  public void OnCallback_Lives_MoreGummies_Cancelled() { }
#endregion

  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
    bool validPurchase = true;

#if (UNITY_IOS || UNITY_ANDROID) && !UNITY_EDITOR

    CrossPlatformValidator validator;
    validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
    try {
      // On Google Play, result has a single product ID.
      var result = validator.Validate(e.purchasedProduct.receipt);
      Debug.Log("Receipt is valid. Contents:");
      foreach (IPurchaseReceipt productReceipt in result) {
        Debug.Log(productReceipt.productID);
        Debug.Log(productReceipt.purchaseDate);
        Debug.Log(productReceipt.transactionID);
        GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
        if (null != google) {
          Debug.Log(google.transactionID);
          Debug.Log(google.purchaseState);
        }


        AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
        if (null != apple) {
          Debug.Log(apple.originalTransactionIdentifier);
          Debug.Log(apple.subscriptionExpirationDate);
          Debug.Log(apple.cancellationDate);
          Debug.Log(apple.quantity);
        }
      }
    } catch (IAPSecurityException) {
      Debug.Log("Invalid receipt, not unlocking content");
      validPurchase = false;
    }
#endif

    if (validPurchase) {
      // Unlock the appropriate content here.
    }

    return PurchaseProcessingResult.Complete;
  }

#region IAP
  public void ShowShopPrompt() {
    _shopQuantities [0].text = "+" + GlobalController.quanGummiesA.ToString ();
    _shopQuantities [1].text = "+" + GlobalController.quanGummiesB.ToString ();
    _shopQuantities [2].text = "+" + GlobalController.quanGummiesC.ToString ();
    _shopQuantities [3].text = "+" + GlobalController.quanGummiesD.ToString ();
    _shopQuantities [4].text = "+" + GlobalController.quanGummiesE.ToString ();
    _shopQuantities [5].text = "+" + GlobalController.quanGummiesF.ToString ();

    if (_livesContainer.activeSelf) {
      OnCallback_Lives_Close ();
      StartCoroutine (ShowShopPrompt_Delay ());
    } else {
      StartCoroutine (FadeBackdropShop (true, _shopContainer));
      _shopContainer.SetActive (true);
      _consumersBar.SetActive (true);
    }
  }
  IEnumerator ShowShopPrompt_Delay ( ) {
    yield return new WaitForSeconds (0.25f);
    StartCoroutine (FadeBackdropShop (true, _shopContainer));
    _shopContainer.SetActive (true);
  }

  public void OnCallback_Shop_OnPurchase() {
    _loader.SetActive (true);
  }
  public void OnCallback_Shop_OnPurchaseComplete(Product _product) {
    MonoBehaviour.print ("[CommonUI] Purchase made; " + _product.definition.id);

    if (!IsReceiptValid (_product)) {
      MonoBehaviour.print ("[CommonUI] Invalid receipt, not unlocking content; " + _product.definition.id);
      _loader.SetActive (false);
      return;
    }

    int _quan = 0;

    if (_product.definition.id == "gummies_a") {
      _quan = GlobalController.quanGummiesA;
    } else if (_product.definition.id == "gummies_b") {
      _quan = GlobalController.quanGummiesB;
    } else if (_product.definition.id == "gummies_c") {
      _quan = GlobalController.quanGummiesC;
    } else if (_product.definition.id == "gummies_d") {
      _quan = GlobalController.quanGummiesD;
    } else if (_product.definition.id == "gummies_e") {
      _quan = GlobalController.quanGummiesE;
    } else if (_product.definition.id == "gummies_f") {
      _quan = GlobalController.quanGummiesF;
    }
    PlayerManager.Instance.IncreaseUserConsumables (GlobalController.Consumables.Gummies, _quan);
    PlayerManager.Instance.SavePlayerData ();

    PurchaseFX.Instance.AddGummies (_quan);

    float _price = (float)_product.metadata.localizedPrice;
    AnalyticsManager.SendPurchaseData (GlobalController.Consumables.Gummies, _quan, _price, _product.metadata.isoCurrencyCode);

    OnCallback_Shop_Close ();
  }
  bool IsReceiptValid(Product _product) {
#if (UNITY_IOS || UNITY_ANDROID) && !UNITY_EDITOR
    CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
    try {
      validator.Validate(_product.receipt);
    } catch (IAPSecurityException) {
      return false;
    }
#endif
    return true;
  }
  public void OnCallback_Shop_OnPurcahseFailed(Product _product, PurchaseFailureReason _reason) {
    // Purchase failed...
    MonoBehaviour.print ("[CommonUI] Purchase failed; " + _product);
    MonoBehaviour.print ("[CommonUI] Purchase reason; " + _reason);
    _loader.SetActive (false);
  }

  public void OnCallback_Shop_Close() {
    _shopContainer.SetActive (false);
    _loader.SetActive (false);
    StartCoroutine (FadeBackdropShop (false, null));

    if (_powerup_open) {
      // Back to the power-up prompt the shop was opened from: the single one, or the one of all four.
      if (_powerupSingularConsumables != null) {
        ShowPowerupSingularPrompt (_powerupSingularConsumables);
      } else {
        ShowPowerupPrompt ();
      }
    } else {
      if (!_pausePrompt.activeSelf) {
        if (!_respawn_open) {
          if (!_retry_open) {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "Levels") {
              _consumersBar.SetActive (false);
            }
          }
        }
      }
    }
  }
#endregion

#region Dialog
  public void ShowConversation(DialogueManager.Conversation _conversation, GameObject _callback) {
    _ConversationContainer.SetActive (true);
    _currentConversation = _conversation;
    _dialogueCallback = _callback;

    StartCoroutine (ConversationContinuation ());
  }
  public void ProceedConversation() {
    _proceedConv = true;
  }
  IEnumerator ConversationContinuation() {

    Vector3 leftPrePos = iconLeft.transform.position;
    Vector3 rightPrePos = iconRight.transform.position;

    iconLeft.transform.position = new Vector3 (-6, iconLeft.transform.position.y, -5);
    iconRight.transform.position = new Vector3 (6, iconRight.transform.position.y, -5);

    iconRight.gameObject.SetActive (true);

    dialogueBox.transform.localScale = Vector3.zero;
    iTween.MoveTo (iconLeft.gameObject, iTween.Hash (
      "position", leftPrePos,
      "time", 0.9f,
      "easetype", iTween.EaseType.easeInOutQuint));

    iTween.ScaleTo (dialogueBox, iTween.Hash (
      "scale", Vector3.one,
      "time", 0.6f,
      "easetype", iTween.EaseType.easeInOutQuint,
      "delay", 0.5f));

    for (int i = 0; i < _currentConversation.Interactions.Count; i++) {
      var current = DialogueManager.Instance.GetCharacterInfo (_currentConversation.Interactions [i].Character);
      _dialogueText.font = current.font;
      _dialogueText.text = _currentConversation.Interactions [i].text;

      var _name = _currentConversation.Interactions [i].Character.ToString ();
      _name = _name.Replace ("_", " ");
      _dialogueName.text = _name;
      if (i % 2 == 0) {
        iconLeft.gameObject.SetActive (true);
        iconRight.gameObject.SetActive (false);
        iconLeft.sprite = DialogueManager.Instance.GetCharacterSprite (current, _currentConversation.Interactions [i].emotion);
      } else {
        iconRight.gameObject.SetActive (true);
        iconLeft.gameObject.SetActive (false);
        iconRight.sprite = DialogueManager.Instance.GetCharacterSprite (current, _currentConversation.Interactions [i].emotion);
      }

      if (i == 1) {
        iTween.MoveTo (iconRight.gameObject, iTween.Hash (
          "position", rightPrePos,
          "time", 0.9f,
          "easetype", iTween.EaseType.easeInOutQuint));
      }

      while (!_proceedConv) {
        yield return null;
      }
      _proceedConv = false;
    }

    if (_dialogueCallback) {
      _dialogueCallback.SendMessage ("OnCallback_Dialogue_Complete");
    }
    _dialogueCallback = null;

    _ConversationContainer.SetActive (false);
  }
#endregion
#endregion
}
