using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level's pedestal on a chapter's LevelMap. It shows the stars won and the lock; pressing an
/// open one chooses the level and opens its info prompt.
/// </summary>
public class LevelSelectionButton : MonoBehaviour {
	
	public ChapterLevel _chapterLevel = new ChapterLevel(0, 0);
	/// <summary>
	/// The map's vertical normalized scroll position that brings this pedestal into view.
	/// </summary>
	public float _scrollLocation;
	
	public Image[] _stars = new Image[3];
	public GameObject _lock;
	
	void OnEnable() {
		Refresh();
	}
	
	/// <summary>
	/// A level is open when it is the first of the game or the level before it has a star.
	/// </summary>
	public bool IsLocked() {
		if(GlobalController._MasterDebug) {
			return false;
		}
		if(_chapterLevel.chapter == 0 && _chapterLevel.level == 0) {
			return false;
		}
		
		ChapterLevel _previous;
		if(_chapterLevel.level > 0) {
			_previous = new ChapterLevel(_chapterLevel.chapter, _chapterLevel.level - 1);
		} else {
			int _last = PlayerManager.Instance.GetChapterData(_chapterLevel.chapter - 1).level.Count - 1;
			_previous = new ChapterLevel(_chapterLevel.chapter - 1, _last);
		}
		return PlayerManager.Instance.GetChapterLevelData(_previous).stars == 0;
	}
	
	public void Refresh() {
		if(PlayerManager.Instance == null || !PlayerManager.HasLoaded) {
			return;
		}
		
		int _starsWon = PlayerManager.Instance.GetChapterLevelData(_chapterLevel).stars;
		for(int i = 0; i < _stars.Length; i++) {
			if(_stars[i] != null) {
				_stars[i].gameObject.SetActive(i < _starsWon);
			}
		}
		if(_lock != null) {
			_lock.SetActive(IsLocked());
		}
	}
	
	/// <summary>
	/// The pedestal's entrance during a map reveal.
	/// </summary>
	public void PopAndShow() {
		Refresh();
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
	}
	
	/// <summary>
	/// The pedestal's button. With no lives left, the lives shop is offered instead.
	/// </summary>
	public void OnClick() {
		if(IsLocked()) {
			return;
		}
		if(PlayerManager.Instance.Lives <= 0) {
			CommonUI.Instance.ShowLivesPrompt();
			return;
		}
		GlobalController.SetChapterLevel(_chapterLevel);
		CommonUI.Instance.ShowLevelInfoPrompt(_chapterLevel);
	}
}
