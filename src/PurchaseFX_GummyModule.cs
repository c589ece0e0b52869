/*
 * Animates one purchased gummy or life icon. After _wait seconds it stops physics and flies to
 * _target over 2 seconds, then shrinks along with its first child and grandchild. It plays a
 * random pop sound at a pitch from 0.8 to 1.2, notifies PurchaseFX, and destroys itself a second
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PurchaseFX_GummyModule : MonoBehaviour {

	public Transform _target;
	public Rigidbody2D _rigid;
	public bool _canMove;

	public AudioClip[] _sfxPop;

	public bool _isLife;

	public float _wait = 1f;

	void Start () {
		StartCoroutine(Wait());
	}
	
	IEnumerator Wait(){

		yield return new WaitForSeconds(_wait);

		_canMove = true;
		_rigid.simulated = false;
		iTween.MoveTo(gameObject, iTween.Hash("position", _target.position, "time", 2));

		yield return new WaitForSeconds(0.5f);

		iTween.ScaleTo(gameObject, Vector3.zero, 1);
		// Needs a child that has a child of its own, and _sfxPop needs at least one clip.
		iTween.ScaleTo(transform.GetChild(0).gameObject, Vector3.zero, 1);
		iTween.ScaleTo(transform.GetChild(0).GetChild(0).gameObject, Vector3.zero, 1);

		float _p = Random.Range(0.8f, 1.2f);
		int _r = Random.Range(0, _sfxPop.Length);
		AudioManager.Instance.PlaySFX(_sfxPop[_r], 0.8f, _p);

		if(_isLife){
			PurchaseFX.Instance.LivesPop();
		}else{
			PurchaseFX.Instance.GummyPop();
		}

		yield return new WaitForSeconds(1f);

		Destroy(gameObject);

	}

	void FixedUpdate(){

		if(!_canMove){
			return;
		}

	}
}
