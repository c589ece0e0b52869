/*
 * Drives the set-up of one bubble level and keeps its running counters. Awake makes the first
 * instance Instance and starts the Initiate coroutine. Initiate loads the level through
 * LevelManager, sizes bubbles to the screen, builds walls and asks InGameGrid to lay out the grid.
 * It then waits until FinishedBuilding clears stillBuilding before marking the game ready. Grid
 * size and mode are not stored here: the properties read and write LevelManager.Instance. Update
 * adds play time and tracks trapped-bubble counts each frame, and score, power-up and continue
 * counters grow through small public methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneralScript : MonoBehaviour
{
    public enum Powerups
    {
        None = 0,
        StrawberryBlast,
        StarBlast,
        Lineblast,
        UnicornZap
    };

    /// <summary>
    /// First and None share 0 and A to G run 1 to 7, so Random (8) lies after Last and a
    /// First..Last loop never yields it.
    /// </summary>
    public enum Groups
    {
        First = 0,

        None = 0,
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        Random,

        Last = G
    }

    public enum Positional
    {
        First = 0,

        None = 0,
        Anchored,
        RelocateOnDrop,
        BossLocation,
        padLock,
        chain,

        Last = chain
    };

    /// <summary>
    /// Starting at -1 makes None -1, WholeLine 0 and Arrow, which is also Last, 16.
    /// </summary>
    public enum Specials
    {
        First = -1,

        None = -1,
        WholeLine,
        SurroundingBubbles,
        SwitchColour,
        CloseEachOtherTurn,
        ReleaseTrapped,
        PopAllOfThisColour,
        PopAllOfStuckColour,
        AbsorbPoppedColour,
        Blocker,
        WaterBomb,
        Clown,
        Balloon,
        IceBomb,
        Bonus,
        PlusMinus,
        Death,
        Arrow,

        Last = Arrow
    };

    #region public vars
    public enum GameMode { PopAllBubbles, ReleaseAllTrapped, Foam};
    public int LevelNumber;
    public bool Editor;
    public float bubbleScale;
    public Vector2 startPoint;
    public Vector2 topRight;
    public Camera cam;
    public GameObject wallPrefab;
    public bool gameReady;
    public float bubbleSpeed;
    public float bottomY;
    public float yOffsetFromBottomRow;
    public GameObject foam;
    public RectTransform screenSpace;
    public RectTransform topbar;
    public int MaxTrapped;
    public int trappedLeft;
    public Transform topGraphic;

    //Score
    [Space]
    public int scoreOneStar;
    public int scoreTwoStar;
    public int scoreThreeStar;

    int currentScore;
    #endregion


    #region private vars
    public bool isInEditor;
    #endregion

    #region static vars
    /// <summary>
    /// Index 0 is white, followed by four of BubbleColour's seven colours.
    /// </summary>
    public static List<Color> ColourList = new List<Color>
    {
        Color.white,
        BubbleColour.red,
        BubbleColour.blue,
        BubbleColour.green,
        BubbleColour.pink
    };
    #endregion

    #region lists
    public List<GameObject> TrappedBubbles = new List<GameObject>();
    public List<Sprite> GunSprites = new List<Sprite>();
    #endregion

    /// <summary>
    /// Only FinishedBuilding clears this; Initiate waits on it, and while it is true a click skips
    /// the start-up animation.
    /// </summary>
    public bool stillBuilding = true;

    [Space]
    public List<GameObject> specialBubbles = new List<GameObject>();

    public static GeneralScript Instance = null;

    /// <summary>
    /// Points count only while GameplayManager reports no continue, so anything earned after a
    /// continue is dropped; OverrideScore sets the total regardless.
    /// </summary>
    public void AddScore(int _score, GameObject _calledFrom)
    {
        if (!GameplayManager.Instance.hasContinued)
        {
            currentScore += _score;
        }
    }

    public int GetScore()
    {
        return currentScore;
    }

    public void OverrideScore(int _score) {
        Debug.LogWarning("[GeneralScript] Score is being OVERRIDED! " + _score);

        currentScore = _score;
    }

    /// <summary>
    /// Only the first GeneralScript to wake becomes Instance, yet each one still starts its own
    /// Initiate.
    /// </summary>
    void Awake()
    {
        #region singleton
        if (Instance == null)
            Instance = this;
        #endregion

        Camera.main.transparencySortMode = TransparencySortMode.Orthographic;

        StartCoroutine(Initiate());
    }

    IEnumerator Initiate()
    {
        //Get the level number
        LevelNumber = GlobalController.activeLvl;
        //Set the speed
        bubbleSpeed = GlobalController.bubbleSpeed;

        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so v[2] is the
        // top-right corner, which cam then converts into world units.
        Vector3[] v = new Vector3[4];
        screenSpace.GetWorldCorners(v);

        topRight = cam.ScreenToWorldPoint(new Vector2(v[2].x, v[2].y));

        // BuildLevel reads NumberOfRows and GameModeType from LevelManager, so the level data is
        // loaded first.
        LoadLevel();

        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.5f);

        // These writes go through to LevelManager and replace what the loaded level set, so each
        // level here is laid out 11 bubbles wide with 10 rows on screen.
        BubblesPerRow = 11;
        RowsOnScreen = 10;

        BuildLevel();

        yield return new WaitForEndOfFrame();

        InGameGrid.Instance.SetupGrid();

        // Spins one frame at a time until FinishedBuilding clears stillBuilding; only then is the
        // game marked ready and unpaused.
        while (stillBuilding)
            yield return null;


        gameReady = true;

        CommonUI.isGamePaused = false;

        scoreOneStar = LevelManager.Instance._Level.scoreStarOne;
        scoreTwoStar = LevelManager.Instance._Level.scoreStarTwo;
        scoreThreeStar = LevelManager.Instance._Level.scoreStarThree;
    }

    void BuildLevel()
    {
        // Bubble size is screen width over bubbles per row, e.g. topRight.x = 5.5 gives 11 / 11 =
        // 1. The first centre sits half a bubble in from the top-left corner, raised by the
        // off-screen rows at 0.85 of a bubble each: 15 rows with 10 on screen add 5 × 0.85 = 4.25
        // units.
        bubbleScale = (topRight.x * 2) / BubblesPerRow;

        //Find start point
        startPoint = new Vector2(-topRight.x + bubbleScale / 2,
            topRight.y - (bubbleScale / 2) + ((NumberOfRows - RowsOnScreen) * (bubbleScale - (bubbleScale * 0.15f))));

        //Place walls
        //Left
        GameObject wallLeft = Instantiate(wallPrefab, InGameGrid.Instance.transform);
        // Side walls sit half a unit outside the screen edges, centred on y 0, with a height of
        // twice the grid's top edge so they span from minus that edge to the edge.
        wallLeft.name = "Wall_Left";
        wallLeft.transform.position = new Vector2(-topRight.x - 0.5f, 0);
        wallLeft.transform.localScale = new Vector2(1, (startPoint.y + bubbleScale / 2) * 2);

        //Right
        GameObject wallRight = Instantiate(wallPrefab, InGameGrid.Instance.transform);
        wallRight.name = "Wall_Right";
        wallRight.transform.position = new Vector2(topRight.x + 0.5f, 0);
        wallRight.transform.localScale = new Vector2(1, (startPoint.y + bubbleScale / 2) * 2);

        // Foam is switched on only in Foam mode and nothing in this class switches it off.
        if (GameModeType == GameMode.Foam)
        {
            foam.SetActive(true);
        }

        //Top
        GameObject wallTop = Instantiate(wallPrefab, InGameGrid.Instance.transform);
        // The top wall sits half a unit above the highest row's edge, spans the screen width and,
        // unlike the side walls, is tagged Top.
        wallTop.name = "Wall_Top";
        wallTop.transform.position = new Vector2(0, startPoint.y + bubbleScale / 2 + 0.5f);
        wallTop.transform.localScale = new Vector2(topRight.x * 2, 1);
        wallTop.tag = "Top";

        // Marks the top edge of the grid; HideWall turns it off.
        topGraphic.position = new Vector2(0, startPoint.y + (bubbleScale / 2));
    }

    void Update()
    {
        if (!CommonUI.isGamePaused && !CommonUI.OnUI)
        {
            _sessionTime += Time.deltaTime;
        }

        if (Input.GetMouseButtonDown(0) && stillBuilding)
        {
            InGameGrid.Instance.SkipStartupAnim();
        }

        // MaxTrapped acts as a high-water mark that only rises here, while trappedLeft follows the
        // live count every frame.
        if(TrappedBubbles.Count > MaxTrapped)
        {
            MaxTrapped = TrappedBubbles.Count;
        }

        trappedLeft = TrappedBubbles.Count;
    }

    public void FinishedBuilding()
    {
        // In ReleaseAllTrapped mode both counters restart from the count at the end of building;
        // clearing stillBuilding then lets Initiate finish.
        if (GameModeType == GameMode.ReleaseAllTrapped)
        {
            MaxTrapped = TrappedBubbles.Count;
            trappedLeft = TrappedBubbles.Count;
        }

        stillBuilding = false;
    }

    public void HideWall() {
        topGraphic.gameObject.SetActive(false);
    }

    void LoadLevel() {
        // Both at -1 is GlobalController's default when nothing was chosen, and ChapterLevel(1,
        // 10) is loaded instead.
        if(GlobalController.activeChapter == -1 && GlobalController.activeLvl == -1) {
            LevelManager.Instance.LoadAndGetData(new ChapterLevel(1, 10));
        } else {
            LevelManager.Instance.LoadAndGetData(new ChapterLevel(GlobalController.activeChapter, GlobalController.activeLvl));
        }
    } 

    /// <summary>
    /// Every property forwards to LevelManager.Instance, so no copy is kept here and a write
    /// changes the loaded level's value.
    /// </summary>
    public int BubblesPerRow { get { return LevelManager.Instance.BubblesPerRow; } set { LevelManager.Instance.BubblesPerRow = value; } }
    public int NumberOfRows { get { return LevelManager.Instance.NumberOfRows; } set { LevelManager.Instance.NumberOfRows = value; } }
    public int RowsOnScreen { get { return LevelManager.Instance.RowsOnScreen; } set { LevelManager.Instance.RowsOnScreen = value; } }
    public int NumberBubblesAllowed { get { return LevelManager.Instance.NumberBubblesAllowed; } set { LevelManager.Instance.NumberBubblesAllowed = value; } }
    public GameMode GameModeType { get { return LevelManager.Instance.GameModeType;  }  set { LevelManager.Instance.GameModeType = value; } }
    public int GameCompleteTime { get { return LevelManager.Instance.GameCompleteTime; } set { LevelManager.Instance.GameCompleteTime = value; } }

    public double GetSessionTime()
    {
        return _sessionTime;
    }

    /// <summary>
    /// Seconds of unpaused play off the UI, summed from Time.deltaTime in Update.
    /// </summary>
    double _sessionTime;

    /// <summary>
    /// Only PowerupUsed changes this, raising it by one; the continue counter below works the same
    /// way through ContinueUsed.
    /// </summary>
    int _totalPowerups;
    public int TotalPowerupsUsed()
    {
        return _totalPowerups;
    }

    public void PowerupUsed()
    {
        _totalPowerups++;
    }

    int _totalContinues;
    public int TotalContinuesUsed()
    {
        return _totalContinues;
    }

    public void ContinueUsed()
    {
        _totalContinues++;
    }
}
