/*
 * Plays the VideoPlayer on this object into its RawImage. Start begins preparation in a coroutine,
 * which checks once a second, then assigns the texture and starts playback. Meanwhile Update hides
 * the image until a texture is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class StreamVideo : MonoBehaviour {

	RawImage image;
	VideoPlayer videoPlayer;
	VideoSource videoSource;
	AudioSource audioSource;
	
	void Start () {
		Application.runInBackground = true;
		StartCoroutine(playVideo());
	}

	IEnumerator playVideo()
	{
		image = GetComponent<RawImage>();
		videoPlayer = GetComponent<VideoPlayer>();

		videoPlayer.Prepare();
		WaitForSeconds waitTime = new WaitForSeconds(1);
		// Checks once a second until preparation has finished, so the texture is there to show.
		while (!videoPlayer.isPrepared)
		{
			yield return waitTime;
		}
		image.texture = videoPlayer.texture;
		videoPlayer.Play();
	}

	
	void Update ()
	{
		if (image != null)
		{
			if (image.texture == null)
			{
				image.enabled = false;
			}
			else
			{
				image.enabled = true;
			}
		}
	}
}
