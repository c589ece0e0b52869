/*
 * Ends a level: the win, lose and depart paths each first send the level's result and stats to
 * AnalyticsManager. A win plays a camera and background slide, shows the result prompt with stars
 * and saves progress. A loss offers a respawn and then a retry through CommonUI prompts that call
 * back into this object's Callback methods. Continuing refills the bag and resumes play, and
 * leaving loads the Bedroom scene. Losing and departing also update the save data's
 * consecutive-play counter for the current level.
 */
using UnityEngine;
using System.Collections;

public class EndLevelMenuScript : MonoBehaviour {
    public bool starOne;
    public bool starTwo;
    public bool starThree;

    float timer;
    float t;

	public static EndLevelMenuScript Instance;

	public GameObject _gameCamera;
	public GameObject _background;
	public GameObject _characters;

    /// <summary>
    /// Keeps the first instance; a later duplicate removes only this component, not its GameObject.
    /// </summary>
    void Awake() {
		if(Instance == null){
			Instance = this;
		}else{
			Destroy(this);
		}
    }

    public void GameWon() {
		AnalyticsManager.SendChapterLevelData(
			LevelManager.Instance.GetCurrentChapterLevel(),
			AnalyticsManager.GameRepsonse.Success,
			GeneralScript.Instance.GetSessionTime(),
			GeneralScript.Instance.GetScore(),
			GameplayManager.Instance.GetRemainingBubbles(),
			GeneralScript.Instance.TotalPowerupsUsed(),
			GeneralScript.Instance.TotalContinuesUsed()
		);

        PlaySceneEndVictory();

		GeneralScript.Instance.topGraphic.gameObject.SetActive(false);
    }
	public void GameLost(){

		AnalyticsManager.SendChapterLevelData(
			LevelManager.Instance.GetCurrentChapterLevel(),
			AnalyticsManager.GameRepsonse.Failed,
			GeneralScript.Instance.GetSessionTime(),
			GeneralScript.Instance.GetScore(),
			GameplayManager.Instance.GetRemainingBubbles(),
			GeneralScript.Instance.TotalPowerupsUsed(),
			GeneralScript.Instance.TotalContinuesUsed()
		);

		StampLevelTracker();

		PlaySceneEndDeath();

		GeneralScript.Instance.topGraphic.gameObject.SetActive(false);

	}

	/// <summary>
	/// A loss on the level last recorded adds one to the counter; any other level becomes the new
	/// last level, with the counter at 0.
	/// </summary>
	void StampLevelTracker(){
		int thisChapter = LevelManager.Instance.GetCurrentChapterLevel().chapter;
		int thisLevel = LevelManager.Instance.GetCurrentChapterLevel().level;
		int lastChapter = PlayerManager.Instance._PlayerSaveData.levelTracker.lastLevelPlayed.chapter;
		int lastLevel = PlayerManager.Instance._PlayerSaveData.levelTracker.lastLevelPlayed.level;
		
		// In case the player revived the level, the count should retain
		if(thisChapter == lastChapter && thisLevel == lastLevel){
			
			PlayerManager.Instance._PlayerSaveData.levelTracker.levelConsecutiveCount++;
			
		}else{
			
			// If the player has played, new level, re-stamp
			PlayerManager.Instance._PlayerSaveData.levelTracker.lastLevelPlayed = new ChapterLevel(thisChapter, thisLevel);
			PlayerManager.Instance._PlayerSaveData.levelTracker.levelConsecutiveCount = 0;
			
		}

	}

	public void GameDepart(){

		AnalyticsManager.SendChapterLevelData(
			LevelManager.Instance.GetCurrentChapterLevel(),
			AnalyticsManager.GameRepsonse.Departed,
			GeneralScript.Instance.GetSessionTime(),
			GeneralScript.Instance.GetScore(),
			GameplayManager.Instance.GetRemainingBubbles(),
			GeneralScript.Instance.TotalPowerupsUsed(),
			GeneralScript.Instance.TotalContinuesUsed()
		);

		// Track of departure on the same level count consecutives
		ChapterLevel _lastPlayed = PlayerManager.Instance._PlayerSaveData.levelTracker.lastLevelPlayed;
		// The same level adds one to the counter; a new level is recorded with the counter
		// starting at 1 here.
		if(_lastPlayed.chapter == LevelManager.Instance.GetCurrentChapterLevel().chapter && _lastPlayed.level == LevelManager.Instance.GetCurrentChapterLevel().level){
			PlayerManager.Instance._PlayerSaveData.levelTracker.levelConsecutiveCount++;
		}else{
			PlayerManager.Instance._PlayerSaveData.levelTracker.lastLevelPlayed = LevelManager.Instance.GetCurrentChapterLevel();
			PlayerManager.Instance._PlayerSaveData.levelTracker.levelConsecutiveCount = 1;
		}

		// Lose a life on depart!
		if(GameplayManager.Instance._didFinish == false){
			LivesManager.Instance.LoseLife();
		}

		if(GameplayManager.Instance._didFinish == true && GameplayManager.Instance._didWin == false) {
			LivesManager.Instance.LoseLife();
		}

		ExitToLevelSelect();

	}

