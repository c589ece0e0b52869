using UnityEngine;

/// <summary>
/// Directs the Bedroom's level maps: the first visit of a chapter plays its map reveal, and the
/// progression of the level last played is shown on return (the avatar walks to the next level,
/// a level's reward is given once). Each chapter's map is the LevelMap under BedroomUI.chapters[c],
/// with its AvatarBox.
/// </summary>
public class UIProgression : MonoBehaviour {
	
	public static UIProgression Instance = null;
	
	void Awake() {
		if(Instance == null) {
			Instance = this;
		}
	}
	
	void OnDestroy() {
		if(Instance == this) {
			Instance = null;
		}
		PlayerManager.dataLoadedDelegate -= OnDataLoaded;
	}
	
	void Start() {
		if(PlayerManager.HasLoaded) {
			OnDataLoaded();
		} else {
			PlayerManager.dataLoadedDelegate += OnDataLoaded;
		}
	}
	
	/// <summary>
	/// Coming back from a level (GlobalController.straightToChapter) opens that level's chapter map.
	/// The hub takes input again once this is settled (CommonUI blocks it on arrival).
	/// </summary>
	void OnDataLoaded() {
		PlayerManager.dataLoadedDelegate -= OnDataLoaded;
		CommonUI.Instance.AllowInteraction(true);
		
		if(!GlobalController.straightToChapter) {
			return;
		}
		GlobalController.straightToChapter = false;
		
		int _chapter = PlayerManager.Instance.GetCurrentPlayerChapterLevel().chapter;
		if(PlayerManager.Instance.HasProgressionData()) {
			_chapter = PlayerManager.Instance.GetLatestProgression().lastLevelPlayed.chapter;
		}
		
		BedroomUI.Instance.LevelWindowOpenOverride(_chapter);
		ChapterSelected(_chapter, true);
	}
	
	LevelMap GetMap(int _chapter) {
		return BedroomUI.Instance.chapters[_chapter].GetComponentInChildren<LevelMap>(true);
	}
	
	/// <summary>
	/// A chapter's map was opened. The first time, its reveal plays (OnCallback_MapRevealComplete
	/// follows); otherwise the progression is shown, without the reveal when _instant.
	/// </summary>
	public void ChapterSelected(int _chapter, bool _instant) {
		LevelMap _map = GetMap(_chapter);
		
		if(!_instant && PlayerManager.Instance._PlayerSaveData.latestMapReveal < _chapter) {
			CommonUI.Instance.AllowInteraction(false);
			_map.PlayMapReveal();
			return;
		}
		
		PlayProgression(_chapter);
	}
	
	public void OnCallback_MapRevealComplete(int _chapter) {
		PlayerManager.Instance._PlayerSaveData.latestMapReveal = _chapter;
		PlayerManager.Instance.SavePlayerData();
		
		PlayProgression(_chapter);
	}
	
	/// <summary>
	/// After a skip bought from the level info prompt: the progression it recorded is played on the
	/// open map.
	/// </summary>
	public void ForceReplay() {
		ChapterLevel _played = PlayerManager.Instance.GetLatestProgression().lastLevelPlayed;
		PlayProgression(_played.chapter);
	}
	
	/// <summary>
	/// Places the avatar on the level to play next. When the level last played is on this map, the
	/// avatar starts there and walks on, and a better result's reward is offered once.
	/// </summary>
	void PlayProgression(int _chapter) {
		LevelMap _map = GetMap(_chapter);
		AvatarBox _avatar = _map.GetComponentInChildren<AvatarBox>(true);
		
		foreach(LevelSelectionButton _pedestal in _map._pedestals) {
			_pedestal.Refresh();
		}
		
		ChapterLevel _next = PlayerManager.Instance.GetCurrentPlayerChapterLevel();
		LevelSelectionButton _current = _map._pedestals[0];
		if(_next.chapter == _chapter) {
			_current = _map._pedestals[_next.level];
		} else if(_next.chapter > _chapter || PlayerManager.Instance.GetCurrentChapter() > _chapter) {
			_current = _map._pedestals[_map._pedestals.Count - 1];
		}
		
		if(PlayerManager.Instance.HasProgressionData() && PlayerManager.Instance.GetLatestProgression().lastLevelPlayed.chapter == _chapter) {
			var _progression = PlayerManager.Instance.GetLatestProgression();
			LevelSelectionButton _played = _map._pedestals[_progression.lastLevelPlayed.level];
			
			_avatar.SnapLocation(_played);
			if(_played != _current) {
				_avatar.MoveToNewStall(_played, _current);
			}
			
			if(_progression.didBetter && !_progression.didCollectReward) {
				LevelManager.RewardConsumable _reward = LevelManager.Instance.GetLevelReward(_progression.lastLevelPlayed);
				PlayerManager.Instance.SetProgressionDidReward(true);
				if(_reward._consumable != GlobalController.Consumables.None) {
					CommonUI.Instance.ShowRewardPrompt(_reward._consumable, _reward._quantity, null, string.Empty, true);
				}
			}
			
			PlayerManager.Instance.ClearProgressionData();
			UnlockNextChapter(_chapter);
		} else {
			_avatar.SnapLocation(_current);
		}
		
		_map.ScrollToLocation(_current);
	}
	
	/// <summary>
	/// The next chapter's button opens once this chapter's last level has a star.
	/// </summary>
	void UnlockNextChapter(int _chapter) {
		var _levels = PlayerManager.Instance.GetChapterData(_chapter).level;
		if(_levels[_levels.Count - 1].stars == 0 || ScrollSnap.Instance == null || _chapter + 1 >= ScrollSnap.Instance._Bttn.Length) {
			return;
		}
		ScrollSnap.Instance._Bttn[_chapter + 1].GetComponent<ChapterSelectionButton>().PlayProgression_Unlock();
	}
}
