/*
 * Makes the object twinkle while active: after a short random delay it spins 90 degrees, grows to
 * full size and shrinks back, then waits a longer random delay before repeating. Re-enabling
 * resets the scale and starts the loop again.
 */
using UnityEngine;
using System.Collections;

public class TwinkleFX : MonoBehaviour {

	public float _inMinDelay = 0.5f;
	public float _inMaxDelay = 1.5f;
	public float _outMinDelay = 3.5f;
	public float _outMaxDelay = 6f;

	void OnEnable(){
		transform.localScale = Vector3.zero;
		StartCoroutine(PlayAnim());
	}

	IEnumerator PlayAnim(){

		while (gameObject.activeInHierarchy) {
			yield return new WaitForSeconds (Random.Range (_inMinDelay, _inMaxDelay));
			transform.localScale = Vector3.zero;
			iTween.RotateAdd (gameObject, iTween.Hash ("z", 90, "time", 2f, "islocal", true, "easetype", "linear"));
			iTween.ScaleTo (gameObject, iTween.Hash ("scale", Vector3.one, "time", 1));
			yield return new WaitForSeconds (0.5f);
			iTween.ScaleTo (gameObject, iTween.Hash ("scale", Vector3.zero, "time", 1));
			yield return new WaitForSeconds (Random.Range (_outMinDelay, _outMaxDelay));
		}

	}

}
