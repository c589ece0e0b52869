/*
 * Runs the in-level HUD. Each frame it picks a ball-bag sprite from how full the bag is, shows the
 * remaining count, and bounces that count when it changes. It slides the bottom buttons and top
 * menu between hidden and shown positions. Before a return to the menu or a restart, both of which
 * cost a life, it asks for confirmation through CommonUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelUI : MonoBehaviour {
	
	public static LevelUI Instance;

	public GameObject inGameUI;

	public Text _ballbagText;
	public Image _ballbag;
	public Sprite[] _ballbags;

	public GameObject _buttonsBottom;
	[Space]
	public GameObject _menuTop; 

	/// <summary>
	/// Starts at -1 so the first completed update bounces the text and records the count.
	/// </summary>
	private int _remaining = -1;

	void Update () {
		UpdateBallbag();
	}

	void UpdateBallbag(){

		// No animations
		if(PowerupUI.Instance.IsAnimating()){
			return;
		}

		int _starting = LevelManager.Instance.NumberBubblesAllowed;
		int _current = GameplayManager.Instance.bubblesRemaining;
		
		// Knowing the sprite index
		float _percent = (((float) _current / _starting) * _ballbags.Length) - 1 + 0.1f; // 0.1 is an offset by 10%
		// Fuller bags give lower indices. With 4 sprites and 20 bubbles allowed, 20 left gives
		// index 0 and 10 left gives index 2. With 0 left the index rounds to 4 and is clamped to
		// 3.
		int _index = (_ballbags.Length - 1) - Mathf.RoundToInt(_percent);
		
		// Not below
		if(_index < 0){
			_index = 0;
		}

		// Not more than length
		if(_index > _ballbags.Length - 1){
			_index = _ballbags.Length - 1;
		}

		_ballbag.sprite = _ballbags[_index];
		_ballbagText.text = GameplayManager.Instance.GetRemainingBubbles().ToString();
		
		// Animate system
		if(_remaining != _current){
			StartCoroutine(Anim_SubtleBounce());
			_remaining = _current;
		}

	}

	IEnumerator Anim_SubtleBounce(){
		
		iTween.PunchScale(_ballbagText.gameObject, iTween.Hash("amount", new Vector3(0.1f, 0.1f, 0.1f), "time", 0.5f));
		yield return new WaitForEndOfFrame();
		
	}
	
	IEnumerator Anim_SubtleBounceBallbag(){
		
		iTween.PunchScale(_ballbag.gameObject, iTween.Hash("amount", new Vector3(1f, 1f, 1f), "time", 0.25f));
		yield return new WaitForEndOfFrame();
		
	}

	public void HideUI(){

		iTween.MoveTo(_buttonsBottom.gameObject, iTween.Hash("y", -100, "time", 0.5f, "islocal", true));
		HideMenu();

	}

	public void ShowUI(){

		iTween.MoveTo(_buttonsBottom.gameObject, iTween.Hash("y", 0, "time", 0.5f, "islocal", true));
		ShowMenu();

	}

	public void HideMenu(){
		iTween.MoveTo(_menuTop.gameObject, iTween.Hash("y", 50, "time", 0.5f, "islocal", true));
	}

	public void ShowMenu(){
		iTween.MoveTo(_menuTop.gameObject, iTween.Hash("y", -32.5f, "time", 0.5f, "islocal", true));
	}

	void Awake () {
		if(Instance == null){
			Instance = this;
		}else{
			// Destroys only this duplicate component, and the return skips moving the bars the
			// first instance owns.
			Destroy(this);
			return;
		}

		// Starts the bars off-screen, at the same spots HideUI and HideMenu tween them to.
		_buttonsBottom.transform.localPosition = new Vector3(0, -100, 0);
		_menuTop.transform.localPosition = new Vector3(0, 50, 0);
	}

	void Start(){

	}

	public void PauseGame(){

		// Ignored while already paused or before the game is ready.
		if(!CommonUI.isGamePaused && GeneralScript.Instance.gameReady){
			CommonUI.Instance.ShowPausePrompt();
		}

	}

	public void ReturnToMenu(){

		// "ReturnMenu" is the prefix of ReturnMenu_Confirm and ReturnMenu_Cancelled below, as
		// "Restart" is for the restart handlers.
		CommonUI.Instance.ShowConfirmPrompt("Return To Menu", "You Will Lose A life", gameObject, "ReturnMenu");

	}

	public void ReturnMenu_Confirm(){

		LivesManager.Instance.LoseLife();
		ScenePreloader.Instance.BeginLoadScene("Bedroom");

	}

	public void ReturnMenu_Cancelled(){
	}

	public void RestartLevel(){

		CommonUI.Instance.ShowConfirmPrompt("Restart Level", "You Will Lose A life", gameObject, "Restart");

	}

	public void Restart_Confirm(){
		
		LivesManager.Instance.LoseLife();
		ScenePreloader.Instance.BeginLoadScene("Levels");
		
	}

	public void Restart_Cancelled(){
	}

}
