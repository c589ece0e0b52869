/*
 * Shows the four powerup counts and runs the selector in which one of five buttons (four powerups
 * and a ballbag) sits enlarged in a centre slot while the rest sit small at their home positions.
 * The counts are read from PlayerManager every frame. SwitchToPowerup checks the gameplay state
 * and then hands off to SwitchToButton, which tweens the chosen button to the centre, swaps the
 * ballbag into that button's home slot, records the choice in _selected and tells SpawnScript
 * which powerup index is active. SwitchToNormal uses the same path but sets isExternal, so the
 * gameplay checks and the SpawnScript call are skipped. BallbagAdd and BallbagRemove add to a
 * shared pending amount and start at most one animation at a time; that animation wobbles the
 * ballbag, refreshes its count and fades in a floating +n or -n label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerupUI : MonoBehaviour
{
	/// <summary>
	/// Each of the five groups has a button, a background and a count label, plus a home position
	/// that Awake records and that the tweens send the button back to.
	/// </summary>
	public GameObject _btnPowerupA;
	public GameObject _bgPowerupA;
	public Text _txtPowerupA;
	Vector3 cPosition_powerupA;
	Vector3 cScale_powerupA;
	[Space]
	public GameObject _btnPowerupB;
	public GameObject _bgPowerupB;
	public Text _txtPowerupB;
	Vector3 cPosition_powerupB;
	Vector3 cScale_powerupB;
	[Space]
	public GameObject _btnPowerupC;
	public GameObject _bgPowerupC;
	public Text _txtPowerupC;
	Vector3 cPosition_powerupC;
	Vector3 cScale_powerupC;
	[Space]
	public GameObject _btnPowerupD;
	public GameObject _bgPowerupD;
	public Text _txtPowerupD;
	Vector3 cPosition_powerupD;
	Vector3 cScale_powerupD;
	[Space]
	public GameObject _btnBallbag;
	public GameObject _bgBallbag;
	public Text _txtBallbag;
	Vector3 cPosition_ballbag;
	Vector3 cScale_ballbag;
	[Space]
	public Selection _selected;
	public GameObject _current;
	public static PowerupUI Instance; 

	/// <summary>
	/// Set only by SwitchToNormal, so that SwitchToButton skips the gameplay checks and leaves
	/// SpawnScript untouched; it is cleared at the end of SwitchToButton.
	/// </summary>
	bool isExternal = false;

	#region Animation;
	[Space]
	public AudioClip _sfxPositive;
	public AudioClip _sfxNegative;
	public GameObject _vfxPositive;
	public Text _vfxText;
	public Color _colPositive;
	public Color _colNegative;
	Vector3 c_vfxText;
	/// <summary>
	/// _is_animating allows only one ballbag animation at a time; _quan holds the signed net change
	/// from BallbagAdd and BallbagRemove until that animation shows it and resets it to 0.
	/// </summary>
	bool _is_animating;
	int _quan;
	#endregion

	/// <summary>
	/// Scale that every button outside the centre slot is tweened to.
	/// </summary>
	Vector3 cScale_small = new Vector3(1.7f, 1.7f, 1.7f);

	public enum Selection
	{
		Normal = 0,
		A = 1,
		B = 2,
		C = 3,
		D = 4
	}

	/// <summary>
	/// Keeps only the first instance, then records each button's home local position and scale
	/// before any tween can move them. The swap animations use these as targets, so nothing may
	/// call SwitchToButton before Awake has run. The label's start position is kept so that each
	/// animation can put it back.
	/// </summary>
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}


		_current = _btnBallbag;
		_selected = Selection.Normal;

		cPosition_powerupA = _btnPowerupA.transform.localPosition;
		cPosition_powerupB = _btnPowerupB.transform.localPosition;
		cPosition_powerupC = _btnPowerupC.transform.localPosition;
		cPosition_powerupD = _btnPowerupD.transform.localPosition;
		cPosition_ballbag = _btnBallbag.transform.localPosition;
		cScale_powerupA = _btnPowerupA.transform.localScale;
		cScale_powerupB = _btnPowerupB.transform.localScale;
		cScale_powerupC = _btnPowerupC.transform.localScale;
		cScale_powerupD = _btnPowerupD.transform.localScale;
		cScale_ballbag = _btnBallbag.transform.localScale;

		c_vfxText = _vfxText.transform.localPosition;
		_vfxPositive.SetActive(false);
		_vfxText.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		// The labels are re-read every frame, so they follow any change in PlayerManager without
		// needing a notification.
		UpdatePowerupCounts();
	}

	void UpdatePowerupCounts()
	{
		_txtPowerupA.text = PlayerManager.Instance.StrawberryBlasts.ToString();
		_txtPowerupB.text = PlayerManager.Instance.StarBlast.ToString();
		_txtPowerupC.text = PlayerManager.Instance.LineBlast.ToString();
		_txtPowerupD.text = PlayerManager.Instance.UnicornBlast.ToString();
	}

	/// <summary>
	/// Does nothing when Normal is already selected. Because the target is the ballbag, none of
	/// SwitchToButton's early returns apply, so isExternal is always cleared again at its end.
	/// </summary>
	public void SwitchToNormal()
	{
		if (_selected != Selection.Normal)
		{
			isExternal = true;
			SwitchToButton(_btnBallbag);
		}
	}

	/// <summary>
	/// Player entry point. It returns without feedback unless the gun is idle, no bubbles are
	/// waiting, the queue has not been triggered and SpawnScript allows shooting.
	/// </summary>
	public void SwitchToPowerup(GameObject _button)
	{
		if (GameplayManager.Instance.GamePhase != GameplayManager._GamePhases.GunIdle)
		{
			return;
		}
		if (GameplayManager.Instance._waitingBubblesQueue.Count > 0)
		{
			return;
		}
		if (GameplayManager.Instance._queueTriggered)
		{
			return;
		}
		if (!SpawnScript.Instance.canShoot)
		{
			return;
		}
		SwitchToButton(_button);
	}

	/// <summary>
	/// The checks run in this order: the gameplay gates (skipped when isExternal), deselection, the
	/// shoot gate, then stock. Tweens start and the selection changes only after all of them pass.
	/// </summary>
	void SwitchToButton(GameObject _button)
	{
		if (!isExternal)
		{
			if (GameplayManager.Instance.GamePhase != GameplayManager._GamePhases.GunIdle)
			{
				return;
			}
			if (GameplayManager.Instance._waitingBubblesQueue.Count > 0)
			{
				return;
			}
			if (!SpawnScript.Instance.canShoot)
			{
				return;
			}
		}

		Debug.LogWarning("Bubble Switching; " + _button);

		// Pressing the powerup that is already selected becomes a switch back to the ballbag. For
		// example, with B selected, pressing B gives Selection.Normal and SetPowerup(0).
		if (_button == _btnPowerupA && _selected == Selection.A)
		{
			_button = _btnBallbag;
		}

		if (_button == _btnPowerupB && _selected == Selection.B)
		{
			_button = _btnBallbag;
		}

		if (_button == _btnPowerupC && _selected == Selection.C)
		{
			_button = _btnBallbag;
		}

		if (_button == _btnPowerupD && _selected == Selection.D)
		{
			_button = _btnBallbag;
		}

		if (_button != _btnBallbag && !SpawnScript.Instance.canShoot)
		{
			Debug.Log("Wakalakala");
			return;
		}

		// When none of that powerup is left, a prompt for the matching consumable is shown and the
		// current selection stays as it is.
		if (_button == _btnPowerupA && PlayerManager.Instance.StrawberryBlasts <= 0)
		{
			print("no 'A' left");
			CommonUI.Instance.ShowPowerupSingularPrompt(GlobalController.GetConsumerInfo(GlobalController.Consumables.PowerupA));
			return;
		}

		if (_button == _btnPowerupB && PlayerManager.Instance.StarBlast <= 0)
		{
			print("no 'B' left");
			CommonUI.Instance.ShowPowerupSingularPrompt(GlobalController.GetConsumerInfo(GlobalController.Consumables.PowerupB));
			return;
		}

		if (_button == _btnPowerupC && PlayerManager.Instance.LineBlast <= 0)
		{
			print("no 'C' left");
			CommonUI.Instance.ShowPowerupSingularPrompt(GlobalController.GetConsumerInfo(GlobalController.Consumables.PowerupC));
			return;
		}

		if (_button == _btnPowerupD && PlayerManager.Instance.UnicornBlast <= 0)
		{
			print("no 'D' left");
			CommonUI.Instance.ShowPowerupSingularPrompt(GlobalController.GetConsumerInfo(GlobalController.Consumables.PowerupD));
			return;
		}

		// A higher sibling index draws the chosen button above its neighbours while they cross
		// paths during the one-second tweens.
		_button.transform.SetSiblingIndex(10);


		// The centre slot is at local (0, 17, 0). The ballbag is enlarged to 3.5 there and a
		// powerup to 3.
		iTween.MoveTo(_button, iTween.Hash(
			"position", new Vector3(0, 17, 0),
			"time", 1,
			"islocal", true
		));
		if (_button == _btnBallbag)
		{
			iTween.ScaleTo(_button, iTween.Hash(
				"scale", new Vector3(3.5f, 3.5f, 3.5f),
				"time", 1,
				"islocal", true
			));
		} else
		{
			iTween.ScaleTo(_button, iTween.Hash(
				"scale", new Vector3(3f, 3f, 3f),
				"time", 1,
				"islocal", true
			));
		}
		

		// In each powerup branch, the chosen button's background shrinks to zero, the ballbag
		// takes that button's home slot at the small scale, and the other three powerups return
		// home small with their backgrounds restored to one. For example, choosing C sends the
		// ballbag to cPosition_powerupC while A, B and D go back to their own positions.
		if (_button == _btnPowerupA)
		{
			iTween.ScaleTo(_bgPowerupA, iTween.Hash(
				"scale", Vector3.zero,
				"time", 1,
				"islocal", true
			));
			iTween.MoveTo(_btnBallbag, iTween.Hash(
				"position", cPosition_powerupA,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnBallbag, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgBallbag, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupB, iTween.Hash(
				"position", cPosition_powerupB,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupB, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupB, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupC, iTween.Hash(
				"position", cPosition_powerupC,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupC, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupC, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupD, iTween.Hash(
				"position", cPosition_powerupD,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupD, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupD, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));
		}

		else if (_button == _btnPowerupB)
		{
			iTween.ScaleTo(_bgPowerupB, iTween.Hash(
				"scale", Vector3.zero,
				"time", 1,
				"islocal", true
			));
			iTween.MoveTo(_btnBallbag, iTween.Hash(
				"position", cPosition_powerupB,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnBallbag, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgBallbag, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupA, iTween.Hash(
				"position", cPosition_powerupA,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupA, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupA, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupC, iTween.Hash(
				"position", cPosition_powerupC,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupC, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupC, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupD, iTween.Hash(
				"position", cPosition_powerupD,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupD, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupD, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));
		}

		else if (_button == _btnPowerupC)
		{
			iTween.ScaleTo(_bgPowerupC, iTween.Hash(
				"scale", Vector3.zero,
				"time", 1,
				"islocal", true
			));
			iTween.MoveTo(_btnBallbag, iTween.Hash(
				"position", cPosition_powerupC,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnBallbag, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgBallbag, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupA, iTween.Hash(
				"position", cPosition_powerupA,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupA, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupA, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupB, iTween.Hash(
				"position", cPosition_powerupB,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupB, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupB, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupD, iTween.Hash(
				"position", cPosition_powerupD,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupD, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupD, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));
		}

		else if (_button == _btnPowerupD)
		{
			iTween.ScaleTo(_bgPowerupD, iTween.Hash(
				"scale", Vector3.zero,
				"time", 1,
				"islocal", true
			));
			iTween.MoveTo(_btnBallbag, iTween.Hash(
				"position", cPosition_powerupD,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnBallbag, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgBallbag, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupA, iTween.Hash(
				"position", cPosition_powerupA,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupA, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupA, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupB, iTween.Hash(
				"position", cPosition_powerupB,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupB, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupB, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupC, iTween.Hash(
				"position", cPosition_powerupC,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupC, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupC, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));
		}

		else if (_button == _btnBallbag)
		{
			// Choosing the ballbag hides its own background and sends all four powerups home,
			// which restores the starting layout.
			iTween.ScaleTo(_bgBallbag, iTween.Hash(
				"scale", Vector3.zero,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupA, iTween.Hash(
				"position", cPosition_powerupA,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupA, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupA, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupB, iTween.Hash(
				"position", cPosition_powerupB,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupB, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupB, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupC, iTween.Hash(
				"position", cPosition_powerupC,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupC, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupC, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));

			iTween.MoveTo(_btnPowerupD, iTween.Hash(
				"position", cPosition_powerupD,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_btnPowerupD, iTween.Hash(
				"scale", cScale_small,
				"time", 1,
				"islocal", true
			));
			iTween.ScaleTo(_bgPowerupD, iTween.Hash(
				"scale", Vector3.one,
				"time", 1,
				"islocal", true
			));
		}



		// The selection is set only here, after the tweens have started. SpawnScript gets the new
		// index only for player choices, never for switches made through SwitchToNormal.
		if (_button == _btnPowerupA)
		{
			_selected = Selection.A;
			if (!isExternal)
			{
				SpawnScript.Instance.SetPowerup(1);
			}			
		}
		if (_button == _btnPowerupB)
		{
			_selected = Selection.B;
			if (!isExternal)
			{
				SpawnScript.Instance.SetPowerup(2);
			}
		}
		if (_button == _btnPowerupC)
		{
			_selected = Selection.C;
			if (!isExternal)
			{
				SpawnScript.Instance.SetPowerup(3);
			}
		}
		if (_button == _btnPowerupD)
		{
			_selected = Selection.D;
			if (!isExternal)
			{
				SpawnScript.Instance.SetPowerup(4);
			}
		}
		if (_button == _btnBallbag)
		{
			_selected = Selection.Normal;
			if (!isExternal)
			{
				SpawnScript.Instance.SetPowerup(0);
			}
		}
		// Clearing the flag makes the next call behave as a player choice again.
		isExternal = false;
	}

	#region Animations
	/// <summary>
	/// Adds to the pending amount. If no animation is running, it starts one with the positive
	/// sound and effect. Calls made during an animation only increase the amount that animation
	/// will show.
	/// </summary>
	public void BallbagAdd(int _additional)
	{
		_quan += _additional;
		if (_is_animating)
		{
			return;
		}
		
		_is_animating = true;
		StartCoroutine(Anim_BallbagAdd());
		AudioManager.Instance.PlaySFX(_sfxPositive, 0.8f, 1f);
		_vfxPositive.SetActive(true);
	}

	/// <summary>
	/// Subtracts the magnitude of its argument, so BallbagRemove(5) and BallbagRemove(-5) both
	/// lower the pending amount by 5. It runs the same animation with the negative sound and
	/// without the positive effect.
	/// </summary>
	public void BallbagRemove(int _removal)
	{
		_quan -= Mathf.Abs(_removal);
		if (_is_animating)
		{
			return;
		}
		_is_animating = true;
		StartCoroutine(Anim_BallbagAdd());
		AudioManager.Instance.PlaySFX(_sfxNegative, 0.8f, 1f);
	}

	/// <summary>
	/// Lets callers wait until the wobble is done and the pending amount has been cleared.
	/// </summary>
	public bool IsAnimating()
	{
		return _is_animating;
	}

	/// <summary>
	/// If a powerup is selected, it first switches back to the ballbag and waits 0.5 s of that
	/// one-second swap. The wobble then scales the ballbag to 1.3 times its current scale over 0.3
	/// s while rotating it to -15 and +15 degrees twice, 0.15 s per step. It then straightens the
	/// ballbag in 0.075 s and restores the scale recorded in Awake.
	/// </summary>
	IEnumerator Anim_BallbagAdd()
	{
		if (_selected != Selection.Normal)
		{
			SwitchToNormal();
			yield return new WaitForSeconds(0.5f);
		}
		

		// The label is hidden and returned to its recorded start position before it is shown again
		// below.
		_vfxText.gameObject.SetActive(false);
		_vfxText.transform.localPosition = c_vfxText;

		float _time = 0.15f;
		float _cycles = 2;
		float _angle = 15;


		iTween.ScaleTo(_btnBallbag.gameObject, iTween.Hash(
			"scale", _btnBallbag.transform.localScale * 1.3f,
			"time", _time * _cycles,
			"easetype", "linear"
		));

		for (int i = 0 ; i < _cycles; i++)
		{
			iTween.RotateTo(_btnBallbag.gameObject, iTween.Hash(
			"z", -_angle,
			"time", _time,
			"easetype", "linear"
			));
			yield return new WaitForSeconds(_time);

			iTween.RotateTo(_btnBallbag.gameObject, iTween.Hash(
				"z", _angle,
				"time", _time,
				"easetype", "linear"
			));
			yield return new WaitForSeconds(_time);
		}

		iTween.RotateTo(_btnBallbag.gameObject, iTween.Hash(
			"z", 0,
			"time", _time / 2,
			"easetype", "linear"
		));
		iTween.ScaleTo(_btnBallbag.gameObject, iTween.Hash(
			"scale", cScale_ballbag,
			"time", _time,
			"easetype", "easeOutBack"
		));

		// The count shown comes from GameplayManager's remaining bubbles, not from _quan, which
		// only feeds the floating label.
		_txtBallbag.text = GameplayManager.Instance.GetRemainingBubbles().ToString();

		iTween.PunchScale(_txtBallbag.gameObject, iTween.Hash(
			"amount", new Vector3(0.3f, 0.3f, 0.3f),
			"time", 0.5f
		));

		// _quan is read at this point, so all amounts added before it are shown together. Zero or
		// less takes the negative branch, so a net of 0 shows as -0. For example, BallbagAdd(3)
		// followed by BallbagRemove(5) shows -2 in the negative colour.
		if (_quan > 0)
		{
			_vfxText.text = "+" + _quan;
			_vfxText.color = _colPositive;
			_vfxText.gameObject.GetComponent<OnEnableFX_Move>()._moveTo = new Vector3(0, 5, 0);
		} else
		{
			_vfxText.text = "-" + Mathf.Abs(_quan);
			_vfxText.color = _colNegative;
			_vfxText.gameObject.GetComponent<OnEnableFX_Move>()._moveTo = new Vector3(0, 30, 0);
		}		
		_vfxText.gameObject.SetActive(true);
		// Alpha is set back to 1 because the previous fade left it at 0. ValueTo then lowers it
		// over one second by calling iTween_OnUpdate_TextFade by name on this object, so renaming
		// that method breaks the fade.
		iTween_OnUpdate_TextFade(1);

		iTween.ValueTo(_vfxText.gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 1f,
			"onupdatetarget", gameObject,
			"onupdate", "iTween_OnUpdate_TextFade"
		));

		// The flag and amount are released after 0.5 s while the fade is still running. Any amount
		// added between the label step and this reset is cleared without being shown.
		yield return new WaitForSeconds(0.5f);

		_vfxPositive.SetActive(false);
		_quan = 0;
		_is_animating = false;
		yield break;
	}

	/// <summary>
	/// Keeps the label's colour and changes only its alpha to the tweened value.
	/// </summary>
	public void iTween_OnUpdate_TextFade(float _value)
	{
		var _color = _vfxText.color;
		_color = new Color(_color.r, _color.g, _color.b, _value);
		_vfxText.color = _color;
	}
	#endregion
}
