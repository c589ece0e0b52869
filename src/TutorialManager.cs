/*
 * Chooses and runs the tutorial shown before a level starts. Play hides the goal panels and, after
 * half a second, picks a tutorial from _startingTut or the current chapter and level; a level with
 * no tutorial starts the game at once. OpenTutorialWindow activates the matching TutorialModule
 * and labels the shared button, and each press pages through it. On the last page the module
 * closes, the game starts and, half a second later, the static _onTutorial flag clears; _current
 * carries the open module between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance; Awake leaves it alone when another manager wakes later.
    /// </summary>
    public static TutorialManager Instance = null;

    /// <summary>
    /// None means no tutorial; every other value has a module field that OpenTutorialWindow maps it
    /// to.
    /// </summary>
    public enum Tutorial
    {
        None,

        AimShoot,
        SwapCancel,
        BounceHigh,
        PowerStrawberry,

        PowerStarblast,
        PowerCupcake,
        PowerUnicorn,

        SurroundExplode,
        Blocker,
        Absorb,
        Anchor,
        LineBlast,
        WaterBomb,

        ColourChange,
        ClownBubble,
        ChainLock,
        ColourWheel,
        IceBubble,
        BonusShot,

        PlusMinus,
        Balloon,
        DeathBubble,
        ArrowBubble,

        RelocateBubble,
        Boss,
    };

    public TutorialModule _aimShoot;
    public TutorialModule _swapCancel;
    public TutorialModule _bounceHigh;
    [Space]
    public TutorialModule _powerStrawberry;
    public TutorialModule _powerStarblast;
    public TutorialModule _powerCupcake;
    public TutorialModule _powerUnicorn;
    [Space]
    public TutorialModule _surroundExplode;
    public TutorialModule _blocker;
    public TutorialModule _absorb;
    public TutorialModule _anchor;
    public TutorialModule _lineBlast;
    public TutorialModule _waterBomb;
    public TutorialModule _colourChange;
    public TutorialModule _clownBubble;
    public TutorialModule _chainLock;
    public TutorialModule _colourWheel;
    public TutorialModule _iceBubble;
    public TutorialModule _bonusShot;
    public TutorialModule _plusMinus;
    public TutorialModule _balloon;
    public TutorialModule _deathBubble;
    public TutorialModule _arrowBubble;
    public TutorialModule _relocateBubble;
    public TutorialModule _bossInfo;
    [Space]
    public GameObject _modeBubbles;
    public GameObject _modeFoxes;
    public GameObject _modeBoss;

    /// <summary>
    /// The open module, or null once the last page is confirmed; both button paths use it without a
    /// null check, so it must be set by OpenTutorialWindow first.
    /// </summary>
    private TutorialModule _current;
    /// <summary>
    /// Its parent object is the tutorial panel, shown by OpenTutorialWindow and hidden after the
    /// last page.
    /// </summary>
    public Text _button;
    [Space]
    public Tutorial _startingTut = Tutorial.None;

    /// <summary>
    /// True from Play until half a second after the last page, or until ShowTutorial finds no
    /// tutorial for the level.
    /// </summary>
    public static bool _onTutorial = false;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void OnCallback_ButtonNext()
    {
        // On the last page the button reads OKAY: the game starts now, but _onTutorial stays true
        // for another 0.5 s through WaitClose.
        if (_current.IsLast())
        {
            _current.OnClose();
            _current = null;
            _button.transform.parent.gameObject.SetActive(false);
            GameplayManager.Instance.InitateGame();
            StartCoroutine(WaitClose());
        }
        else
        {
            _current.GoToNext();
            SetButton();
        }
    }
    public void OnCallback_ButtonPlay()
    {
        _onTutorial = true;
        _modeBubbles.SetActive(false);
        _modeFoxes.SetActive(false);
        _modeBoss.SetActive(false);
        // The half-second delay runs before any tutorial or game start, and _onTutorial is already
        // true during it.
        StartCoroutine(WaitDelay());
    }

    IEnumerator WaitDelay()
    {
        _onTutorial = true;
        yield return new WaitForSeconds(0.5f);
        _onTutorial = true;
        ShowTutorial();
    }
    IEnumerator WaitClose()
    {
        yield return new WaitForSeconds(0.5f);
        _onTutorial = false;
    }
    public void OpenTutorialWindow(Tutorial _tut)
    {
        // Callers pass a value other than None; None matches no branch and leaves _current
        // unchanged.
        _button.transform.parent.gameObject.SetActive(true);

        if (_tut == Tutorial.AimShoot) _current = _aimShoot;
        if (_tut == Tutorial.SwapCancel) _current = _swapCancel;
        if (_tut == Tutorial.BounceHigh) _current = _bounceHigh;

        if (_tut == Tutorial.PowerStrawberry) _current = _powerStrawberry;
        if (_tut == Tutorial.PowerStarblast) _current = _powerStarblast;
        if (_tut == Tutorial.PowerCupcake) _current = _powerCupcake;
        if (_tut == Tutorial.PowerUnicorn) _current = _powerUnicorn;

        if (_tut == Tutorial.SurroundExplode) _current = _surroundExplode;
        if (_tut == Tutorial.Blocker) _current = _blocker;
        if (_tut == Tutorial.Absorb) _current = _absorb;
        if (_tut == Tutorial.Anchor) _current = _anchor;
        if (_tut == Tutorial.LineBlast) _current = _lineBlast;
        if (_tut == Tutorial.WaterBomb) _current = _waterBomb;
        if (_tut == Tutorial.ColourChange) _current = _colourChange;
        if (_tut == Tutorial.ClownBubble) _current = _clownBubble;
        if (_tut == Tutorial.ChainLock) _current = _chainLock;
        if (_tut == Tutorial.ColourWheel) _current = _colourWheel;
        if (_tut == Tutorial.IceBubble) _current = _iceBubble;
        if (_tut == Tutorial.BonusShot) _current = _bonusShot;
        if (_tut == Tutorial.PlusMinus) _current = _plusMinus;
        if (_tut == Tutorial.Balloon) _current = _balloon;
        if (_tut == Tutorial.DeathBubble) _current = _deathBubble;
        if (_tut == Tutorial.ArrowBubble) _current = _arrowBubble;
        if (_tut == Tutorial.RelocateBubble) _current = _relocateBubble;
        if (_tut == Tutorial.Boss) _current = _bossInfo;

        // Activating the module runs its OnEnable, which hides every page before OnOpen shows the
        // current one.
        _current.gameObject.SetActive(true);
        _current.OnOpen();
        _onTutorial = true;
        SetButton();
    }
    /// <summary>
    /// A one-page module shows OKAY straight away, since its first page is also its last.
    /// </summary>
    void SetButton()
    {
        if (_current.IsLast())
        {
            _button.text = "OKAY";
        }
        else
        {
            _button.text = "NEXT";
        }
    }
    public void ShowGameType()
    {
        // A boss level shows the boss panel whatever its game mode; otherwise ReleaseAllTrapped
        // selects the foxes panel and every other mode the bubbles panel.
        if (LevelManager.Instance.BossType != BossController.BossType.None)
        {
            _modeBoss.SetActive(true);
        }
        else
        {
            if (LevelManager.Instance.GameModeType == GeneralScript.GameMode.ReleaseAllTrapped)
            {
                _modeFoxes.SetActive(true);
            }
            else
            {
                _modeBubbles.SetActive(true);
            }
        }
    }
    private void ShowTutorial()
    {
        if (_startingTut != Tutorial.None)
        {
            OpenTutorialWindow(_startingTut);
        }
        else
        {
            // Chapter and level are counted from 0, so chapter 1, level 7 opens Anchor.
            // RelocateBubble has no entry in this table and is reached here only through
            // _startingTut.
            ChapterLevel _chapLevel = LevelManager.Instance.GetCurrentChapterLevel();

            // Chapter 0 introduces tutorials on levels 0, 1, 2, 4, 7, 8 and 9, while chapters 3
            // through 7 each place their last one on level 10.
            if (_chapLevel.chapter == 0 && _chapLevel.level == 0)
            {
                OpenTutorialWindow(Tutorial.AimShoot);
            }
            else if (_chapLevel.chapter == 0 && _chapLevel.level == 1)
            {
                OpenTutorialWindow(Tutorial.BounceHigh);
            }
            else if (_chapLevel.chapter == 0 && _chapLevel.level == 2)
            {
                OpenTutorialWindow(Tutorial.SwapCancel);
            }
            else if (_chapLevel.chapter == 0 && _chapLevel.level == 4)
            {
                OpenTutorialWindow(Tutorial.SurroundExplode);
            }
            else if (_chapLevel.chapter == 0 && _chapLevel.level == 7)
            {
                OpenTutorialWindow(Tutorial.Blocker);
            }
            else if (_chapLevel.chapter == 0 && _chapLevel.level == 8)
            {
                OpenTutorialWindow(Tutorial.PowerStrawberry);
            }
            else if (_chapLevel.chapter == 0 && _chapLevel.level == 9)
            {
                OpenTutorialWindow(Tutorial.Boss);
            }
            else if (_chapLevel.chapter == 1 && _chapLevel.level == 0)
            {
                OpenTutorialWindow(Tutorial.Absorb);
            }
            else if (_chapLevel.chapter == 1 && _chapLevel.level == 7)
            {
                OpenTutorialWindow(Tutorial.Anchor);
            }
            else if (_chapLevel.chapter == 1 && _chapLevel.level == 9)
            {
                OpenTutorialWindow(Tutorial.PowerStarblast);
            }
            else if (_chapLevel.chapter == 2 && _chapLevel.level == 0)
            {
                OpenTutorialWindow(Tutorial.LineBlast);
            }
            else if (_chapLevel.chapter == 2 && _chapLevel.level == 5)
            {
                OpenTutorialWindow(Tutorial.PowerCupcake);
            }
            else if (_chapLevel.chapter == 2 && _chapLevel.level == 6)
            {
                OpenTutorialWindow(Tutorial.WaterBomb);
            }
            else if (_chapLevel.chapter == 3 && _chapLevel.level == 0)
            {
                OpenTutorialWindow(Tutorial.ColourChange);
            }
            else if (_chapLevel.chapter == 3 && _chapLevel.level == 3)
            {
                OpenTutorialWindow(Tutorial.PowerUnicorn);
            }
            else if (_chapLevel.chapter == 3 && _chapLevel.level == 10)
            {
                OpenTutorialWindow(Tutorial.ClownBubble);
            }
            else if (_chapLevel.chapter == 4 && _chapLevel.level == 0)
            {
                OpenTutorialWindow(Tutorial.ChainLock);
            }
            else if (_chapLevel.chapter == 4 && _chapLevel.level == 10)
            {
                OpenTutorialWindow(Tutorial.ColourWheel);
            }
            else if (_chapLevel.chapter == 5 && _chapLevel.level == 0)
            {
                OpenTutorialWindow(Tutorial.IceBubble);
            }
            else if (_chapLevel.chapter == 5 && _chapLevel.level == 10)
            {
                OpenTutorialWindow(Tutorial.BonusShot);
            }
            else if (_chapLevel.chapter == 6 && _chapLevel.level == 0)
            {
                OpenTutorialWindow(Tutorial.PlusMinus);
            }
            else if (_chapLevel.chapter == 6 && _chapLevel.level == 10)
            {
                OpenTutorialWindow(Tutorial.Balloon);
            }
            else if (_chapLevel.chapter == 7 && _chapLevel.level == 0)
            {
                OpenTutorialWindow(Tutorial.DeathBubble);
            }
            else if (_chapLevel.chapter == 7 && _chapLevel.level == 10)
            {
                OpenTutorialWindow(Tutorial.ArrowBubble);
            }
            else
            {
                // With no tutorial for this level the game starts immediately, and the flag set by
                // Play is cleared without the WaitClose delay.
                GameplayManager.Instance.InitateGame();
                TutorialManager._onTutorial = false;
            }
        }
    }
}
