/*
 * Plays one clip on its own AudioSource, then destroys its GameObject one second after the clip's
 * length, so each spawned effect removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioPrefab : MonoBehaviour {

	public AudioSource _soruce;

	public void PlayClip(AudioClip _clip, float _volume)
	{
		_soruce.clip = _clip;
		_soruce.volume = _volume;
		_soruce.Play ();

		StartCoroutine (KillTime (_clip.length));
	}

	public void PlayClip(AudioClip _clip, float _volume, float _pitch)
	{
		_soruce.clip = _clip;
		_soruce.volume = _volume;
		_soruce.pitch = _pitch;
		_soruce.Play ();

		StartCoroutine (KillTime (_clip.length));
	}

	IEnumerator KillTime(float _time)
	{
		yield return new WaitForSeconds (_time + 1.0f);

		Destroy (this.gameObject);
	}
}