	void PlaySceneEndVictory(){
		_characters.transform.SetParent(transform);
		StartCoroutine(Anim_PlaySceneEndVictory());

	}

	IEnumerator Anim_PlaySceneEndVictory(){

		// Input stays blocked for the whole sequence. The end menu opens 1 second in, and 1.5
		// seconds later progress is saved and input is restored, while the 3-second camera and
		// background slides run.
		CommonUI.Instance.AllowInteraction(false);
		
		iTween.MoveAdd(_gameCamera.gameObject, iTween.Hash("y", 5, "time", 3, "islocal", true));
		iTween.MoveAdd(_background.gameObject, iTween.Hash("y", -8, "time", 3, "islocal", true));

		yield return new WaitForSeconds(1f);

		OpenEndMenu();

		yield return new WaitForSeconds(1.5f);
		
		SaveProgress();
		
		CommonUI.Instance.AllowInteraction(true);

	}

	void PlaySceneEndDeath(){
		OpenContinueMenu();
	}
	
	void OpenEndMenu(){
		LevelUI.Instance.HideUI();
		SpawnScript.Instance.canShoot = false;
		AudioManager.Instance.PlayBackgroundVictory();
		int _score = GeneralScript.Instance.GetScore();
		int _prevScore = PlayerManager.Instance.GetChapterLevelData(LevelManager.Instance.GetCurrentChapterLevel()).points;
		int _stars = GetStarAwards();
		// The callback name string must match Callback_ResultUIClosed below.
		CommonUI.Instance.ShowResultPrompt(_stars, _score, _prevScore, gameObject, "Callback_ResultUIClosed");

		EnvironmentManager.Instance.PlayFireworks();

	}

	public void Callback_ResultUIClosed(){

		PlayerManager.Instance.SetProgressionDidEnd(true);
		ExitToLevelSelect();

	}

	public void OpenContinueMenu(){

		LevelUI.Instance.HideUI();
		GameObject.FindGameObjectWithTag("Gun").GetComponent<SpawnScript>().canShoot = false;
		AudioManager.Instance.StopBackground(true);
		// "Callback_RespawnUI" is the shared prefix of the _Cancelled and _Confirm handlers below,
		// so renaming either side must keep them matched.
		CommonUI.Instance.ShowRespawnPrompt(gameObject, "Callback_RespawnUI");

	}

	public void Callback_RespawnUI_Cancelled(){
		CommonUI.Instance.ShowRetryPrompt(gameObject, "Callback_RetryUI");
	}

	public void Callback_RespawnUI_Confirm(){
		ContinueGame();
	}

	public void Callback_RetryUI_Cancelled(){
		ExitToLevelSelect();
	}

	public void Callback_RetryUI_Confirm(){
		GlobalController.LoadLevel();
	}

	public void Callback_ConfirmUI_Cancelled(){
		print("cancel order");
		OpenContinueMenu();
	}

	public void Callback_ConfirmUI_Confirm(){
		print("confirm order");
		ContinueGame();
		LevelUI.Instance.ShowUI();
	}	

	public void ExitToLevelSelect(){

		GlobalController.straightToChapter = true;
		ScenePreloader.Instance.BeginLoadScene("Bedroom");

	} 

	/// <summary>
	/// Each threshold is checked on its own. With thresholds of 1000, 2000 and 3000, a score of
	/// 2500 earns 2 stars.
	/// </summary>
	int GetStarAwards(){
		int _stars = 0;
		int _score = GeneralScript.Instance.GetScore();

		if(_score >= GeneralScript.Instance.scoreOneStar){
			_stars++;
		}
		if(_score >= GeneralScript.Instance.scoreTwoStar){
			_stars++;
		}
		if(_score >= GeneralScript.Instance.scoreThreeStar){
			_stars++;
		}

		return _stars;

	}

	void SaveProgress(){
		int _score = GeneralScript.Instance.GetScore();
		PlayerManager.Instance.GameFinishedAndUpdate(_score, GetStarAwards(), LevelManager.Instance.GetCurrentChapterLevel());
	}

	public void ContinueGame(){
		GameplayManager.Instance.ContinueGame();
		GeneralScript.Instance.ContinueUsed();
		SpawnScript.Instance.SetPowerup(0); 	// setting powerup to none's value 
		LevelUI.Instance.ShowUI();
		// Each continue puts GlobalController.bubblesRespawn bubbles back in the bag.
		PowerupUI.Instance.BallbagAdd(GlobalController.bubblesRespawn);
		AudioManager.Instance.PlayBackground(true);

	}

}
