/*
 * Chooses a chapter's background sprite and camera colour from how far the current level is
 * through that chapter, using the level data in LevelManager. It also offsets the background
 * parent left or right and exposes that offset. Separate methods play celebration, confetti and
 * firework audio and visuals through AudioManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class EnvironmentManager : MonoBehaviour
{
    public static EnvironmentManager Instance;

    public Image background;
    public Transform backgrounParent;
    public Camera backgroundCam;
    public GameObject _endFireworks;
    public GameObject _celebration;
    public AudioClip _audioYay;
    public AudioClip _audioFinish;
    public AudioClip _audioFireworks;

    [Space]
    public List<ChapterAssets> _ChapterAssets = new List<ChapterAssets>();

    [System.Serializable]
    public class ChapterAssets
    {
        public List<Color> backgroundColours = new List<Color>();
        public List<Sprite> backgrounds = new List<Sprite>();
    }

    /// <summary>
    /// Horizontal offset of the background parent. It holds -275 until Start picks 275 or -275.
    /// </summary>
    private int _loc = -275;

    public ChapterAssets GetChapterAssets(int chapter)
    {
        // Indexes the list directly, so a chapter outside its range throws.
        return _ChapterAssets[chapter];
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Removes only this component from a duplicate, not its GameObject.
            Destroy(this);
        }
    }

    // Use this for initialization
    void Start()
    {
        ChapterLevel _CL = LevelManager.Instance.GetCurrentChapterLevel();
        int _levels = LevelManager.Instance._OverviewChapter[_CL.chapter]._level.Count;
        int _level = _CL.level;

        int _backgroundCount = GetChapterAssets(_CL.chapter).backgrounds.Count;
        int _backgroundColourCount = GetChapterAssets(_CL.chapter).backgroundColours.Count;

        // Maps progress to an index: ceil(level / levels × count) − 1, clamped to the list. With
        // 10 levels and 3 backgrounds, level 4 gives ceil(1.2) − 1 = 1, and level 10 gives 2.
        // Level 0 gives −1, which the clamp raises to 0.
        int _bgLoc = Mathf.CeilToInt((float)_level / _levels * _backgroundCount) - 1;
        if (_bgLoc > _backgroundCount - 1)
        {
            _bgLoc = _backgroundCount - 1;
        }
        if (_bgLoc < 0)
        {
            _bgLoc = 0;
        }

        int _bgColLoc = Mathf.CeilToInt((float)_level / _levels * _backgroundColourCount) - 1;
        if (_bgColLoc > _backgroundColourCount - 1)
        {
            _bgColLoc = _backgroundColourCount - 1;
        }
        if (_bgColLoc < 0)
        {
            _bgColLoc = 0;
        }

        _loc = 275;
        // Even colour indices put the background at +275 and odd ones at −275, so adjacent colour
        // steps alternate sides.
        if (_bgColLoc % 2 == 1)
        {
            _loc = -275;
        }

        background.sprite = GetChapterAssets(_CL.chapter).backgrounds[_bgLoc];
        backgrounParent.localPosition = new Vector3(_loc, 0, 0);
        backgroundCam.backgroundColor = GetChapterAssets(_CL.chapter).backgroundColours[_bgColLoc];
    }

    public int GetBackgroundLoc()
    {
        return _loc;
    }

    public void PlayCelebration()
    {
        AudioManager.Instance.PlaySFX(_audioYay, 0.5f, 1);
        _celebration.SetActive(true);
    }

    public void PlayConfetti()
    {
        AudioManager.Instance.PlaySFX(_audioFinish, 0.5f, 1);
    }

    public void PlayFireworks()
    {
        StartCoroutine(AudioFireworks());
        _endFireworks.SetActive(true);
    }

    /// <summary>
    /// Plays the firework clip seven times over 7.5 s of waits. The third argument drops to 0.95 on
    /// the second and sixth plays.
    /// </summary>
    IEnumerator AudioFireworks()
    {
        AudioManager.Instance.PlaySFX(_audioFireworks, 0.5f, 1f);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySFX(_audioFireworks, 0.5f, 0.95f);
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySFX(_audioFireworks, 0.5f, 1f);
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySFX(_audioFireworks, 0.5f, 1f);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySFX(_audioFireworks, 0.5f, 1f);
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySFX(_audioFireworks, 0.5f, 0.95f);
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySFX(_audioFireworks, 0.5f, 1f);
    }
}
