/*
 * Cycles through _objects: it shrinks the current one to zero over 0.25 s, grows the next one to
 * _scale, and then holds for 2 s before repeating. OnEnable stops any earlier loop before starting
 * a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tut_ColourChange : MonoBehaviour {

	public GameObject[] _objects;
	public int _index = 0;
	public Vector3 _scale = new Vector3(12,12,12);

	Coroutine _anim;

	void OnEnable()
	{
		if (_anim != null)
		{
			StopCoroutine(_anim);
			_anim = null;
		}

		_anim = StartCoroutine(Anim_Play());
	}

	IEnumerator Anim_Play ()
	{
		while (true)
		{
			var _t = 0.25f;
			iTween.ScaleTo(_objects[_index], Vector3.zero, _t);
			yield return new WaitForSeconds(_t);

			_index++;
			if (_index >= _objects.Length)
			{
				_index = 0;
			}

			iTween.ScaleTo(_objects[_index], _scale, _t);
			yield return new WaitForSeconds(_t);

			yield return new WaitForSeconds(2);
		}
	}
}
