using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using EasyWebCam;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;






#if UNITY_IOS||UNITY_TVOS
using UnityEngine.iOS;
using UnityEngine.SocialPlatforms.GameCenter;
#endif


using Assets.SimpleAndroidNotifications;


public class Common : MonoBehaviour
{
    #region Standard

    //Singleton reference
    public static Common Instance = null;

    public static bool _HasContentToDisplay;
    GlobalController.Consumables _reward;
    int _quantity;

    public static int _TargetFPS;

    #endregion
    #region Common Library

    [System.Serializable]
    public class SpriteLibrary
    {
        [System.Serializable]
        public class Assets
        {
            public Sprite _bubble;
            public Sprite _relocate;
            public Color _colour;
            public ParticleSystem _smallExplosion;
            public GameObject _novaExplosion;
        }

        public Assets _blue = new Assets();
        public Assets _green = new Assets();
        public Assets _orange = new Assets();
        public Assets _pink = new Assets();
        public Assets _purple = new Assets();
        public Assets _red = new Assets();
        public Assets _yellow = new Assets();
    }
    public SpriteLibrary spriteLibrary;

    public enum LibraryColours
    {
        NONE, Blue, Green, Orange, Pink, Purple, Red, Yellow, Random
    }

    #endregion
    #region Items

    public Sprite _spriteGummies;
    public Sprite _spriteLives;
    public Sprite _spritePowerupA;
    public Sprite _spritePowerupB;
    public Sprite _spritePowerupC;
    public Sprite _spritePowerupD;
    public Sprite _spriteToken;

    public GameObject chainLink;
    public GameObject padlock;

    public Color BubbleScoreColour;

    #endregion
    #region Common Library

    // Define how the shop item will look like.
    [System.Serializable]
    public class GummyItem
    {
        public string name;
        public int amount;
        public float price;
        float discount;
        public Image icon;

        public string storeID;

        public float DiscountPrice { get { return Mathf.Round((price - (discount * price)) * 100f) / 100f; } }
    }

    // Item list.
    public List<GummyItem> gummyItemList = new List<GummyItem>();

    #endregion
    #region Awake/Start/Update

