/*
 * Shows a tutorial arrow that steps through four groups of objects, one per second, and rotates
 * this transform toward an angle from the directions table. Anim_Rotate stores each step in
 * currentIndex and then starts Rotate, which reads directions[currentIndex]. Setting _rotate makes
 * Update pick a different random index and rotate to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tut_ArrowChange : MonoBehaviour {

	public GameObject[] _one;
	public GameObject[] _two;
	public GameObject[] _three;
	public GameObject[] _four;

	int currentIndex = 0;
	public bool _rotate;
	/// <summary>
	/// Angles in degrees, filled in Start, stepping by 60 from 180 down to -180.
	/// </summary>
	int[] directions = new int[7];

	void AllOff()
	{
		for (int a = 0; a < _one.Length; a++)
		{
			_one[a].SetActive(false);
		}

		for (int a = 0; a < _two.Length; a++)
		{
			_two[a].SetActive(false);
		}

		for (int a = 0; a < _three.Length; a++)
		{
			_three[a].SetActive(false);
		}

		for (int a = 0; a < _four.Length; a++)
		{
			_four[a].SetActive(false);
		}
	}

	IEnumerator Anim_Rotate()
	{
		int _index = 0;

		while (true)
		{
			AllOff();
			// Rotate reads currentIndex at the moment it starts, so the index must be set before
			// the coroutine is started.
			currentIndex = _index;
			StartCoroutine(Rotate());

			if (_index == 0)	// One
			{
				for (int a = 0; a < _one.Length; a++)
				{
					_one[a].SetActive(true);
				}
			}

			if (_index == 1)	// Two
			{
				for (int a = 0; a < _two.Length; a++)
				{
					_two[a].SetActive(true);
				}
			}

			if (_index == 2)	// Three
			{
				for (int a = 0; a < _three.Length; a++)
				{
					_three[a].SetActive(true);
				}
			}

			if (_index == 3)	// Four
			{
				for (int a = 0; a < _four.Length; a++)
				{
					_four[a].SetActive(true);
				}
			}

			yield return new WaitForSeconds(1f);
			_index++;
			// Steps 4 and 5 match no group, so after AllOff nothing is shown for those two
			// seconds, while the rotation still runs.
			if (_index > 5)
			{
				_index = 0;
			}
		}
	}

	// Use this for initialization
	void Start () 
	{

		directions[0] = 180;
		directions[1] = 120;
		directions[2] = 60;
		directions[3] = 0;
		directions[4] = -60;
		directions[5] = -120;
		directions[6] = -180;

		StartCoroutine(Anim_Rotate());
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_rotate)
		{
			GetRandomPosition();
			// Cleared so that one toggle of the flag causes exactly one change.
			_rotate = false;
		}
	}

	/* -------------------------------------- */
	// Try to get a random position and direction - for variation
	void GetRandomPosition ()
	{
		int _current = currentIndex;
		// Pick again while same as current
		while (currentIndex == _current)
		{
			// The integer Range excludes its upper bound, so this picks from 0 to 5. It keeps
			// drawing until the result differs from the previous index.
			currentIndex = Random.Range(0, 6);
		}
		StartCoroutine(Rotate());
	}

	IEnumerator Rotate()
			{
		// Forward stays along +z. The up vector is (0,1) passed through SpawnScript.RotateVector
		// with the table angle.
		var lookRotation = Quaternion.LookRotation(new Vector3(0, 0, 1), SpawnScript.RotateVector(new Vector2(0, 1), directions[currentIndex]));
		var start = transform.rotation;
		var startTime = Time.time;
		var progress = 0.0f;

		while (progress < 1.0f) {
			// Progress reaches 1 after 0.5 s; for example, 0.25 s in gives a halfway slerp. Slerp
			// clamps its parameter, so any overshoot lands exactly on the target.
			progress = (Time.time - startTime) / 0.5f;
			transform.rotation = Quaternion.Slerp(start, lookRotation, progress);
			yield return null;
		}
	}

}
