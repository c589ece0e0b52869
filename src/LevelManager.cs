/*
 * Keeps one level's JSON asset per chapter and level and turns one of them at a time into the live
 * level. At start-up every asset is parsed once into a light overview of rewards, star scores and
 * boobytrap flags, which the reward getters read. LoadAndGetData parses the chosen asset into
 * _Level, records the request and gives every bubble a GridItem. The grid getters and property
 * wrappers then read or write that same _Level, so they reflect the last level loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Set by GetLevelData only when both indices are in range, so after a failed lookup it still
    /// names the previous level.
    /// </summary>
    public ChapterLevel _selectedChapterLevel; // Using chapter and level as the folder & file name if app restarts, this is kept for us (:
    /// <summary>
    /// One entry per chapter, in chapter order; a ChapterLevel's chapter and level are plain
    /// indices into this list and that entry's _levels.
    /// </summary>
    [Space] public List<Levels> _chapters = new List<Levels>();
    public static LevelManager Instance;
    /// <summary>
    /// Replaced wholesale by each LoadAndGetData, so references to an earlier value no longer
    /// follow the live level.
    /// </summary>
    public Level _Level = new Level();
    /// <summary>
    /// Non-empty bubble count from the last GetLevelClassAs2DList call; zero until that method has
    /// run.
    /// </summary>
    private int _count;
    private int _elements;

    [Space] public List<OverviewChapterLevel> _OverviewChapter = new List<OverviewChapterLevel>();
    /// <summary>
    /// Indexed by chapter number in GetChapterName but kept apart from _chapters, so the two lists
    /// must stay in step.
    /// </summary>
    public List<string> _chapterNames = new List<string>();

    /// <summary>
    /// Returns the last requested ChapterLevel, not the one written inside the loaded JSON; the
    /// check below only logs when they disagree and never changes the result.
    /// </summary>
    public ChapterLevel GetCurrentChapterLevel()
    {
        // The error is logged when either the chapter or the level differs.
        if (_Level.chapterLevelBelong.chapter != _selectedChapterLevel.chapter || _Level.chapterLevelBelong.level != _selectedChapterLevel.level)
        {
            Debug.LogError("[LevelManager] The loaded ChapterLevel does not match the Json ChapterLevel (request: " + _selectedChapterLevel.chapter + " " + _selectedChapterLevel.level + ", belong: " + _Level.chapterLevelBelong.chapter + " " + _Level.chapterLevelBelong.level + ")");
        }
        return _selectedChapterLevel; // Do get like this as the GameController serialized data, and this if that script doesnt have (SHOULD NEVER).
    }


    /// <summary>
    /// Checks upper bounds: with three chapters, chapter 3 gives false, as does level 8 in a
    /// chapter holding 8 assets.
    /// </summary>
    public bool DoesChapterLevelExist(ChapterLevel _cl)
    {
        if (_cl.chapter >= _chapters.Count) // out of range
        {
            return false;
        }
        else if (_cl.level >= _chapters[_cl.chapter]._levels.Count) // again
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A second instance destroys its whole GameObject and returns early, so it neither persists
    /// across scenes nor rebuilds the overview.
    /// </summary>
    private void Awake()
    {
        // Singleton
        if (Instance == null) { Instance = this; }
        else { Destroy(this.gameObject); return; } // Bye
        DontDestroyOnLoad(this);
        // Parses every level asset once at start-up, leaving _selectedChapterLevel as it was.
        GetChapterLevelOverview();
    }

    /// <summary>
    /// Logs and returns null for an out-of-range request; otherwise records it as the selected
    /// ChapterLevel and returns the asset.
    /// </summary>
    private TextAsset GetLevelData(ChapterLevel _cl)
    {
        if (_cl.chapter >= _chapters.Count)
        {
            Debug.LogError("[LevelManager] Requested Chapter does not exist. " + _cl.chapter);
            return null;
        }
        if (_cl.level >= _chapters[_cl.chapter]._levels.Count)
        {
            Debug.LogError("[LevelManager] Requested Level does not exist in chapter" + _cl);
            return null;
        }

        _selectedChapterLevel = _cl;
        return _chapters[_cl.chapter]._levels[_cl.level];
    }

    /// <summary>
    /// The ChapterLevel must exist, since GetLevelData returns null otherwise and reading its text
    /// then throws. Each call reparses the asset, discarding earlier edits made through the
    /// property setters.
    /// </summary>
    public Level LoadAndGetData(ChapterLevel _cl)
    {
        string _text = GetLevelData(_cl).text;
        // Instantiate
        _Level = JsonUtility.FromJson<Level>(_text);
        // Serialize data so it is grid list ready!
        SerializeDataToGrid();
        // Return class
        return _Level;
    }

    /// <summary>
    /// Attaches a fresh GridItem to every bubble after each parse; the JSON ints are cast straight
    /// to the colour, special and positional enums, so their numeric values must match those enums.
    /// </summary>
    private void SerializeDataToGrid()
    {
        for (int yy = 0; yy < _Level.bubbles.Count; yy++)
        {
            for (int xx = 0; xx < _Level.bubbles[yy].row.Count; xx++)
            {
                GridItem item = new GridItem(Vector2.zero);
                item.SetColour((GeneralScript.Groups)_Level.bubbles[yy].row[xx].colour);
                item.SetSpecial((GeneralScript.Specials)_Level.bubbles[yy].row[xx].special);
                item.SetPositional((GeneralScript.Positional)_Level.bubbles[yy].row[xx].positional);
                // For example row[3] of bubbles[2] gets coordinates (3, 2): x is the position in
                // the row and y the row index.
                item.coordinates = new Vector2(xx, yy); // important as  the 2D list is not the same as the coords. I.E offsetting rows effect XX as there is 1, 2, 4, 5 and not 1,2,3,4
                _Level.bubbles[yy].row[xx].gridItem = item;
            }
        }
    }

    /// <summary>
    /// Takes the row first and the position second, the reverse of the (x, y) order in
    /// GridItem.coordinates.
    /// </summary>
    public Bubble GetBubble(int _yy, int _xx)
    {
        return _Level.bubbles[_yy].row[_xx];
    }

    /// <summary>
    /// Scans rows in order comparing script references and returns the first bubble whose GridItem
    /// holds this script, or null when none does.
    /// </summary>
    public Bubble GetThisBubble(BubbleBaseScript _script)
    {
        for (int yy = 0; yy < _Level.bubbles.Count; yy++)
        {
            for (int xx = 0; xx < _Level.bubbles[yy].row.Count; xx++)
            {
                if (_Level.bubbles[yy].row[xx].gridItem.script == _script)
                {
                    return _Level.bubbles[yy].row[xx];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Later GetThisBubble, GetCoordinatesList and GetLevelClassAs2DList calls see the new item.
    /// </summary>
    public void SyncList(GridItem _item, int _yy, int _xx)
    {
        GetBubble(_yy, _xx).gridItem = _item;
    }

    /// <summary>
    /// Builds new lists each call but reuses the GridItem objects, so changes made through them
    /// show up in _Level. It also recounts bubbles: a row holding None and two coloured bubbles
    /// adds 2 to _count.
    /// </summary>
    public List<List<GridItem>> GetLevelClassAs2DList()
    {
        _count = 0;
        List<List<GridItem>> newItems = new List<List<GridItem>>();
        for (int yy = 0; yy < _Level.bubbles.Count; yy++)
        {
            List<GridItem> temp = new List<GridItem>();
            for (int xx = 0; xx < _Level.bubbles[yy].row.Count; xx++)
            {
                temp.Add(GetBubble(yy, xx).gridItem);
                // does not count empty elements. We want to know the amount of bubbles to be used in free play mode.
                if (GetBubble(yy, xx).colour != (int)GeneralScript.Groups.None) { _count++; }
                _elements++;
            }
            newItems.Add(temp);
        }
        return newItems;
    }

    /// <summary>
    /// May still hold an earlier level's count if GetLevelClassAs2DList has not run since the last
    /// load.
    /// </summary>
    public int NumberOfBubbles()
    {
        return _count;
    }

    /// <summary>
    /// Flattens coordinates row by row, row 0 first.
    /// </summary>
    public List<Vector2> GetCoordinatesList()
    {
        List<Vector2> newItems = new List<Vector2>();
        for (int yy = 0; yy < _Level.bubbles.Count; yy++)
        {
            for (int xx = 0; xx < _Level.bubbles[yy].row.Count; xx++)
            {
                newItems.Add(_Level.bubbles[yy].row[xx].gridItem.coordinates);
            }
        }
        return newItems;
    }

    /* ------ Returning data to the world that people use (getters and setters) ------ */
    public int BubblesPerRow { get => _Level.bubblesPerRow; set => _Level.bubblesPerRow = value; }
    /// <summary>
    /// These wrappers touch only the in-memory _Level, never the TextAsset, and the next load
    /// replaces their values.
    /// </summary>
    public int NumberOfRows { get => _Level.numberOfRows; set => _Level.numberOfRows = value; }
    public int RowsOnScreen { get => _Level.rowsOnScreen; set => _Level.rowsOnScreen = value; }
    public int NumberBubblesAllowed { get => _Level.numberOfBubblesAllowed; set => _Level.numberOfBubblesAllowed = value; }
    public GeneralScript.GameMode GameModeType { get => _Level.gameMode; set => _Level.gameMode = value; }
    public int GameCompleteTime { get => _Level.secondsToComplete; set => _Level.secondsToComplete = value; }
    public int ScoreStarOne { get => _Level.scoreStarOne; set => _Level.scoreStarOne = value; }
    public int ScoreStarTwo { get => _Level.scoreStarTwo; set => _Level.scoreStarTwo = value; }
    public int ScoreStarThree { get => _Level.scoreStarThree; set => _Level.scoreStarThree = value; }
    public GlobalController.Consumables RewardOnComplete { get => _Level.rewardOnComplete; set => _Level.rewardOnComplete = value; }
    public Level.GroupColours GroupColours { get => _Level.groupColours; set => _Level.groupColours = value; }
    public List<GeneralScript.Groups> StartingColours { get => _Level.startingColours; set => _Level.startingColours = value; }
    public BossController.BossType BossType { get => _Level.bossType; set => _Level.bossType = value; }
    public int BossFreedom { get => _Level.radialFreedom; set => _Level.radialFreedom = value; }
    public int BossFrequency { get => _Level.attackFrequency; set => _Level.attackFrequency = value; }
    public int BossMaxHits { get => _Level.maxHitsUntilDeath; set => _Level.maxHitsUntilDeath = value; }
    public List<BossController.BossWeaponSystem> BossWeaponSystem { get => _Level.weaponSystem; set => _Level.weaponSystem = value; }
    public bool Boobytrap { get => _Level.isBoobytrap; set => _Level.isBoobytrap = value; }
    /* ----------------------------------------------------------------------------- */

    [System.Serializable]
    public class Levels
    {
        /// <summary>
        /// Level JSON assets for one chapter, indexed by level number.
        /// </summary>
        public List<TextAsset> _levels = new List<TextAsset>();
    }

    /// <summary>
    /// JsonUtility fills these public fields by name, so renaming one stops it loading; keys absent
    /// from an asset keep the defaults here.
    /// </summary>
    [System.Serializable]
    public class Level
    {
        public int index;
        public int bubblesPerRow;
        public int numberOfRows;
        public int rowsOnScreen;
        public int numberOfBubblesAllowed;
        public int secondsToComplete;
        public GlobalController.Consumables rewardOnComplete;
        public GeneralScript.GameMode gameMode;
        public int scoreStarOne;
        public int scoreStarTwo;
        public int scoreStarThree;
        public bool isBoobytrap;
        /// <summary>
        /// Compared with the requested ChapterLevel in GetCurrentChapterLevel to catch an asset
        /// filed under the wrong chapter or level.
        /// </summary>
        public ChapterLevel chapterLevelBelong;
        [Space] public bool[] coloursToUse;
        /* ------- BOSS SETTINGS ------- */
        [Space] public BossController.BossType bossType;
        public int radialFreedom; // Smaller the number the less likly
        public int attackFrequency;
        public int maxHitsUntilDeath;
        public GroupColours groupColours = new GroupColours();
        public List<GeneralScript.Groups> startingColours = new List<GeneralScript.Groups>();
        public List<BossController.BossWeaponSystem> weaponSystem = new List<BossController.BossWeaponSystem>();
        /* ------------------------------ */
        [Space] public List<Bubbles> bubbles = new List<Bubbles>();
        [System.Serializable]
        // I cannot think of a better way to do this, do not change any of the orders, always add onto the end!
        public class GroupColours
        {
            public Common.LibraryColours groupAColour;
            public Common.LibraryColours groupBColour;
            public Common.LibraryColours groupCColour;
            public Common.LibraryColours groupDColour;
            public Common.LibraryColours groupEColour;
            public Common.LibraryColours groupFColour;
            public Common.LibraryColours groupGColour;
            public Common.LibraryColours groupRandomColour;

        }

    }

    [System.Serializable]
    public class Bubbles
    {
        public List<Bubble> row = new List<Bubble>();
    }

    /// <summary>
    /// A colour equal to Groups.None counts as empty in GetLevelClassAs2DList; SerializeDataToGrid
    /// overwrites gridItem after every parse.
    /// </summary>
    [System.Serializable]
    public class Bubble
    {
        public int colour;
        public int special;
        public int positional;
        [Header("Serialized")]
        public GridItem gridItem;

    }

    /// <summary>
    /// _c must be a valid index into _chapterNames.
    /// </summary>
    public string GetChapterName(int _c)
    {
        return _chapterNames[_c];
    }

    /* OVERVIEW */
    #region OVERVIEW
    [System.Serializable]
    public class OverviewChapterLevel
    {
        public List<OverviewLevel> _level = new List<OverviewLevel>();
    }

    [System.Serializable]
    public class OverviewLevel
    {
        public GlobalController.Consumables _completeReward;
        public int scoreStarOne;
        public int scoreStarTwo;
        public int scoreStarThree;
        public bool boobytrap;
    }
    /// <summary>
    /// Clears first so repeated calls rebuild rather than append. Each asset is parsed into a
    /// throwaway Level and only its reward, star thresholds and boobytrap flag are kept; chapters
    /// of 3 and 5 assets give two entries of 3 and 5 levels.
    /// </summary>
    public void GetChapterLevelOverview()
    {
        _OverviewChapter.Clear();
        for (int c = 0; c < _chapters.Count; c++)
        {
            List<OverviewLevel> _level = new List<OverviewLevel>();
            for (int l = 0; l < _chapters[c]._levels.Count; l++)
            {
                string _text = _chapters[c]._levels[l].text;
                // Instantiate
                Level _data = JsonUtility.FromJson<Level>(_text);

                OverviewLevel _l = new OverviewLevel();
                _l._completeReward = _data.rewardOnComplete;
                _l.scoreStarOne = _data.scoreStarOne;
                _l.scoreStarTwo = _data.scoreStarTwo;
                _l.scoreStarThree = _data.scoreStarThree;
                _l.boobytrap = _data.isBoobytrap;
                _level.Add(_l);
            }
            OverviewChapterLevel _oc = new OverviewChapterLevel();
            _oc._level = _level;
            _OverviewChapter.Add(_oc);
        }
    }
    #endregion
    /* --------- */

    public RewardConsumable GetLevelReward(ChapterLevel _cl)
    {
        // Reads the start-up overview rather than _Level, so any level's reward is available
        // without loading it; the quantity is always 1.
        return new RewardConsumable { _consumable = _OverviewChapter[_cl.chapter]._level[_cl.level]._completeReward, _quantity = 1 };
    }

    public RewardConsumable GetLevelReward()
    {
        // Uses the last requested ChapterLevel even when the loaded JSON disagrees.
        ChapterLevel _cl = GetCurrentChapterLevel();
        return new RewardConsumable { _consumable = _OverviewChapter[_cl.chapter]._level[_cl.level]._completeReward, _quantity = 1 };
    }
    public class RewardConsumable // Basically a common :D
    {
        public GlobalController.Consumables _consumable;
        public int _quantity;

    }

}
