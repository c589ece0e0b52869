/*
 * Snaps a horizontal row of chapter buttons. Every frame it measures each button's world x
 * distance from _center, grows the nearest one and shrinks the others. Unless the pointer is held
 * or the scroll is moving fast, it eases the panel's anchored x toward that button's slot. When
 * enabled, it jumps to the player's current chapter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScrollSnap : MonoBehaviour
{
	public RectTransform ScrollPanel;
	public Button[] _Bttn;
	public RectTransform _center;
	public ScrollRect _RectPanel;
	float[] _distance;
	int bttnDistance;
	int minButtonNum;
	bool isRunning = false;

	Vector3 scale = new Vector3(0.0085f, 0.0085f, 0.0085f);

	public static ScrollSnap Instance;
	// Use this for initialization
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	private void OnEnable()
	{
		int _currentChapter = PlayerManager.Instance.GetCurrentPlayerChapterLevel().chapter;
		SnapToIndex(_currentChapter);
	}

	public void SnapToIndex(int _index)
	{
		print("scroll; snapping to index " + _index);
		// Maps a chapter index to a normalised scroll value: with 5 buttons, index 2 gives 0.5.
		_RectPanel.horizontalNormalizedPosition = (1f / (_Bttn.Length - 1)) * _index;
	}

	/// <summary>
	/// Assumes at least two evenly spaced buttons, because the gap between the first two anchored x
	/// values is used as the step for every index. For example, buttons at 0 and 800 give 800, so
	/// index 2 snaps toward -1600.
	/// </summary>
	void Start()
	{
		_distance = new float[_Bttn.Length];

		//Might be an issue if screen size is different. Recommended not to change screen resolution.

		bttnDistance = (int)Mathf.Abs(_Bttn[1].GetComponent<RectTransform>().anchoredPosition.x - _Bttn[0].GetComponent<RectTransform>().anchoredPosition.x);

	}

	void Update()
	{

		for (int i = 0; i < _Bttn.Length; i++)
		{
			// Both in world space, so the closest button is the one nearest the centre.
			_distance[i] = Mathf.Abs(_center.position.x - _Bttn[i].transform.position.x);
		}

		// On a tie, the later index wins because the loop keeps overwriting minButtonNum, and each
		// tied index also runs ScaleUpAndScaleDown.
		float minDistance = Mathf.Min(_distance);

		for (int a = 0; a < _Bttn.Length; a++)
		{

			if (minDistance == _distance[a])
			{
				minButtonNum = a;
				ScaleUpAndScaleDown(a);

			}
		}

		// While the pointer is held, the panel follows the drag and no snapping is applied.
		if(Input.GetButton("Fire1"))
		{
			return;
		}

		if (!isRunning)
		{
			LerpToTargetPosition(minButtonNum * -bttnDistance);
		}
	}

	void LerpToTargetPosition(int pos)
	{
		// Moves a share of the remaining gap each frame, about 8% at 60 frames per second, so the
		// panel eases in and only approaches the target.
		float newX = Mathf.Lerp(ScrollPanel.anchoredPosition.x, pos, Time.deltaTime * 5f);
		Vector2 newPosition = new Vector2(newX, ScrollPanel.anchoredPosition.y);
		ScrollPanel.anchoredPosition = newPosition;
	}

	/// <summary>
	/// Snapping is suspended while the horizontal velocity exceeds 250 and resumes once the scroll
	/// slows below it.
	/// </summary>
	public void Onvaluechange()
	{
		if (Mathf.Abs(_RectPanel.velocity.x) > 250)
		{
			isRunning = true;
		}
		else
		{
			isRunning = false;
		}

	}

	/// <summary>
	/// Each frame adds scale plus about half the frame time's share of the gap between the current
	/// scale and scale. At 60 fps near 1, that is roughly 0.017, applied until the centred button
	/// passes 1 or until another button drops below 0.85.
	/// </summary>
	void ScaleUpAndScaleDown(int index)
	{
		for (int i = 0; i < _Bttn.Length; i++)
		{
			if (i == index)
			{
				if (_Bttn[i].GetComponent<RectTransform>().localScale.x <= 1)
				{
					_Bttn[i].GetComponent<RectTransform>().localScale = _Bttn[i].GetComponent<RectTransform>().localScale + Vector3.Lerp(scale, _Bttn[i].GetComponent<RectTransform>().localScale, Time.deltaTime * 0.5f);
				}
				if (!Input.GetButton("Fire1"))
				{
					// OnSpotlightActive runs on every frame that the centred button is not being
					// dragged. OnSpotlightDeactive runs only on frames where a button is still
					// shrinking.
					_Bttn[i].GetComponent<ChapterSelectionButton>().OnSpotlightActive();
				}
			}
			else
			{
				if (_Bttn[i].GetComponent<RectTransform>().localScale.x >= 0.85f)
				{
					_Bttn[i].GetComponent<RectTransform>().localScale = _Bttn[i].GetComponent<RectTransform>().localScale - Vector3.Lerp(scale, _Bttn[i].GetComponent<RectTransform>().localScale, Time.deltaTime * 0.5f);
					_Bttn[i].GetComponent<ChapterSelectionButton>().OnSpotlightDeactive();
				}
			}
		}

	}

}
