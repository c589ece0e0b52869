/*
 * Holds the player's progress and inventory in one serializable SaveData, loads it from persistent
 * storage at Start and writes it back as JSON, optionally passed several times through
 * AesEncryptor. After each load, ProcessPlayerData reshapes the per-chapter level lists to match
 * LevelManager's chapter and level counts, saves if anything changed, and raises
 * dataLoadedDelegate. Progression, QR code and tally setters save immediately, while the
 * consumable methods and ResetTracker only change memory and rely on a later save. The first Awake
 * sets the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using AvoEx;

public class PlayerManager : MonoBehaviour {
	
	/// <summary>
	/// JsonUtility writes these public fields by name, so renaming a field makes existing save
	/// files load that field at its default.
	/// </summary>
	[System.Serializable]
	public class SaveData {
		[Header("Powerups")]
		public int strawberryBlasts;
		public int starBlasts;
		public int lineBlasts;
		public int unicornBlasts;
		
		[Header("Game Currency")]
		public int gummies;
		public int tokens;
		public int lives;
		
		public bool systemNotification;
		public bool systemNotificationDeclined;
		public long timestamp;
		
		[Header("Core")]
		public List<string> qrCodes = new List<string>();
		public int latestMapReveal = -1;
		
		[Space]
		public List<long> livePenalties = new List<long>();
		
		/// <summary>
		/// Indexed as chapterLevelData[chapter].level[level]; ProcessPlayerData keeps its shape
		/// equal to LevelManager's chapters and levels.
		/// </summary>
		public List<ChapterLevelData> chapterLevelData = new List<ChapterLevelData>();
		
		[System.Serializable]
		public class ChapterLevelData {
			public List<LevelData> level = new List<LevelData>();
		}
		
		[System.Serializable]
		public class LevelData {
			public int stars;
			public int points;
			public string timestamp;
			public int tally;
		}
		
		//Miscellaneous player data

		[Space]
		public ProgressionRecovery progressionRecovery = new ProgressionRecovery();
		[System.Serializable]
		public class ProgressionRecovery {
			/// <summary>
			/// Chapter -1 means no level is recorded; HasProgressionData tests this and
			/// ClearProgressionData restores it.
			/// </summary>
			public ChapterLevel lastLevelPlayed = new ChapterLevel(-1, -1);
			public LevelData lastLevelStats;
			public bool didBetter = false;
			public bool didEnd = false;
			public bool didCollectReward = false;
		}
		
		public LevelTracker levelTracker = new LevelTracker();
		[System.Serializable]
		public class LevelTracker {
			public int levelConsecutiveCount = 0;
			public ChapterLevel lastLevelPlayed = new ChapterLevel(-1, -1);
			
		}
	}
	
	

	
	// Instance of this game controller ...
	public static PlayerManager Instance = null;
	
	public bool _debug;
	
	/// <summary>
	/// Set true after data is read from a file or when listeners are notified; nothing in this
	/// class sets it back to false.
	/// </summary>
	public static bool HasLoaded = false;
	
	/// <summary>
	/// Inspector flags handled in Update; each triggers one save or load and then clears itself.
	/// </summary>
	public bool _forceSave;
	public bool _forceLoad;
	
	public SaveData _PlayerSaveData = new SaveData();
	
	public bool _useEncryption = true;
	/// <summary>
	/// Number of AesEncryptor passes; loading undoes the same count that saving applies.
	/// </summary>
	private int _encryptionCycle = 8;
	
	
	/// <summary>
	/// Only the first instance becomes Instance; later ones are not referenced by it.
	/// </summary>
	private void Awake() {
		
		if(Instance == null) {
			Instance = this;
		}
	}
	
	// Setters and getters for variables -- 
	public int StrawberryBlasts { get { return _PlayerSaveData.strawberryBlasts; } set { _PlayerSaveData.strawberryBlasts = value; } }
	public int StarBlast { get { return _PlayerSaveData.starBlasts; } set { _PlayerSaveData.starBlasts = value; } }
	public int LineBlast { get { return _PlayerSaveData.lineBlasts; } set { _PlayerSaveData.lineBlasts = value; } }
	public int UnicornBlast { get { return _PlayerSaveData.unicornBlasts; } set { _PlayerSaveData.unicornBlasts = value; } }
	
	public int Gummies { get { return _PlayerSaveData.gummies; } set { _PlayerSaveData.gummies = value; } }
	
	public int Tokens { get { return _PlayerSaveData.tokens; } set { _PlayerSaveData.tokens = value; } }
	
	public int Lives { get { return _PlayerSaveData.lives; } set { _PlayerSaveData.lives = value; } }
	

	/// <summary>
	/// Returns the first chapter whose last level has zero stars, else 0; e.g. chapter 0 ending on
	/// 2 stars and chapter 1 ending on 0 gives 1, and a fully starred save gives 0.
	/// </summary>
	public int GetCurrentChapter() {
		var chapterCount = _PlayerSaveData.chapterLevelData.Count;
		for(int i = 0; i < chapterCount; i++) {
			var leveldata = GetChapterData(i);
			int lastLevel = leveldata.level.Count - 1;
			if(leveldata.level[lastLevel].stars == 0) {
				return i;
			}
		}
		return 0;
	}
	/// <summary>
	/// Scans chapters then levels in order and returns the first level with zero stars, falling
	/// back to (0,0) when every level has stars.
	/// </summary>
	public ChapterLevel GetCurrentPlayerChapterLevel() {
		
		int chapterCount = _PlayerSaveData.chapterLevelData.Count;
		for(int chapter = 0; chapter < chapterCount; chapter++) {
			int levelCount = _PlayerSaveData.chapterLevelData[chapter].level.Count;
			for(int level = 0; level < levelCount; level++) {
				var leveldata = _PlayerSaveData.chapterLevelData[chapter].level[level];
				if(leveldata.stars == 0) {
					return new ChapterLevel(chapter, level);
				}
			}
		}
			
		return new ChapterLevel(0, 0);
		
	}
	
	public SaveData.ProgressionRecovery GetLatestProgression() {
		return _PlayerSaveData.progressionRecovery;
	}
	
	/// <summary>
	/// Stores the attempt as the recovery record without saving; GameFinishedAndUpdate saves right
	/// after.
	/// </summary>
	void DefineProgression(ChapterLevel _cl, SaveData.LevelData _stats) {
		_PlayerSaveData.progressionRecovery.lastLevelPlayed = _cl;
		_PlayerSaveData.progressionRecovery.lastLevelStats = _stats;
	}
	
	public bool HasProgressionData() {
		if(GetLatestProgression().lastLevelPlayed.chapter == -1) {
			return false;
			
		} else {
			return true;
		}
	}
	
	/// <summary>
	/// Restores the values a fresh ProgressionRecovery holds and saves at once.
	/// </summary>
	public void ClearProgressionData() {
		_PlayerSaveData.progressionRecovery.lastLevelPlayed = new ChapterLevel(-1,-1);
		_PlayerSaveData.progressionRecovery.lastLevelStats = null;
		_PlayerSaveData.progressionRecovery.didBetter = false;
		_PlayerSaveData.progressionRecovery.didEnd = false;
		_PlayerSaveData.progressionRecovery.didCollectReward = false;
		
		SavePlayerData();
		
	}
	
	public void SetProgressionDidEnd(bool _status) {
		_PlayerSaveData.progressionRecovery.didEnd = _status;
		SavePlayerData();
	}
	
	public void SetProgressionDidReward(bool _status) {
		_PlayerSaveData.progressionRecovery.didCollectReward = _status;
		SavePlayerData();
	}
	
	/// <summary>
	/// Needs a recorded level with stats, since ClearProgressionData sets lastLevelStats to null.
	/// Right after GameFinishedAndUpdate writes a new best, the attempt's stars equal the saved
	/// stars and this returns false.
	/// </summary>
	public bool IsProgressionBetter() {
		var i = _PlayerSaveData.progressionRecovery.lastLevelPlayed.chapter;
		var j = _PlayerSaveData.progressionRecovery.lastLevelPlayed.level;
		if(_PlayerSaveData.progressionRecovery.lastLevelStats.stars > _PlayerSaveData.chapterLevelData[i].level[j].stars) {
			return true;
		} else {
			return false;
		}
	}
	
	public bool ProgressionIsLatestBetterThanBefore() {
		if(GetLatestProgression().didBetter) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Appends without checking for an existing key; DoesUserHaveQrCode only tests presence.
	/// </summary>
	public void LogQrCode(string _key) {
		_PlayerSaveData.qrCodes.Add(_key);
		SavePlayerData();
	}	
	public bool DoesUserHaveQrCode(string _key) {
		if(_PlayerSaveData.qrCodes.Contains(_key)) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Indices 0 to 3 map to strawberry, star, line and unicorn counts; any other index yields 0.
	/// </summary>
	public int GetPowerupsAvailable(int powerup) {
		switch(powerup) {
			case 0:
				return _PlayerSaveData.strawberryBlasts;
			case 1:
				return _PlayerSaveData.starBlasts;
			case 2:
				return _PlayerSaveData.lineBlasts;
			case 3:
				return _PlayerSaveData.unicornBlasts;
		}
		
		return 0;
	}
	
	public delegate void OnDataLoadedDelegate();
	public static event OnDataLoadedDelegate dataLoadedDelegate;
	/// <summary>
	/// HasLoaded is set before listeners run, so handlers that read it see true.
	/// </summary>
	void InvokeLoadedData() {
		HasLoaded = true;
		if(dataLoadedDelegate != null) {
			dataLoadedDelegate();
		}
	}
	
	//SAVING GAME DATA
	
	void Start() {
		LoadPlayerData();
	}
	
	/// <summary>
	/// Seeds the counters from GlobalController starting values. LoadPlayerData calls this first,
	/// but the SaveData it then creates or deserializes replaces them, so for a new save
	/// ProcessPlayerData applies them again.
	/// </summary>
	void LoadDefaults() {
		_PlayerSaveData.lives = GlobalController.livesMaximum;
		_PlayerSaveData.gummies = GlobalController.startingQuanGummies;
		_PlayerSaveData.tokens = GlobalController.startingQuanTokens;
		_PlayerSaveData.strawberryBlasts = GlobalController.startingQuanPowerupA;
		_PlayerSaveData.starBlasts = GlobalController.startingQuanPowerupB;
		_PlayerSaveData.lineBlasts = GlobalController.startingQuanPowerupC;
		_PlayerSaveData.unicornBlasts = GlobalController.startingQuanPowerupD;
		
	}
	
	/// <summary>
	/// Reads SaveData.xdi when encryption is on and SaveData.json otherwise. A missing or empty
	/// file leaves a blank SaveData, which ProcessPlayerData fills with chapters and starting
	/// values.
	/// </summary>
	public void LoadPlayerData() {
		
		LoadDefaults();
		
		string str = string.Empty;
		StreamReader sr = null;
		
		if(_useEncryption) {
			
			if(File.Exists(Application.persistentDataPath + "/SaveData.xdi")) {
				sr = new StreamReader(Application.persistentDataPath + "/SaveData.xdi");
				
				string encrypted = sr.ReadToEnd();
				sr.Close();
				for(int i = 0; i < _encryptionCycle; i++) {
					encrypted = AesEncryptor.Decrypt(encrypted);
				}
				
				str = encrypted;
			}
			
		} else {
		
			if(File.Exists(Application.persistentDataPath + "/SaveData.json")) {
				sr = new StreamReader(Application.persistentDataPath + "/SaveData.json");
				str = sr.ReadToEnd();
				sr.Close();
			}
		}
        
		// A file whose text comes out empty is treated the same as no file.
		if(str == null || str == string.Empty) {
			
			_PlayerSaveData = new SaveData();
			Debug.LogWarning("[PlayerManager] User has no saved data");
			
			
		} else {
			
			_PlayerSaveData = JsonUtility.FromJson<SaveData>(str);
			
			HasLoaded = true;
			
		}
		
        if (sr != null) sr.Close();
		
		// Runs on every load, including _forceLoad reloads, so reshaping and dataLoadedDelegate
		// happen each time.
		ProcessPlayerData();
		
		
	}
	
	void Update() {
		if(_forceSave) {
			SavePlayerData(); _forceSave = false;
		}
		
		if(_forceLoad) {
			LoadPlayerData(); _forceLoad = false;
		}
		
	}

	/// <summary>
	/// Serializes the whole SaveData without pretty printing and overwrites the file for the
	/// current mode. The other mode's file is left alone, so changing _useEncryption makes loads
	/// read a different file.
	/// </summary>
	public void SavePlayerData() {
		Debug.Log("[PlayerManager] Saving PlayerSaveData");
		
		string str = JsonUtility.ToJson(_PlayerSaveData, false);
		
		StreamWriter sw;
		
		if(_useEncryption) {
			string encrypted = str;
			for(int i = 0; i < _encryptionCycle; i++) {
				encrypted = AesEncryptor.Encrypt(encrypted);
			}
			sw = new StreamWriter(Application.persistentDataPath + "/SaveData.xdi");
			sw.WriteLine(encrypted);
		} else {
			sw = new StreamWriter(Application.persistentDataPath + "/SaveData.json");
			sw.WriteLine(str);
		}
		
		sw.Close();
		
		Debug.Log("[PlayerManager] Save complete. Encrypted; " + _useEncryption);
		
	}
	
	/// <summary>
	/// Example: the game has 3 chapters of 10 levels and the save has 2. Chapter 2 is appended with
	/// an empty level list, the loop below adds 10 LevelData to it, and the result is saved.
	/// </summary>
	void ProcessPlayerData() {
		
		int gameChapters = LevelManager.Instance._OverviewChapter.Count;
		int savedChapters = _PlayerSaveData.chapterLevelData.Count;
		
		// If the player has no alloted space, then generate it instead.
		if(savedChapters == 0) {
			Debug.LogWarning("[PlayerManager] PlayerData has no saved chapter-level data");
			
			for(int i = 0; i < gameChapters; i++) {
				var levels = new List<SaveData.LevelData>();
				for(int j = 0; j < LevelManager.Instance._OverviewChapter[i]._level.Count; j++) {
					levels.Add(new SaveData.LevelData());
					print("adding level; " + j + " c; " + i);
				}
				
				var chapterData = new SaveData.ChapterLevelData();
				chapterData.level = levels;
				_PlayerSaveData.chapterLevelData.Add(chapterData);
				
				print("adding chapter; " + i);
				
			}
			// A blank SaveData holds zero counters, so the starting values are applied here before
			// saving and returning early, skipping the checks below.
			LoadDefaults();
			SavePlayerData();
			InvokeLoadedData(); return;
		}
		
		
		// Is this user save BEHIND? That's an error.
		if(gameChapters < _PlayerSaveData.chapterLevelData.Count) {
			Debug.LogError("[PlayerManager] PlayerData has more Chapters than the Game ... this isn't possible!"); 
			InvokeLoadedData(); return;
			
		}
		
		// This user has LESS chapters than the current, meaning more content has been added !
		if(gameChapters > _PlayerSaveData.chapterLevelData.Count) {
			Debug.LogWarning("[PlayerManager] PlayerData has less Chapters than the Game ... new content added? Rebuilding index.");
			
			for(int i = savedChapters; i < gameChapters; i++) {
				_PlayerSaveData.chapterLevelData.Add(new SaveData.ChapterLevelData());
				print("adding chapter; " + i);
			}
			
		}
		
		// Set by either a trim or an extension of some chapter; the cleaned data is saved only
		// then.
		bool makeChanges = false;
		// Is there something referenced somewhere that isn't in the grid ? Is there something changed? THat's another error too.
		for(int i = 0; i < gameChapters; i++) {
			
			int gameLevels = LevelManager.Instance._OverviewChapter[i]._level.Count;
			int savedLevels = _PlayerSaveData.chapterLevelData[i].level.Count;
			
			Debug.LogWarning("Chapter; " + i + " User levels; " + savedLevels + " Total levels; " + gameLevels);
			
			// Keeps the first gameLevels levels and drops the rest. Example: 12 saved levels against 10
			// in the game keeps indices 0 to 9.
			if(gameLevels < savedLevels) {
				Debug.LogError("[PlayerManager] PlayerData has more Levels (chapter " + i + ") than the Game ... this isn't possible! Cleaing.");
				
				var kept = new List<SaveData.LevelData>();
				for(int z = 0; z < gameLevels; z++) {
					kept.Add(_PlayerSaveData.chapterLevelData[i].level[z]);
				}
				_PlayerSaveData.chapterLevelData[i].level.Clear();
				_PlayerSaveData.chapterLevelData[i].level = kept;
				makeChanges = true;
			}
				
			
			// New levels are appended at the end with zero stars and points, so existing indices
			// keep their records.
			if(gameLevels > savedLevels) {
				Debug.LogWarning("[PlayerManager] PlayerData has less Levels (chapter " + i + ") than the Game ... new content added, rebuilding index.");
				
				for(int z = savedLevels; z < gameLevels; z++) {
					_PlayerSaveData.chapterLevelData[i].level.Add(new SaveData.LevelData());
					if(_debug) print("adding level; " + z + " c; " + i);
				}
				
				makeChanges = true;
			}
			
			if(_debug){
				
				Debug.Log("[PlayerManager] Checking saved data, number of levels; " + savedLevels + " on chapter; " + i + "(actual; " + gameLevels + ")");
				
			}
			
	
		}
		
		if(makeChanges) {
			Debug.LogError("[PlayerManager] PlayerData contained one or more errors. Cleaning up.");
			SavePlayerData();
			
		}

		InvokeLoadedData();
		
	}

	/// <summary>
	/// Indexes directly, so chapter and level must lie within the reconciled ranges or the List
	/// indexer throws.
	/// </summary>
	public SaveData.LevelData GetChapterLevelData(ChapterLevel _cl) {
		return _PlayerSaveData.chapterLevelData[_cl.chapter].level[_cl.level];
	}
	
	public SaveData.ChapterLevelData GetChapterData(int _c) {
		return _PlayerSaveData.chapterLevelData[_c];
	}
	
	/// <summary>
	/// Only a score above the stored points replaces the best, and stars and timestamp move with
	/// it, so more stars with a lower score are not kept. The attempt is always recorded as
	/// progression and saved.
	/// </summary>
	public void GameFinishedAndUpdate(int _finalScore, int _finalStar, ChapterLevel _current) {
		
		var levelData = _PlayerSaveData.chapterLevelData[_current.chapter].level[_current.level];
		if(_finalScore > levelData.points) {
			Debug.Log("[PlayerManager] Highest score! Well done.");
			
			// Checked before the stars are overwritten below, so the check still sees the stars
			// from earlier runs. Fewer than three stars earn no reward.
			_PlayerSaveData.progressionRecovery.didBetter = false;
			// didBetter ends true only for a new high score with three or more stars on a level
			// whose saved best had fewer than three, e.g. a first three-star clear.
			if(_finalStar >= 3) {
				// Check whether the reward for this level has already been given
				if(AlreadyHaveReward(_current)) {
					Debug.Log("[PlayerManager] Not rewarding, as user has already received.");
					_PlayerSaveData.progressionRecovery.didBetter = false;
				} else {
					_PlayerSaveData.progressionRecovery.didBetter = true;
				}
			}
			
			_PlayerSaveData.chapterLevelData[_current.chapter].level[_current.level].points = _finalScore;
			_PlayerSaveData.chapterLevelData[_current.chapter].level[_current.level].stars = _finalStar;
			_PlayerSaveData.chapterLevelData[_current.chapter].level[_current.level].timestamp = System.DateTime.UtcNow.ToString();
			
		} else {
			Debug.Log("[PlayerManager] Score is lower than saved, ignoring. (this score; " + _finalScore + ")");
			_PlayerSaveData.progressionRecovery.didBetter = false;
		}
		
		// Kept apart from the best record, so recovery reflects this run even when the best is
		// unchanged.
		var attempt = new SaveData.LevelData();
		attempt.points = _finalScore;
		attempt.stars = _finalStar;
		attempt.timestamp = System.DateTime.UtcNow.ToString();
		
		DefineProgression(_current, attempt);
		
		
		SavePlayerData();
	}
	
	public void SetTally(ChapterLevel _current) {
		_PlayerSaveData.chapterLevelData[_current.chapter].level[_current.level].tally++;
		SavePlayerData();
	}
	
	/// <summary>
	/// Clears the tracker in memory only; nothing is saved here.
	/// </summary>
	public void ResetTracker() {
		_PlayerSaveData.levelTracker.lastLevelPlayed = new ChapterLevel(-1, -1);
		_PlayerSaveData.levelTracker.levelConsecutiveCount = 0;
	}
	
	/// <summary>
	/// A level counts as rewarded once its saved best has three or more stars.
	/// </summary>
	public bool AlreadyHaveReward(ChapterLevel _cl) {
		var levelData = _PlayerSaveData.chapterLevelData[_cl.chapter].level[_cl.level];
		if(levelData.stars >= 3) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// The enum value matches at most one branch. Lives are capped at livesMaximum, and the other
	/// counters have no upper bound. Changes stay in memory until a later SavePlayerData.
	/// </summary>
	public void IncreaseUserConsumables(GlobalController.Consumables _consumable, int _quantity) {
		
		Debug.Log("[PlayerManager] Increasing " + _consumable.ToString() + "(x " + _quantity + ") to player data");
		
		// If the consumable is gummies; increase by the amount it is given
		
		if(_consumable == GlobalController.Consumables.Gummies) {
			Gummies = Gummies + _quantity;
		}
		
		// ..if the consumable is lives; increase by the amount it is given, up to the maximum
		if(_consumable == GlobalController.Consumables.Lives) {
			Lives = Lives + _quantity;
			// Logs an error directing lives to LivesManager, yet still applies and caps the
			// increase.
			Debug.LogError("[PlayerManager] To increase lives, call on LivesManager");
			
			if(Lives > GlobalController.livesMaximum) { Lives = GlobalController.livesMaximum; }
		}
		
		// ..if the consumable is a token; increase by the amount it is given
		if(_consumable == GlobalController.Consumables.Token) {
			Tokens = Tokens + _quantity;
		}
		
		// ..if the consumable is a strawberry blast
		if(_consumable == GlobalController.Consumables.PowerupA) {
			StrawberryBlasts = StrawberryBlasts + _quantity;
		}
		
		// ..if the consumable is a star blast
		if(_consumable == GlobalController.Consumables.PowerupB) {
			StarBlast = StarBlast + _quantity;
		}
		
		// ..if the consumable is a line blast
		if(_consumable == GlobalController.Consumables.PowerupC) {
			LineBlast = LineBlast + _quantity;
		}
		
		// ..if the consumable is a unicorn blast
		if(_consumable == GlobalController.Consumables.PowerupD) {
			UnicornBlast = UnicornBlast + _quantity;
		}
		
		
		
		
	}
	
	/// <summary>
	/// Subtracts with no lower bound, so a quantity above the balance leaves a negative count;
	/// nothing is saved here.
	/// </summary>
	public void DecreaseUserConsumables(GlobalController.Consumables _consumable, int _quantity) {
		
		Debug.Log("[PlayerManager] Decreasing " + _consumable.ToString() + "(x " + _quantity + ") from player data");
		
		// The error is only logged; the lives branch below still subtracts.
		if(_consumable == GlobalController.Consumables.Lives) {
			Debug.LogError("[PlayerManager] To remove a  life, call on LivesManager");
		}
		// If the consumable is gummies; lower it by the amount it is given
		
		if(_consumable == GlobalController.Consumables.Gummies) {
			Gummies = Gummies - _quantity;
		}
		
		// ..if the consumable is lives; lower it by the amount it is given
		if(_consumable == GlobalController.Consumables.Lives) {
			Lives = Lives - _quantity;
		}
		
		// ..if the consumable is a token; lower it by the amount it is given
		if(_consumable == GlobalController.Consumables.Token) {
			Tokens = Tokens - _quantity;
		}
		
		// ..if the consumable is a strawberry blast
		if(_consumable == GlobalController.Consumables.PowerupA) {
			StrawberryBlasts = StrawberryBlasts - _quantity;
		}
		
		// ..if the consumable is a star blast
		if(_consumable == GlobalController.Consumables.PowerupB) {
			StarBlast = StarBlast - _quantity;
		}
		
		// ..if the consumable is a line blast
		if(_consumable == GlobalController.Consumables.PowerupC) {
			LineBlast = LineBlast - _quantity;
		}
		
		// ..if the consumable is a unicorn blast
		if(_consumable == GlobalController.Consumables.PowerupD) {
			UnicornBlast = UnicornBlast - _quantity;
		}
		
		
	}
	
}
