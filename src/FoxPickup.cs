/*
 * Animates a freed bubble being collected: a fox object matching the bubble's colour flies in to
 * where the bubble was, picks up a small container and flies off to the other side. Initiate
 * starts the sequence and puts the bubble in the gameplay waiting queue. A coroutine enables
 * homing after half a second, and FixedUpdate then moves this object onto the container. On
 * arrival it starts the exit flight, and WaitAndKill or the iTween completion callback releases
 * and destroys the bubble. The flags _allow_pickup and _allow_exit track the phase: homing, exit,
 * then idle once both are false.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class FoxPickup : MonoBehaviour {

	public SkeletonAnimation _drone;
	Rigidbody2D _rigid;
	public Vector3 _flyIn, _flyOut;
	[Space]
	public GameObject _blue;
	public GameObject _green, _orange, _pink, _purple, _red, _yellow;
	public GameObject _container;

	GameObject _fox;
	BubbleBaseScript _base;

	[Space]
	bool _allow_pickup;
	bool _allow_exit;

	public AudioClip _sfxPop;
	public AudioClip _sfxFly;
	public AudioClip _sfxCollect;
	public AudioClip _sfxLeave;

	public GameObject _pop;

	/// <summary>
	/// Makes FixedUpdate give the container one random upward push on its first step.
	/// </summary>
	bool force = true;
	/// <summary>
	/// Tween duration for homing onto the container; FixedUpdate lowers it by 0.5 per second, so
	/// the approach speeds up the longer it takes.
	/// </summary>
	float _speed = 1;

	void Awake() {
		AllOff();
	}

	void AllOff() {
		_blue.SetActive(false);
		_green.SetActive(false);
		_orange.SetActive(false);
		_pink.SetActive(false);
		_purple.SetActive(false);
		_red.SetActive(false);
		_yellow.SetActive(false);
	}

	/// <summary>
	/// Reads _base rather than the argument, so _base must be set first, as Initiate does; any
	/// colour not listed falls back to the blue object.
	/// </summary>
	GameObject GetFoxObject(BubbleBaseScript _b) {

		if (_base.actualColour == Common.LibraryColours.Blue) return _blue;
		if (_base.actualColour == Common.LibraryColours.Green) return _green;
		if (_base.actualColour == Common.LibraryColours.Orange) return _orange;
		if (_base.actualColour == Common.LibraryColours.Pink) return _pink;
		if (_base.actualColour == Common.LibraryColours.Purple) return _purple;
		if (_base.actualColour == Common.LibraryColours.Red) return _red;
		if (_base.actualColour == Common.LibraryColours.Yellow) return _yellow;
		return _blue;
	}

	public void Initiate(GeneralScript.Groups _group, BubbleBaseScript _b) {
		GameplayManager.Instance.AddSpecialToWaitingQueue(_b);
		_base = _b;
		_base.popping = true;

        float _v = UnityEngine.Random.Range (0.9f, 1.1f);
        AudioManager.Instance.PlaySFX (_sfxPop, 1f, _v);

		_fox = GetFoxObject(_b);
		_fox.SetActive(true);

		// Example: with the camera at y 2, rolls of 6 and 5 give a fly-in point of (5, 8, 0) and a
		// fly-out point of (-5, 8, 0), mirrored across x = 0.
		float _y = Random.Range(4f, 7f) + Camera.main.transform.position.y;
		float _x = Random.Range(4f, 6f);
		_flyIn = new Vector3 (_x, _y, 0);
		_flyOut = new Vector3(- _x, _y, 0);
		this.transform.position = _flyIn;

		// This body receives the push in FixedUpdate and is destroyed once the fox reaches the
		// container.
		_rigid = _container.gameObject.GetComponent<Rigidbody2D> ();

		iTween.ScaleTo(_base.gameObject, Vector3.zero, 0.5f);
		// Detaches the container so it stays where the bubble was while this object flies in; it
		// is reattached under this object on pickup.
		_container.transform.SetParent(this.transform.parent);
		_container.transform.position = _base.transform.position;
		_container.transform.localScale = Vector3.zero;
		iTween.ScaleTo(_container.gameObject, iTween.Hash("scale", new Vector3(0.12f, 0.12f, 0.12f), "time", 0.5f, "islocal", true));

		_drone.transform.localScale = new Vector3 (0.12f, 0.12f, 0.12f);

		StartCoroutine (MoveToFox());

	}

	IEnumerator MoveToFox() {
		// Matches the 0.5 s scale tweens started in Initiate before homing begins.
		yield return new WaitForSeconds(0.5f);

		_allow_pickup = true;

		_pop.SetActive(true);

        float _r = UnityEngine.Random.Range (1.3f, 1.7f);
        AudioManager.Instance.PlaySFX (_sfxFly, 0.5f, _r);
	}

	void Update() {

		_pop.SetActive(true);
		if (_base != null) {
			_pop.transform.position = _base.transform.position;
		}
	}

	void FixedUpdate() {
		if (force) {
			// The integer overload of Random.Range gives a sideways force from -10 to 9.
			_rigid.AddForce(new Vector2(Random.Range(-10, 10), 50));
			force = false;
		}

		if (_allow_pickup && !_allow_exit) {
			Vector3 _goal = _container.transform.position;
			iTween.MoveUpdate (this.gameObject, iTween.Hash ("position", _goal, "time", _speed, "islocal", true));

			_speed -= Time.deltaTime * 0.5f;

			float d = Vector3.Distance (transform.position, _goal);
			// Within 0.2 units counts as reached: physics stops and the container is parented
			// here, so it is carried away with this object.
			if (d < 0.2f) {
				_rigid.simulated = false;
				Destroy (_rigid);
				_container.transform.SetParent (this.transform);
				_allow_exit = true;
                _allow_pickup = false;

                AudioManager.Instance.PlaySFX (_sfxCollect, 0.5f, 1f);
			}

		}

		if (!_allow_pickup && _allow_exit) {
			Vector3 _goal = _flyOut;
			iTween.MoveTo(this.gameObject, iTween.Hash("position", _goal, "time", 1.5f, "easetype", "linear", "oncompletetarget", this.gameObject, "oncomplete", "iTween_OnComplete_Fox"));
			// Clearing _allow_exit with _allow_pickup already false means this branch runs once
			// and neither branch runs again.
			_allow_exit = false;

			float _r = Random.Range(0.9f, 1.2f);
			AudioManager.Instance.PlaySFX(_sfxLeave, 0.5f, _r);

			// Ends the pickup 0.5 s into the 1.5 s exit flight rather than waiting for it to
			// arrive.
			StartCoroutine(WaitAndKill());

        }
	}

	IEnumerator WaitAndKill() {
		yield return new WaitForSeconds(0.5f);
		iTween_OnComplete_Fox();
	}

	public void iTween_OnComplete_Fox() {
		GameplayManager.Instance.RemoveSpecialFromWaitingQueue (_base);

        if (_base != null) {
            _base.Destroyed();
        }
	}

}
