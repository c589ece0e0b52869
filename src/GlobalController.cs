/*
 * Holds game-wide settings and cross-scene state as static members: shop names, costs and pack
 * sizes, lives and skip values, scoring constants, and the chapter and level to play. The scoring
 * constants are private and readable only through getter properties. SetChapterLevel stores the
 * choice that GeneralScript reads when a level starts, and LoadLevel opens the Levels scene.
 * GetConsumerInfo gathers one consumable's shop data into a ConsumableInfo, taking icons from
 * Common.Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GlobalController : MonoBehaviour
{
    #region Powerups
    /// <summary>
    /// GetConsumerInfo maps PowerupA to PowerupD onto these names and descriptions.
    /// </summary>
    public static string namePowerupA = "Strawberry Swirl";
    public static string descPowerupA = "The Strawberry Swirl will destroy a large cluster of bubbles!";

    public static string namePowerupB = "Mega Star Blast";
    public static string descPowerupB = "The Mega Star Blast will destroy a line of bubbles from each of its points!";

    public static string namePowerupC = "Cupcake Beam";
    public static string descPowerupC = "The Cupcake Beam will destory an entire row of bubbles!";

    public static string namePowerupD = "Unicon Dash";
    public static string descPowerupD = "The Unicorn Dash will destroy all bubbles in a upward line!";

    public static string nameGummies = "Gummy Bears";
    public static string descGummies = "Gummy Bears";

    /// <summary>
    /// Per-powerup costs and pack quantities, copied into ConsumableInfo by GetConsumerInfo.
    /// </summary>
    public static int costPowerupA = 39;
    public static int costPowerupB = 59;
    public static int costPowerupC = 69;
    public static int costPowerupD = 69;

    public static int quanPowerupA = 2;
    public static int quanPowerupB = 2;
    public static int quanPowerupC = 2;
    public static int quanPowerupD = 2;
    #endregion

    public static int quanGummiesA = 20;
	public static int quanGummiesB = 60;
	public static int quanGummiesC = 100;
	public static int quanGummiesD = 220;
	public static int quanGummiesE = 450;
	public static int quanGummiesF = 1160;
	public static int quanGummiesG = 2700;

	public static int gummiesLowWarning = 10;

	public static int livesMaximum = 5;
	public static int livesRegentime = 30;
	public static int livesCost = 11;

	public static int costRespawn = 9;
	public static int bubblesRespawn = 5;

	public static int countSkipFails = 3;
	public static int costSkip = 50;

	public static int startingQuanGummies;
	public static int startingQuanTokens;
	public static int startingQuanPowerupA;
	public static int startingQuanPowerupB;
	public static int startingQuanPowerupC;
	public static int startingQuanPowerupD;

	public static bool _MasterDebug;
	public static bool hasPlayedBefore;

	#region Score
	/// <summary>
	/// Private, so other classes can only read these values through the getter properties below.
	/// </summary>
	private static int scoreBubbleBase = 20;
	private static int scoreIncrementThreshold = 2;
	private static int scoreLengthModifier = 5;
	private static int scoreDropped = 50;
	private static float bounceMultiplier = 0.2f;
	private static int scoreRemainingBubble = 1000;
    #endregion

    public static int CheerDroppedOrPopped = 20;
    public static int CheerChain = 20;
    public static int CheerDrop = 20;

    public static int BaseScore {
		get { return scoreBubbleBase; }
	}

	public static int IncrementThreshold {
		get { return scoreIncrementThreshold; }
	}

	public static int ChainLengthModifier {
		get { return scoreLengthModifier; }
	}

	public static int DropScore {
		get { return scoreDropped; }
	}

	public static float BounceBonus {
		get { return bounceMultiplier; }
	}

	public static int RemainingBubbleScore {
		get {return scoreRemainingBubble; }
	}

	public enum Plenish {
		DailyReward,
		FacebookLike,
		FacebookShare,
		InGame,
		ShopIncome,
		ShopExpense,
		Other
	};

	/// <summary>
	/// None is 0, so a ConsumableInfo nobody filled in reports None.
	/// </summary>
	public enum Consumables {
		None,
		Gummies,
		Lives,
		PowerupA,
		PowerupB,
		PowerupC,
		PowerupD,
		Token
	};
	/// <summary>
	/// Serializable so Unity can store and show its fields.
	/// </summary>
	[System.Serializable]
	public class ConsumableInfo {
		public Consumables consumable;
		public int cost;
		public string name;
		public Sprite icon;
		public string desc;
		public int quantity;
	};

	/// <summary>
	/// Both at -1 means nothing chosen yet, and GeneralScript.LoadLevel then falls back to a fixed
	/// ChapterLevel; SetChapterLevel overwrites them.
	/// </summary>
	public static int activeLvl = -1;
    public static int activeChapter = -1;
    public static int numberOfLevels = 7;
    public static int levelsPerChapter = 4;

    public static bool straightToChapter;

    //Current speed of the bubbles
    public static float bubbleSpeed = 20;

	public class ShopItem {
		public bool currencyIsGummy;
		public string itemID;
		public string description;
		public Sprite icon;
		public float price;
	}

	/// <summary>
	/// Always returns a new ConsumableInfo, filled for PowerupA to PowerupD or Gummies. For None,
	/// Lives or Token it keeps its defaults: consumable None, cost and quantity 0, and name, icon
	/// and desc null. Each filled case needs Common.Instance for its icon.
	/// </summary>
	public static ConsumableInfo GetConsumerInfo(Consumables _consumable) {
		ConsumableInfo _ci = new ConsumableInfo();

		if (_consumable == Consumables.PowerupA) {
			_ci.consumable = _consumable;
			_ci.name = namePowerupA;
			_ci.cost = costPowerupA;
			_ci.icon = Common.Instance._spritePowerupA;
			_ci.desc = descPowerupA;
			_ci.quantity = quanPowerupA;
		}
		if (_consumable == Consumables.PowerupB) {
			_ci.consumable = _consumable;
			_ci.name = namePowerupB;
			_ci.cost = costPowerupB;
			_ci.icon = Common.Instance._spritePowerupB;
			_ci.desc = descPowerupB;
			_ci.quantity = quanPowerupB;
        }
		if (_consumable == Consumables.PowerupC) {
			_ci.consumable = _consumable;
			_ci.name = namePowerupC;
			_ci.cost = costPowerupC;
			_ci.icon = Common.Instance._spritePowerupC;
			_ci.desc = descPowerupC;
			_ci.quantity = quanPowerupC;
        }
		if (_consumable == Consumables.PowerupD) {
			_ci.consumable = _consumable;
			_ci.name = namePowerupD;
			_ci.cost = costPowerupD;
			_ci.icon = Common.Instance._spritePowerupD;
			_ci.desc = descPowerupD;
			_ci.quantity = quanPowerupD;
        }
		// Gummies get cost 0 and keep quantity 0, since no pack size is chosen here.
		if (_consumable == Consumables.Gummies) {
			_ci.consumable = _consumable;
			_ci.name = nameGummies;
			_ci.cost = 0;
			_ci.icon = Common.Instance._spriteGummies;
			_ci.desc = descGummies;
		}

		return _ci;
	}

	/// <summary>
	/// Spells out 0 to 10; any other value, such as 11 or -1, comes back as its digits.
	/// </summary>
	public static string NumberToAlpha(int _number) {
		if (_number == 0)
			return "Zero";
        if (_number == 1)
			return "One";
        if (_number == 2)
			return "Two";
        if (_number == 3)
			return "Three";
        if (_number == 4)
			return "Four";
        if (_number == 5)
			return "Five";
        if (_number == 6)
			return "Six";
        if (_number == 7)
			return "Seven";
        if (_number == 8)
			return "Eight";
        if (_number == 9)
			return "Nine";
        if (_number == 10)
			return "Ten";

		return _number.ToString();
	}

	/// <summary>
	/// Stores the chosen chapter and level in the statics that GeneralScript reads when a level
	/// sets up.
	/// </summary>
	public static void SetChapterLevel(ChapterLevel _cl) {
        activeChapter = _cl.chapter;
        activeLvl = _cl.level;
    }

    public static void LoadLevel() {
        // Single mode closes all open scenes before Levels opens.
        SceneManager.LoadScene("Levels", LoadSceneMode.Single);
    }

    public static void SetScoreForLevel(int count, int score) {
        
    }

    /// <summary>
    /// Delegates to PlayerManager, so PlayerManager.Instance must exist.
    /// </summary>
    public static ChapterLevel GetLatestChapterLevel() {
        return PlayerManager.Instance.GetCurrentPlayerChapterLevel();
    }

    public static void FinaliseEndLevel(bool _win, int _score, int _stars) {

    }
}
