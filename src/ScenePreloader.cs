/*
 * In Awake, decides which overlay to show by comparing the active scene name with the static
 * _PrevScene that BeginLoadScene records. For the handled transitions, it shows the splash screen
 * or preloader, and WaitChange hides it after 0.85 s and raises the static onSceneReady event. Any
 * other pairing hides the splash screen and balloons. BeginLoadScene shows the preloader and loads
 * the requested scene after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScenePreloader : MonoBehaviour 
{
	public static ScenePreloader Instance;
	public GameObject _splashscreen;
	public GameObject _balloons;
	public GameObject _preloader;
	public Text _preloadText;
	public string[] _texts;

	/// <summary>
	/// This is static so it survives scene loads. An empty value on entering Bedroom is treated as
	/// the first entry.
	/// </summary>
	public static string _PrevScene = string.Empty;

	public delegate void OnSceneReady();
	public static event OnSceneReady onSceneReady;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}

		string _scene = SceneManager.GetActiveScene().name;
		if (_scene == "StartScreen")
		{
			#region Deployment
			_splashscreen.SetActive(true);
			_balloons.SetActive(false);
			#endregion
		} else if (_PrevScene == "StartScreen" && _scene == "Bedroom")
		{
			#region Deployment
			_splashscreen.SetActive(true);
			_balloons.SetActive(true);
			StartCoroutine(WaitChange());
			#endregion
		}
		else if (_PrevScene == "Bedroom" && _scene == "Levels")
		{
			#region Deployment
			_preloader.GetComponent<OnEnableFX>().enabled = false;
			_preloader.SetActive(true);
			_balloons.SetActive(true);
			StartCoroutine(WaitChange());
			#endregion
		}
		else if (_PrevScene == "Levels" && _scene == "Bedroom")
		{
			#region Deployment
			_preloader.GetComponent<OnEnableFX>().enabled = false;
			_preloader.SetActive(true);
			_balloons.SetActive(true);
			StartCoroutine(WaitChange());
			#endregion
		}
		else if (_PrevScene == string.Empty && _scene == "Bedroom")
		{
			#region Deployment
			_splashscreen.SetActive(true);
			_balloons.SetActive(true);
			StartCoroutine(WaitChange());
			#endregion
		}
		else
		{
			_splashscreen.SetActive(false);
			_balloons.SetActive(false);
		}
	}

	/// <summary>
	/// Hides both overlays and then notifies subscribers. Because the event is static, handlers
	/// stay registered across scenes until they are removed.
	/// </summary>
	IEnumerator WaitChange()
	{
		yield return new WaitForSeconds(0.85f);
		_splashscreen.SetActive(false);
		_preloader.SetActive(false);
		if (onSceneReady != null)
		{
			onSceneReady.Invoke();
		}
	}

	public void BeginLoadScene(string _scene)
	{
		_preloader.SetActive(true);
		StartCoroutine(BeginLoad(_scene));
		// _PrevScene is written at once; the load happens a second later in BeginLoad, so the next
		// scene's Awake sees the value.
		_PrevScene = SceneManager.GetActiveScene().name;
	}

	IEnumerator BeginLoad(string _scene)
	{
		yield return new WaitForSeconds(1f);
		SceneManager.LoadScene(_scene);
	}
}
