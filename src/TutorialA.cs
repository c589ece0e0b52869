/*
 * Runs a looping aim-and-fire tutorial. Anim_Restart resets the shadows, line, aimer and ball
 * scales, then chains to Anim_Aim, Anim_Fire and Anim_PopSequence, which starts Anim_Restart
 * again. While _target is set, Update eases the aimer toward it and raycasts from the ball being
 * fired along the aim line, showing whichever shadow image it hits. The line always spans from
 * that ball to the aimer, and the hand taps down for aiming and up for firing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialA : MonoBehaviour {

	public Transform _ballToFire;
	Vector3 cPos_ballToFire;		// stores the star's start position
	public Transform _ballA;
	public Transform _ballB;
	public Transform _ballC;
	public Transform _ballD;
	public Transform _ballE;
	/// <summary>
	/// While this is null, Update skips moving the aimer and checking the shadows.
	/// </summary>
	Transform _target;

	public HandFollowAimer _hand;

	public LineRenderer _line;

	public Transform _aimer;

	public Image _shadowA;
	public Image _shadowB;
	public Image _shadowC;

	// Use this for initialization
	void OnEnable()
	{
		StartCoroutine(Anim_Restart());
	}
		
    public void Shutdown()
    {
        gameObject.SetActive(false);
    }

	/* -------------------------------------- */
	IEnumerator Anim_Restart()
	{
		_shadowA.enabled = false;
		_shadowB.enabled = false;
		_shadowC.enabled = false;

		_line.enabled = false;

		_target = null;

		// The aimer starts at ball A on every loop.
		_aimer.transform.position = _ballA.transform.position;

		yield return new WaitForSeconds(0.6f);

		// Captured once, after the 0.6 s wait, with zero meaning "not yet stored", so later loops
		// put the ball back at its first recorded position.
		if (cPos_ballToFire == Vector3.zero) {
			cPos_ballToFire = _ballToFire.transform.position;
		}

		// Reset balls
		_ballA.transform.localScale = Vector3.one;
		_ballB.transform.localScale = Vector3.one;
		_ballC.transform.localScale = Vector3.one;
		_ballD.transform.localScale = Vector3.one;
		_ballE.transform.localScale = Vector3.one;
		_ballToFire.transform.localScale = Vector3.one;
		_ballToFire.transform.position = cPos_ballToFire;

		StartCoroutine(Anim_Aim());
	}

	/* -------------------------------------- */
	IEnumerator Anim_Aim()
	{
		_hand.TapDown();
		_line.enabled = true;

		int _count = 0;

		// Two sweeps between ball A and ball D, one second at each, give four seconds of aiming.
		while( _count < 2)
		{
			_target = _ballA;
			yield return new WaitForSeconds(1f);
			_target = _ballD;
			yield return new WaitForSeconds(1f);
			_count++;
		}

		StartCoroutine(Anim_Fire());
	}

	/* -------------------------------------- */
	IEnumerator Anim_Fire()
	{
		_hand.TapUp();
		_line.enabled = false;
	
		// Hit the ball
		iTween.MoveTo(_ballToFire.gameObject, iTween.Hash("position", _shadowC.transform.position, "time", 0.5f, "easetype", "linear"));
		// This wait matches the 0.5 s linear move to shadow C, so the pops start on arrival.
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Anim_PopSequence());
	}

	IEnumerator Anim_PopSequence()
	{
		float _t = 0.35f;
		float _d = 4;

		iTween.ScaleTo(_ballToFire.gameObject, iTween.Hash("scale", Vector3.zero, "time", _t, "easetype", "easeInBack"));
		// Each pop starts 0.35 / 4 = 0.0875 s after the previous one, so the 0.35 s shrinks
		// overlap. After ball E there is a 1 s pause before the restart.
		yield return new WaitForSeconds(_t / _d);
		iTween.ScaleTo(_ballC.gameObject, iTween.Hash("scale", Vector3.zero, "time", _t, "easetype", "easeInBack"));
		yield return new WaitForSeconds(_t / _d);
		iTween.ScaleTo(_ballD.gameObject, iTween.Hash("scale", Vector3.zero, "time", _t, "easetype", "easeInBack"));
		yield return new WaitForSeconds(_t / _d);
		iTween.ScaleTo(_ballB.gameObject, iTween.Hash("scale", Vector3.zero, "time", _t, "easetype", "easeInBack"));
		yield return new WaitForSeconds(_t / _d);
		iTween.ScaleTo(_ballA.gameObject, iTween.Hash("scale", Vector3.zero, "time", _t, "easetype", "easeInBack"));
		yield return new WaitForSeconds(_t / _d);
		iTween.ScaleTo(_ballE.gameObject, iTween.Hash("scale", Vector3.zero, "time", _t, "easetype", "easeInBack"));
		yield return new WaitForSeconds(1f);

		StartCoroutine(Anim_Restart());
	}

	// Update is called once per frame
	void Update ()
	{
		Vector3 _pos = _aimer.position;

		_line.SetPosition(0, _ballToFire.transform.position);
		_line.SetPosition(1, _pos);

		if (_target == null)
		{
			return;
		}

		// MoveUpdate with time 2 eases the aimer toward the target each frame instead of jumping
		// to it.
		iTween.MoveUpdate(_aimer.gameObject, _target.position, 2);

		RaycastHit _hit;
		// The ray starts at the ball, passes through the aimer and continues beyond it, stopping
		// at the first collider it hits.
		Vector3 _direction = _aimer.position - _ballToFire.position;
		if (Physics.Raycast(_ballToFire.position, _direction, out _hit))
		{
			Debug.DrawLine(_ballToFire.position, _hit.point);

			// Each shadow is shown only when its own object is the collider that was hit, so at
			// most one shadow is on.
			if (_hit.collider.gameObject == _shadowA.gameObject)
			{
				_shadowA.enabled = true;
			}
			else
			{
				_shadowA.enabled = false;
			}

			if (_hit.collider.gameObject == _shadowB.gameObject)
			{
				_shadowB.enabled = true;
			}
			else
			{
				_shadowB.enabled = false;
			}

			if (_hit.collider.gameObject == _shadowC.gameObject)
			{
				_shadowC.enabled = true;
			}
			else
			{
				_shadowC.enabled = false;
			}
		}
		else
		{
			// When nothing is hit, all three shadows are hidden.
			_shadowA.enabled = false;
			_shadowB.enabled = false;
			_shadowC.enabled = false;
		}
	}
}
