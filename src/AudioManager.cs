/*
 * Keeps one persistent music player and spawns short-lived objects for sound effects. Awake makes
 * the first instance the singleton, keeps it across scene loads and listens for active-scene
 * changes to swap the background music; later copies destroy themselves. Music changes run as
 * coroutines that fade the shared _source with iTween. Each effect instantiates _prefab and lets
 * its AudioPrefab play the clip and clean itself up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour {

	public static AudioManager Instance;

	public AudioSource _source;

	public GameObject _prefab;
    
	[Space]
	public AudioClip _switch;
	public AudioClip _stuck;
	public AudioClip[] _pops;
	public AudioClip _fall;
    public AudioClip _aim;
    public AudioClip _unlock;

    /// <summary>
    /// Counts pops within the current chain to raise their pitch; PlayBubblePop resets it.
    /// </summary>
    private float _pop_count = 0;
	public AudioClip[] _swoosh;
  
	[Space]
	public AudioClip _backgroundMenu;
	public AudioClip _backgroundGame;
	public AudioClip _backgroundVictory;
    public AudioClip _backgroundBoss;

    /// <summary>
    /// The volume AudioFadeReturn brings music back up to; the other fades take their own target
    /// volumes.
    /// </summary>
    private float c_volume = 0.4f;

	void Awake () {
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			// A duplicate is removed before it subscribes, so only the singleton receives scene
			// events.
			Destroy (gameObject);
			return;
		}

		 SceneManager.activeSceneChanged += ActiveSceneChanged;
		 DontDestroyOnLoad(this);
	}

    void OnEnable()
    {

    }

    void OnDisable()
    {
        SceneManager.activeSceneChanged -= ActiveSceneChanged;
    }

    void ActiveSceneChanged(Scene previousScene, Scene newScene)
    {
        if(newScene.name == "Bedroom")
        {
            StartCoroutine(AudioFadeAndSwitch(0.4f, _backgroundMenu));
        }

        // Music switches here only when no boss is set; for boss levels the current music keeps
        // playing until PlayBossBackground is called.
        if (newScene.name == "Levels")
        {
            // if game mode
            if (LevelManager.Instance.BossType == BossController.BossType.None)
            {
                StartCoroutine(AudioFadeAndSwitch(0.65f, _backgroundGame));
            }
        }
    }

    public void PlayBossBackground()
    {
        StartCoroutine(AudioFadeAndSwitch(0.65f, _backgroundBoss));
    }

	public void PlayBubblePop()
	{
		int i = Random.Range(0, _pops.Length);
        int chainLength = InGameGrid.Instance.chainLocs.Count;
        // Pitch rises by 0.02 per pop: the first pop plays at 0.6 and the tenth at 0.78. Because
        // _pop_count is a float, the division keeps the fraction.
        float pitch = 0.6f + _pop_count/50;
		
		GameObject _ga = Instantiate(_prefab);
		AudioPrefab _ap = (AudioPrefab)_ga.GetComponent(typeof(AudioPrefab));
		_ap.PlayClip(_pops[i], 0.5f, pitch);

        _pop_count++;

        // With a chain of 3, pops use counts 0, 1 and 2, and then the counter wraps to 0. A chain
        // length of 0 resets it after every pop.
        if(_pop_count >= chainLength)
        {
            _pop_count = 0;
        }
	}

	public void PlayDropSection()
	{
		GameObject _ga = Instantiate(_prefab);
		AudioPrefab _ap = (AudioPrefab)_ga.GetComponent(typeof(AudioPrefab));
		_ap.PlayClip(_fall, 0.5f);
	}

	public void PlaySwitchCannon()
	{
		GameObject _ga = Instantiate(_prefab);
		AudioPrefab _ap = (AudioPrefab)_ga.GetComponent(typeof(AudioPrefab));
		_ap.PlayClip(_switch, 0.5f);
	}

	public void PlayBubbleStuck()
	{
		GameObject _ga = Instantiate(_prefab);
		AudioPrefab _ap = (AudioPrefab)_ga.GetComponent(typeof(AudioPrefab));
		_ap.PlayClip(_stuck, 0.5f);
	}

	public void PlaySwoosh()
	{
		int i = Random.Range(0, _swoosh.Length);
		float pitch = Random.Range(0.9f, 1.1f);
		
		GameObject _ga = Instantiate(_prefab);
		AudioPrefab _ap = (AudioPrefab)_ga.GetComponent(typeof(AudioPrefab));
		_ap.PlayClip(_swoosh[i], 1f, pitch);
	}

    public void PlaySFX(AudioClip _clip, float _volume, float _pitch)
    {
        GameObject _ga = Instantiate(_prefab);
        AudioPrefab _ap = (AudioPrefab)_ga.GetComponent(typeof(AudioPrefab));
        _ap.PlayClip(_clip, _volume, _pitch);
    }

    public void PlayGenericTap()
    {
        PlaySFX(_stuck, 1, 1);
    }

    public void PlayAim()
    {
        PlaySFX(_aim, 0.1f, 1);
    }

	public void PlayBackgroundVictory()
	{
		StartCoroutine(AudioFadeAndSwitch(0.6f, _backgroundVictory));
	}

	/// <summary>
	/// Without fade, music stops at once. With fade, volume drops to 0 over one second and then
	/// Stop is called.
	/// </summary>
	public void StopBackground(bool _useFade)
	{
		if (!_useFade)
		{
			_source.Stop();
			return;
		}

		StartCoroutine(AudioFade());
	}
    
	public void PlayBackground(bool _useFade)
	{
		if(!_useFade)
		{
			_source.Play();
			return;
		}

		StartCoroutine(AudioFadeReturn());
	}

    

	/// <summary>
	/// Fades the current music to silence over one second, swaps the clip, restarts playback and
	/// fades up to _volumeTo. Waiting the full fade time keeps the clip change from being heard.
	/// </summary>
	IEnumerator AudioFadeAndSwitch(float _volumeTo, AudioClip _newClip)
	{
		float _fadeTime = 1f;

        yield return new WaitForEndOfFrame();
		iTween.AudioTo (this.gameObject, iTween.Hash ("audiosource", _source, "volume", 0f, "time", _fadeTime));

		yield return new WaitForSeconds (_fadeTime);

		_source.clip = _newClip;
		_source.Play ();

		iTween.AudioTo (this.gameObject, iTween.Hash ("audiosource", _source, "volume", _volumeTo, "time", _fadeTime));
	}

	IEnumerator AudioFade()
	{
		float _fadeTime = 1f;

        yield return new WaitForEndOfFrame();
		iTween.AudioTo (this.gameObject, iTween.Hash ("audiosource", _source, "volume", 0f, "time", _fadeTime));

		yield return new WaitForSeconds (_fadeTime);

		_source.Stop();
	}

	IEnumerator AudioFadeReturn()
	{
		float _fadeTime = 1f;

        yield return new WaitForEndOfFrame();
		// Playback resumes at whatever volume the source was left at, then rises to c_volume over
		// one second.
		_source.Play();
		iTween.AudioTo (this.gameObject, iTween.Hash ("audiosource", _source, "volume", c_volume, "time", _fadeTime));
	}
}
