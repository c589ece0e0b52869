/*
 * Drives the in-game top bar once the game is ready. A score bar fills toward the three-star score
 * and lights the star icons, and a progress display is chosen by level type. Pop-all levels show
 * bubbles popped, boss levels show hits dealt, and release levels show a freed-over-total count.
 * Awake shifts the panel on devices with a screen bar, and Start stores the height that
 * GetYCoordinate returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenuUI : MonoBehaviour {
	
	public static GameMenuUI Instance;

	float _yAxis;

	public GameObject _barScoreContainer;
	public Image _barScoreFill;
	public Image[] _barScoreStars;
	public Text _txtScore;
	public GameObject _barBottom; 
	public Camera uiCam;
	[Space]
	public GameObject _barProgressContainer;
	public Image _barProgressFill;
	public GameObject _barReleaseContainer;
	public Text _barReleaseText;

	void Awake () {

		// Later instances leave Instance unchanged but stay active.
		if(Instance == null){
			Instance = this;
		}

		if(Common.DeviceHasScreenBar()){
			transform.localPosition = new Vector3(0, transform.localPosition.y - 30, 0); // -30 is to offset the position of the menu for app
		}else{
			transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
		}

	}
	
	void Start(){
		
		Vector3[] v = new Vector3[4];
		// GetWorldCorners fills the corners as bottom-left, top-left, top-right, bottom-right, so
		// v[2] is the top-right corner; _yAxis is its height above the bottom bar.
		GeneralScript.Instance.screenSpace.GetWorldCorners(v);
		Vector3 _topRight = Camera.main.ScreenToWorldPoint( new Vector2(v[2].x, v[2].y) );
		_yAxis = _topRight.y - _barBottom.transform.position.y;
		
	}

	public float GetYCoordinate() {
		return _yAxis;
	}

	void LateUpdate(){
        
		if(!GeneralScript.Instance.gameReady){
			return;
		}

		UpdateScoreBar();
		UpdateProgressBar();

	}

	void UpdateScoreBar(){

		int _s1 = GeneralScript.Instance.scoreOneStar;
		int _s2 = GeneralScript.Instance.scoreTwoStar;
		int _s3 = GeneralScript.Instance.scoreThreeStar;

		int _current = GeneralScript.Instance.GetScore();

		float _fill;
		// The bar's first half fills up to the two-star score and its second half between the two-
		// and three-star scores. With those scores at 1000 and 2000, a score of 500 targets a fill
		// of 0.25 and a score of 1500 targets 0.75.
		if(_current <= _s2){
			_fill = (float) _current / _s2; // 0 to 1 (for first star)
		}else{
			float _normalized = ((float) _current - _s2) / ((float) _s3 - _s2); // (0 to 1)
			_fill = 1 + _normalized; // (1 to 2)
		}

		// 0,1 to 0,2
		if(_fill > 0){
			// Lerp moves the fill a fraction of the way each frame instead of jumping to the
			// target.
			_barScoreFill.fillAmount = Mathf.Lerp(_barScoreFill.fillAmount, _fill/2, Time.deltaTime * 5);
		}else{
			_barScoreFill.fillAmount = 0;
		}
		
		// Text Score
		_txtScore.text = _current.ToString("n0");
		// Stars are only ever set white here, never reset.
		if(_current >= _s1) _barScoreStars[0].color = Color.white;
		if(_current >= _s2) _barScoreStars[1].color = Color.white;
		if(_current >= _s3) _barScoreStars[2].color = Color.white;

	}
	
	void UpdateProgressBar(){

		if(LevelManager.Instance.GameModeType == GeneralScript.GameMode.PopAllBubbles && LevelManager.Instance.BossType == BossController.BossType.None){

			_barProgressContainer.SetActive(true);
			_barReleaseContainer.SetActive(false);

			int _max = LevelManager.Instance.NumberOfBubbles();
			// Bubbles popped are the level's starting bubbles minus those left in the grid: 50
			// with 20 left gives 30, a fill of 0.6.
			int _current = _max - InGameGrid.Instance.GetGridCount();

			float _fill = (float) _current / _max;
			if (_fill > 0) {

				_barProgressFill.fillAmount = Mathf.Lerp (_barProgressFill.fillAmount, _fill, Time.deltaTime * 5);

			} else {

				_barProgressFill.fillAmount = 0;

			}

		}else if(LevelManager.Instance.BossType != BossController.BossType.None){

			// Boss levels take this branch whatever the game mode, filling by hits dealt out of
			// BossMaxHits.
			_barProgressContainer.SetActive(true);
			_barReleaseContainer.SetActive(false);
			
			int _max = LevelManager.Instance.BossMaxHits;
			int _current = _max - BossController.Instance.GetHealth();
			
			float _fill = (float) _current / _max;
			
			if (_fill > 0) {
				
				_barProgressFill.fillAmount = Mathf.Lerp (_barProgressFill.fillAmount, _fill, Time.deltaTime * 5);
				
			} else {

				_barProgressFill.fillAmount = 0;

			}
			
		}else if (LevelManager.Instance.GameModeType == GeneralScript.GameMode.ReleaseAllTrapped && LevelManager.Instance.BossType == BossController.BossType.None){

			_barProgressContainer.SetActive(false);
			_barReleaseContainer.SetActive(true);

			// Destroyed entries are removed, and setting i to -1 restarts the scan from 0 after
			// the increment.
			for(int i = 0; i < GeneralScript.Instance.TrappedBubbles.Count; i++){
				if(GeneralScript.Instance.TrappedBubbles[i] == null){
					GeneralScript.Instance.TrappedBubbles.RemoveAt(i);
					i = -1;
				}
			}

			int _max = GeneralScript.Instance.MaxTrapped;
			int _current = _max - GeneralScript.Instance.TrappedBubbles.Count;

			_barReleaseText.text = _current.ToString() + "/" + _max.ToString();

		}
		
	}

}