    void Awake()
    {
        // SINGLETON
        if (Common.Instance == null)
        {
            Common.Instance = this;
        }

        // INITALIZE LIBRARIES;

        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(delegate ()
            {
                FB.ActivateApp();
            });
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(delegate ()
                {
                    FB.ActivateApp();
                });
            }
        }
    }

    private void OnEnable()
    {
        RemoteSettings.Updated += HandleRemoteUpdate;
        PlayerManager.dataLoadedDelegate += Notifications_Initiate;
        ScenePreloader.onSceneReady += SystemChangedScene;
    }
    private void OnDisable()
    {
        RemoteSettings.Updated -= HandleRemoteUpdate;
        PlayerManager.dataLoadedDelegate -= Notifications_Initiate;
        ScenePreloader.onSceneReady -= SystemChangedScene;
    }
    private void ActiveSceneChanged(Scene previousScene, Scene newScene)
    {

    }

    #endregion
    #region Get Methods

    public static string GetUserId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetApplicationVersion()
    {
        return Application.version;
    }

    public static string GetScene()
    {
        return SceneManager.GetActiveScene().name;
    }

    #endregion
    #region Firebase/Analytics

    void HandleRemoteUpdate()
    {
        Debug.Log("[Common] Getting remote settings from Server");

        GlobalController.quanPowerupA = RemoteSettings.GetInt("PowerupA_Quantity", GlobalController.quanPowerupA);
        GlobalController.quanPowerupB = RemoteSettings.GetInt("PowerupB_Quantity", GlobalController.quanPowerupB);
        GlobalController.quanPowerupC = RemoteSettings.GetInt("PowerupC_Quantity", GlobalController.quanPowerupC);
        GlobalController.quanPowerupD = RemoteSettings.GetInt("PowerupD_Quantity", GlobalController.quanPowerupD);

        GlobalController.costPowerupA = RemoteSettings.GetInt("PowerupA_Cost", GlobalController.costPowerupA);
        GlobalController.costPowerupB = RemoteSettings.GetInt("PowerupB_Cost", GlobalController.costPowerupB);
        GlobalController.costPowerupC = RemoteSettings.GetInt("PowerupC_Cost", GlobalController.costPowerupC);
        GlobalController.costPowerupD = RemoteSettings.GetInt("PowerupD_Cost", GlobalController.costPowerupD);

        GlobalController.quanGummiesA = RemoteSettings.GetInt("GummiesA_Quantity", GlobalController.quanGummiesA);
        GlobalController.quanGummiesB = RemoteSettings.GetInt("GummiesB_Quantity", GlobalController.quanGummiesB);
        GlobalController.quanGummiesC = RemoteSettings.GetInt("GummiesC_Quantity", GlobalController.quanGummiesC);
        GlobalController.quanGummiesD = RemoteSettings.GetInt("GummiesD_Quantity", GlobalController.quanGummiesD);
        
        GlobalController.livesMaximum = RemoteSettings.GetInt("Lives_Max", GlobalController.livesMaximum);
        GlobalController.livesRegentime = RemoteSettings.GetInt("Lives_RegenTime", GlobalController.livesRegentime);
    }
    
    #endregion
    #region QR Scan
    /// <summary>
    /// Handles the decoded QR code and stores its reward
    /// </summary>
    public void Callback_QRScan_DecodeRead(string _qr)
    {
        char delimeter = '_';
        string[] qrData = _qr.Split(delimeter);

        string userId = qrData[0];

        bool userHasCode = PlayerManager.Instance.DoesUserHaveQrCode(userId);

        if (userHasCode) //If user has already scanned this code
        {
            Debug.LogWarning("[Common] QR; user has already scanned this code");

            _HasContentToDisplay = false;

                SceneManager.LoadScene("Bedroom", LoadSceneMode.Single);

        }
        else
        {
            long temp = long.Parse(qrData[1]);
            DateTime exp_date = DateTime.FromFileTimeUtc(temp);

            _reward = (GlobalController.Consumables)System.Enum.Parse(typeof(GlobalController.Consumables), qrData[2]);
            _quantity = int.Parse(qrData[3]);

            _HasContentToDisplay = true;
            
                SceneManager.LoadScene("Bedroom", LoadSceneMode.Single);
            

            PlayerManager.Instance.LogQrCode(userId);
        }
    }
    #endregion
    #region Facebook
    public void Facebook_InviteApp()
    {
        Debug.Log("[Facebook] App invite");
        Uri _appLinkURI = new Uri("https://fb.me/YOUR_APP_LINK_ID");

        FB.Mobile.AppInvite(_appLinkURI, null, Callback_Facebook_InviteApp);
    }

    public void Callback_Facebook_InviteApp(IResult result)
    {
        Debug.Log("[Facebook] Result Raw: " + result.RawResult);

        if (result.Cancelled)
        {
            print("cancelled");
        }
        else if (result.Error != null && result.Error != string.Empty)
        {
            print("error; " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            print("error; " + result.Error);
        }
        else
        {
            print("success");
        }
    }

    public void Facebook_Like()
    {
        Debug.Log("[Facebook] App like");

        Application.OpenURL("https://fb.me/YOUR_APP_LINK_ID");

        //COMING FROM GAME
        Application.OpenURL("fb://page/YOUR_PAGE_ID");
    }
    public void Callback_Facebook_Like(IResult result)
    {
    }
    #endregion
    #region Notifications

    public void Notifications_Initiate()
    {
        //If not allowed, or declined, don't even start notifiations
        if (!PlayerManager.Instance._PlayerSaveData.systemNotification || PlayerManager.Instance._PlayerSaveData.systemNotificationDeclined)
        {
            return;
        }

        // Enable line below to enable logging if you are having issues setting up OneSignal. (remove before building)
        OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .HandleNotificationReceived(HandleNotificationReceived)
            .HandleNotificationOpened(HandleNotificationOpened)
            .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.InAppAlert)
            .Settings(new Dictionary<string, bool>() {
                { "kOSSettingsAutoPrompt", true },
                { "kOSSettingsInAppLaunchURL", false } })
            .EndInit();

        OneSignal.IdsAvailable(IdsAvailable);

       
    }
   
    public void Notifications_SchedualLocal(string _title, string _message, TimeSpan _delay)
    {
        DateTime dt = System.DateTime.Now + _delay;

        Debug.Log("[Notification] Title: " + _title + " Time: " + dt);

        NotificationManager.Send(_delay, _title, _message, Color.cyan, NotificationIcon.Heart);
    }

    public void Notifications_ClearLocal()
    {
        NotificationManager.CancelAll();
    }

    void IdsAvailable(string userID, string pushToken)
    {
        print("[Notification] UserID:" + userID);
        print("[Notification] PushToken:" + pushToken);
    }

    static void HandleNotificationReceived(OSNotification notification)
    {
        Debug.Log("[Notification] Received");
    }

    public static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        Debug.Log("[Notification] Opened");
    }

    #endregion

    #region Scene Controll

    public void SystemChangedScene()
    {
    }

    #endregion
    #region LateUpdate

    public void LateUpdate()
    {

        if (SceneManager.GetActiveScene().name == "StartScreen")
        {
            _TargetFPS = LowFPS();
        }
        else if (SceneManager.GetActiveScene().name == "Bedroom")
        {
            _TargetFPS = LowFPS();
        }
        else if (SceneManager.GetActiveScene().name == "QRScan")
        {
            _TargetFPS = LowFPS();
        }
        //If UI is actuive, take it easy on the FPS
        else if (CommonUI.OnUI)
        {
            _TargetFPS = LowFPS();
        }
        //If we are at the start of the game, take it easy
        else if (GameplayManager.Instance.GamePhase == GameplayManager._GamePhases.GunIdle && !Input.GetButton("Fire1"))
        {
            _TargetFPS = LowFPS();
        }
        else
        {
            _TargetFPS = HighFPS();
        }

        Application.targetFrameRate = _TargetFPS;
    }

    int LowFPS()
    {
        return 30;
    }

    int HighFPS()
    {
        return 60;
    }

    #endregion
    #region Custom FX

    public static bool DeviceHasScreenBar()
    {
        return false;
    }

    #endregion
    #region

    public LibraryColours GetActualColourFromGroup(GeneralScript.Groups _group)
    {
        LibraryColours col_A = LevelManager.Instance.GroupColours.groupAColour;
        LibraryColours col_B = LevelManager.Instance.GroupColours.groupBColour;
        LibraryColours col_C = LevelManager.Instance.GroupColours.groupCColour;
        LibraryColours col_D = LevelManager.Instance.GroupColours.groupDColour;
        LibraryColours col_E = LevelManager.Instance.GroupColours.groupEColour;
        LibraryColours col_F = LevelManager.Instance.GroupColours.groupFColour;
        LibraryColours col_G = LevelManager.Instance.GroupColours.groupGColour;

        if (_group == GeneralScript.Groups.A)
        {
            return col_A;
        }
        else if (_group == GeneralScript.Groups.B)
        {
            return col_B;
        }
        else if (_group == GeneralScript.Groups.C)
        {
            return col_C;
        }
        else if (_group == GeneralScript.Groups.D)
        {
            return col_D;
        }
        else if (_group == GeneralScript.Groups.E)
        {
            return col_E;
        }
        else if (_group == GeneralScript.Groups.F)
        {
            return col_F;
        }
        else if (_group == GeneralScript.Groups.G)
        {
            return col_G;
        }

        return col_A;
    }

    public SpriteLibrary.Assets GetAssetsFromColour(LibraryColours _colour)
    {
        if (_colour == LibraryColours.Blue)
        {
            return spriteLibrary._blue;
        }
        else if (_colour == LibraryColours.Green)
        {
            return spriteLibrary._green;
        }
        else if (_colour == LibraryColours.Orange)
        {
            return spriteLibrary._orange;
        }
        else if (_colour == LibraryColours.Pink)
        {
            return spriteLibrary._pink;
        }
        else if (_colour == LibraryColours.Purple)
        {
            return spriteLibrary._purple;
        }
        else if (_colour == LibraryColours.Red)
        {
            return spriteLibrary._red;
        }
        else if (_colour == LibraryColours.Yellow)
        {
            return spriteLibrary._yellow;
        }

        return spriteLibrary._blue;
    }

    public Sprite SpriteGetBubble(GeneralScript.Groups _group)
    {
        LibraryColours col_A = LevelManager.Instance.GroupColours.groupAColour;
        LibraryColours col_B = LevelManager.Instance.GroupColours.groupBColour;
        LibraryColours col_C = LevelManager.Instance.GroupColours.groupCColour;
        LibraryColours col_D = LevelManager.Instance.GroupColours.groupDColour;
        LibraryColours col_E = LevelManager.Instance.GroupColours.groupEColour;
        LibraryColours col_F = LevelManager.Instance.GroupColours.groupFColour;
        LibraryColours col_G = LevelManager.Instance.GroupColours.groupGColour;

        if (_group == GeneralScript.Groups.A)
        {
            if (col_A == LibraryColours.Blue)
            {
                return spriteLibrary._blue._bubble;
            }
            else if (col_A == LibraryColours.Green)
            {
                return spriteLibrary._green._bubble;
            }
            else if (col_A == LibraryColours.Orange)
            {
                return spriteLibrary._orange._bubble;
            }
            else if (col_A == LibraryColours.Pink)
            {
                return spriteLibrary._pink._bubble;
            }
            else if (col_A == LibraryColours.Purple)
            {
                return spriteLibrary._purple._bubble;
            }
            else if (col_A == LibraryColours.Red)
            {
                return spriteLibrary._red._bubble;
            }
            else if (col_A == LibraryColours.Yellow)
            {
                return spriteLibrary._yellow._bubble;
            }
        }
        if (_group == GeneralScript.Groups.B)
        {
            if (col_B == LibraryColours.Blue)
            {
                return spriteLibrary._blue._bubble;
            }
            else if (col_B == LibraryColours.Green)
            {
                return spriteLibrary._green._bubble;
            }
            else if (col_B == LibraryColours.Orange)
            {
                return spriteLibrary._orange._bubble;
            }
            else if (col_B == LibraryColours.Pink)
            {
                return spriteLibrary._pink._bubble;
            }
            else if (col_B == LibraryColours.Purple)
            {
                return spriteLibrary._purple._bubble;
            }
            else if (col_B == LibraryColours.Red)
            {
                return spriteLibrary._red._bubble;
            }
            else if (col_B == LibraryColours.Yellow)
            {
                return spriteLibrary._yellow._bubble;
            }
        }
        if (_group == GeneralScript.Groups.C)
        {
            if (col_C == LibraryColours.Blue)
            {
                return spriteLibrary._blue._bubble;
            }
            else if (col_C == LibraryColours.Green)
            {
                return spriteLibrary._green._bubble;
            }
            else if (col_C == LibraryColours.Orange)
            {
                return spriteLibrary._orange._bubble;
            }
            else if (col_C == LibraryColours.Pink)
            {
                return spriteLibrary._pink._bubble;
            }
            else if (col_C == LibraryColours.Purple)
            {
                return spriteLibrary._purple._bubble;
            }
            else if (col_C == LibraryColours.Red)
            {
                return spriteLibrary._red._bubble;
            }
            else if (col_C == LibraryColours.Yellow)
            {
                return spriteLibrary._yellow._bubble;
            }
        }
        if (_group == GeneralScript.Groups.D)
        {
            if (col_D == LibraryColours.Blue)
            {
                return spriteLibrary._blue._bubble;
            }
            else if (col_D == LibraryColours.Green)
            {
                return spriteLibrary._green._bubble;
            }
            else if (col_D == LibraryColours.Orange)
            {
                return spriteLibrary._orange._bubble;
            }
            else if (col_D == LibraryColours.Pink)
            {
                return spriteLibrary._pink._bubble;
            }
            else if (col_D == LibraryColours.Purple)
            {
                return spriteLibrary._purple._bubble;
            }
            else if (col_D == LibraryColours.Red)
            {
                return spriteLibrary._red._bubble;
            }
            else if (col_D == LibraryColours.Yellow)
            {
                return spriteLibrary._yellow._bubble;
            }
        }
        if (_group == GeneralScript.Groups.E)
        {
            if (col_E == LibraryColours.Blue)
            {
                return spriteLibrary._blue._bubble;
            }
            else if (col_E == LibraryColours.Green)
            {
                return spriteLibrary._green._bubble;
            }
            else if (col_E == LibraryColours.Orange)
            {
                return spriteLibrary._orange._bubble;
            }
            else if (col_E == LibraryColours.Pink)
            {
                return spriteLibrary._pink._bubble;
            }
            else if (col_E == LibraryColours.Purple)
            {
                return spriteLibrary._purple._bubble;
            }
            else if (col_E == LibraryColours.Red)
            {
                return spriteLibrary._red._bubble;
            }
            else if (col_E == LibraryColours.Yellow)
            {
                return spriteLibrary._yellow._bubble;
            }
        }
        if (_group == GeneralScript.Groups.F)
        {
            if (col_F == LibraryColours.Blue)
            {
                return spriteLibrary._blue._bubble;
            }
            else if (col_F == LibraryColours.Green)
            {
                return spriteLibrary._green._bubble;
            }
            else if (col_F == LibraryColours.Orange)
            {
                return spriteLibrary._orange._bubble;
            }
            else if (col_F == LibraryColours.Pink)
            {
                return spriteLibrary._pink._bubble;
            }
            else if (col_F == LibraryColours.Purple)
            {
                return spriteLibrary._purple._bubble;
            }
            else if (col_F == LibraryColours.Red)
            {
                return spriteLibrary._red._bubble;
            }
            else if (col_F == LibraryColours.Yellow)
            {
                return spriteLibrary._yellow._bubble;
            }
        }
        if (_group == GeneralScript.Groups.G)
        {
            if (col_G == LibraryColours.Blue)
            {
                return spriteLibrary._blue._bubble;
            }
            else if (col_G == LibraryColours.Green)
            {
                return spriteLibrary._green._bubble;
            }
            else if (col_G == LibraryColours.Orange)
            {
                return spriteLibrary._orange._bubble;
            }
            else if (col_G == LibraryColours.Pink)
            {
                return spriteLibrary._pink._bubble;
            }
            else if (col_G == LibraryColours.Purple)
            {
                return spriteLibrary._purple._bubble;
            }
            else if (col_G == LibraryColours.Red)
            {
                return spriteLibrary._red._bubble;
            }
            else if (col_G == LibraryColours.Yellow)
            {
                return spriteLibrary._yellow._bubble;
            }
        }

        return spriteLibrary._blue._bubble;
    }

    public LibraryColours GenerateRandomColour()
    {
        int random = UnityEngine.Random.Range(0, 7);

        switch (random)
        {
            case 0:
                return LibraryColours.Blue;
            case 1:
                return LibraryColours.Green;
            case 2:
                return LibraryColours.Orange;
            case 3:
                return LibraryColours.Pink;
            case 4:
                return LibraryColours.Purple;
            case 5:
                return LibraryColours.Red;
            case 6:
                return LibraryColours.Yellow;
            default:
                return LibraryColours.Blue;
        }
    }

    public GeneralScript.Groups GenerateRandomGroup()
    {
        int random = UnityEngine.Random.Range(0, 7);

        if (random == 0 && LevelManager.Instance.GroupColours.groupAColour != LibraryColours.NONE)
        {
            return GeneralScript.Groups.A;
        }
        else if (random == 1 && LevelManager.Instance.GroupColours.groupBColour != LibraryColours.NONE)
        {
            return GeneralScript.Groups.B;
        }
        else if (random == 2 && LevelManager.Instance.GroupColours.groupCColour != LibraryColours.NONE)
        {
            return GeneralScript.Groups.C;
        }
        else if (random == 3 && LevelManager.Instance.GroupColours.groupDColour != LibraryColours.NONE)
        {
            return GeneralScript.Groups.D;
        }
        else if (random == 4 && LevelManager.Instance.GroupColours.groupEColour != LibraryColours.NONE)
        {
            return GeneralScript.Groups.E;
        }
        else if (random == 5 && LevelManager.Instance.GroupColours.groupFColour != LibraryColours.NONE)
        {
            return GeneralScript.Groups.F;
        }
        else if (random == 6 && LevelManager.Instance.GroupColours.groupGColour != LibraryColours.NONE)
        {
            return GeneralScript.Groups.G;
        }
        else
        {
            int random2 = UnityEngine.Random.Range(0, 4);

            if (random2 == 0 && LevelManager.Instance.GroupColours.groupAColour != LibraryColours.NONE)
            {
                return GeneralScript.Groups.A;
            }
            else if (random2 == 1 && LevelManager.Instance.GroupColours.groupBColour != LibraryColours.NONE)
            {
                return GeneralScript.Groups.B;
            }
            else if (random2 == 2 && LevelManager.Instance.GroupColours.groupCColour != LibraryColours.NONE)
            {
                return GeneralScript.Groups.C;
            }
            else if (random2 == 3 && LevelManager.Instance.GroupColours.groupDColour != LibraryColours.NONE)
            {
                return GeneralScript.Groups.D;
            }
        }

        return GeneralScript.Groups.A;
    }
    #endregion

}
