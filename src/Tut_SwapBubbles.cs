/*
 * Swaps two bubbles between two anchor points in a loop. Each second they tween to each other's
 * anchor and are reparented to it, then they swap back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tut_SwapBubbles : MonoBehaviour {

	public GameObject _pos1;
	public GameObject _bub1;
	public GameObject _pos2;
	public GameObject _bub2;

	void OnEnable()
	{
		StartCoroutine(Anim_Swap());
	}

	IEnumerator Anim_Swap()
	{


		while (true) 
		{

			iTween.MoveTo(_bub1, _pos2.transform.position,1f);
			// Reparenting happens at once, while the move tween takes one second to arrive.
			_bub1.transform.SetParent(_pos2.transform);

			iTween.MoveTo(_bub2, _pos1.transform.position,1f);
			_bub2.transform.SetParent(_pos1.transform);

			yield return new WaitForSeconds(1f);

			iTween.MoveTo(_bub2, _pos2.transform.position,1f);
			_bub2.transform.SetParent(_pos2.transform);

			iTween.MoveTo(_bub1, _pos1.transform.position,1f);
			_bub1.transform.SetParent(_pos1.transform);

			yield return new WaitForSeconds(1f);
		}
	}
}
