using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the board grid, holding its world location, its colour, special and positional
/// state, and the bubble object that fills it.
/// </summary>
[System.Serializable]
public class GridItem
{
    public GeneralScript.Groups colour;
    public Vector2 location;
    public Vector2 coordinates;
    public GameObject obj;
    public GeneralScript.Specials special;
    public GeneralScript.Positional positional;
    public BubbleBaseScript script;

    /// <summary>
    /// Left false by the constructor; nothing in this class sets it.
    /// </summary>
    public bool isAnchor;

    /// <summary>
    /// A new cell starts empty, with colour and special None, until it is populated from the level data.
    /// </summary>
    public GridItem(Vector2 loc)
    {
        this.colour = GeneralScript.Groups.None;
        this.special = GeneralScript.Specials.None;
        this.location = loc;
    }

    public void SetLocation(Vector2 loc)
    {
        this.location = loc;
    }

    /// <summary>
    /// The script is cached only for a non-null object, so setting the object to null leaves the
    /// old script reference in place.
    /// </summary>
    public void SetObj(GameObject _obj)
    {
        this.obj = _obj;
        if (_obj != null)
        {
            this.script = _obj.GetComponent<BubbleBaseScript>();
        }
    }

    public void SetColour(GeneralScript.Groups col)
    {
        this.colour = col;
    }

    public void SetSpecial(GeneralScript.Specials spec)
    {
        this.special = spec;
    }

    public void SetPositional(GeneralScript.Positional pos)
    {
        this.positional = pos;
    }

    /// <summary>
    /// The ints are cast straight to the enums without any range check, so out-of-range values pass
    /// through as undefined members.
    /// </summary>
    public void SetBubble(int col, int spec, int pos)
    {
        this.colour = (GeneralScript.Groups)col;
        this.special = (GeneralScript.Specials)spec;
        this.positional = (GeneralScript.Positional)pos;
    }
}

/// <summary>
/// Holds the board as rows of cells and drives the start-up animation, chain detection and the
/// search for bubbles that stay attached.
/// </summary>
public class InGameGrid : MonoBehaviour {
    /// <summary>
    /// Indexed as gridList[y][x], row first. Odd rows hold one cell fewer than even rows.
    /// </summary>
    public List<List<GridItem>> gridList = new List<List<GridItem>>();
    /// <summary>
    /// Holds one camera y per grid row, indexed by the row number, so it must grow in step with
    /// gridList.
    /// </summary>
    public List<float> yPosForCam = new List<float>();
    private Vector3 camPos = new Vector3(0, 0, -10);

    [Space()]
    private Vector2 startPoint;

    //Data access
    private GeneralScript general;

    //Prefabs
    public GameObject emptyBubblePrefab;

    public GameObject cam;
    public int lowestY;
    bool skipBubblesAppearing = false;

    /// <summary>
    /// The first instance to wake keeps the singleton, and any later instance leaves it unchanged.
    /// </summary>
    public static InGameGrid Instance;
    public List<Vector2> chainLocs = new List<Vector2>();
    public List<Vector2> stayLocs = new List<Vector2>();

    int bubbleCount = 0;
    public int _maxHeightChecker = 10;

    public GameObject anchorPrefab;

    /// <summary>
    /// Counts the cells whose colour is not None, whether or not a bubble object has been created
    /// for them.
    /// </summary>
    public int GetGridCount()
    {
        int count = 0;
        for (int y = 0; y < gridList.Count; y++)
        {
            for (int x = 0; x < gridList[y].Count; x++)
            {
                if (gridList[y][x].colour != GeneralScript.Groups.None)
                {
                    count++;
                }
            }
        }
        return count;
    }

    public Transform cam1;
    public Transform cam2;

    public Transform background;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        emptyBubblePrefab = Resources.Load<GameObject>("Prefabs/BubblePrefab");
    }

    // Use this for initialization
    void Start()
    {
        general = GeneralScript.Instance;
        // This start point is stored but never read here; SetupGrid lays out the board from
        // general.startPoint instead.
        startPoint = new Vector2(-(general.topRight.x) + (general.bubbleScale / 2), (general.topRight.y) - (general.bubbleScale / 2) + ((GeneralScript.Instance.NumberOfRows - GeneralScript.Instance.RowsOnScreen) * general.bubbleScale));
    }

    public float ySpacing;

    // Update is called once per frame
    void Update()
    {
        if (!GeneralScript.Instance.gameReady)
            return;

        // The camera eases toward camPos at 5 units per second, except during the Finish phase.
        if (cam.transform.position != camPos)
        {
            if (GameplayManager.Instance.GamePhase != GameplayManager._GamePhases.Finish)
            {
                cam.transform.position = Vector3.MoveTowards(cam.transform.position, camPos, 5 * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Sets up the initial memory grid with the correct co-ordinates of each bubble
    /// </summary>
    public void SetupGrid()
    {
        //Initialise the colours from the level configuration
        InitialiseColours();

        // Rows overlap by 15% of a bubble so that the offset hex rows nest. With a scale of 1, the
        // rows sit 0.85 apart.
        ySpacing = general.bubbleScale * 0.15f;

        // Rows are added until the next row would fall below the bottom edge of the screen, so the
        // row count depends on screen height and not on the level.
        for (int i = 0; (general.startPoint.y - i * (general.bubbleScale-ySpacing)) > (-general.topRight.y); i++)
        {
            gridList.Add(new List<GridItem>());
            for (int j = 0; j < GeneralScript.Instance.BubblesPerRow; j++)
            {
                Vector2 loc = new Vector2(general.startPoint.x + (j * general.bubbleScale), general.startPoint.y - (i * (general.bubbleScale-ySpacing)));
                gridList[i].Add(new GridItem(loc));
            }
            // Odd rows drop their last cell and shift right by half a bubble, which gives the
            // staggered hex layout.
            if (i % 2 != 0)
            {
                gridList[i].RemoveAt(gridList[i].Count - 1);
                foreach (GridItem item in gridList[i])
                {
                    item.SetLocation(item.location + new Vector2((general.bubbleScale / 2), 0));
                }
            }
        }

        for (int i = 0; i < gridList.Count; i++)
        {
            // Every on-screen row gets the same camera y, worked out from the top row, so the
            // camera only starts to follow from the first row past the screen.
            if (i < GeneralScript.Instance.RowsOnScreen)
            {
                float _top = (gridList[0][0].location.y + (general.bubbleScale / 2));
                float _distToBottom = _top - general.topRight.y;
                yPosForCam.Add(_distToBottom + (GameMenuUI.Instance.GetYCoordinate()) + (general.bubbleScale/2 - ySpacing));
            }

            else if (i == GeneralScript.Instance.NumberOfRows)
            {
                // The row at index NumberOfRows gets a camera y of 0. Each later row then
                // continues stepping down from it.
                yPosForCam.Add(0);
            }
            else
            {
                // Each further row lowers the camera by one row spacing. With a scale of 1, each
                // step is 0.85.
                yPosForCam.Add(yPosForCam[i - 1] - (general.bubbleScale - ySpacing));
            }
        }

        // PopulateGrid needs the full grid and the camera table to exist first, because it fills
        // cells by index.
        PopulateGrid();
    }

    /// <summary>
    /// Adds the loaded in level configuration to the in-game grid.
    /// </summary>
    private void PopulateGrid()
    {
        List<List<GridItem>> levelList = LevelManager.Instance.GetLevelClassAs2DList();

        for (int y = 0; y < levelList.Count; y++)
        {
            // Level rows beyond the grid built for this screen, or beyond NumberOfRows, are
            // dropped.
            if (y >= gridList.Count)
                continue;

            if (y >= GeneralScript.Instance.NumberOfRows)
                continue;

            for (int x = 0; x < levelList[y].Count; x++)
            {
                // A Random cell is given a concrete group now, so the rest of the grid never holds
                // Random.
                if (levelList[y][x].colour != GeneralScript.Groups.Random)
                {
                    gridList[y][x].SetColour(levelList[y][x].colour);
                }
                else
                {
                    gridList[y][x].SetColour(Common.Instance.GenerateRandomGroup());
                }

                gridList[y][x].SetSpecial(levelList[y][x].special);
                gridList[y][x].SetPositional(levelList[y][x].positional);
                if (gridList[y][x].colour != GeneralScript.Groups.None)
                {
                    bubbleCount++;
                    // lowestY ends at the last populated row read, which sets where the start-up
                    // camera comes to rest.
                    lowestY = y;
                }

                if(gridList[y][x].positional == GeneralScript.Positional.BossLocation)
                {
                    BossController.Instance.BossPositonCoords.Add(new Vector2(x, y));
                }

            }
        }

        // Boss coordinates are collected from every row first and only then ordered.
        BossController.Instance.OrderBossCoords();

        BuildGrid();
    }

    /// <summary>
    /// Calculates the initial start up animation's time, this ensures visually consistent start ups no matter the size of the grid
    /// </summary>
    /// <returns></returns>
    private float CalculateAnimationTime()
    {
        int per_col = 2;
        float deltaTime = 0.3f;

        float modifier = 0.10f;
        float _animation_time = 0;

        for (int i = 0; i < gridList.Count; i++)
        {
            int _col = 0;
            int _number_in_row = 0;
            for (int j = 0; j < gridList[i].Count; j++)
            {
                GridItem item = gridList[i][j];
                if (item.obj != null)
                {
                    _number_in_row++;
                }
            }

            // Sparse rows add more time. A row with 3 bubbles scores 7, which adds 7/150, or about
            // 0.047.
            float _row_score = Mathf.Clamp(10 - _number_in_row, 0, 10);

            _animation_time += _row_score / 150;

            for (int j = 0; j < gridList[i].Count; j++)
            {
                GridItem item = gridList[i][j];
                if (item.obj != null)
                {
                    // In rows with fewer than 4 bubbles each bubble adds 0.03. In fuller rows,
                    // 0.03 is added after roughly every third bubble.
                    if (_number_in_row < 4)
                    {

                        _animation_time += (modifier * deltaTime);
                        _col = 0;
                    }
                    else if (_col > per_col)
                    {
                        _animation_time += (modifier * deltaTime);
                        _col = 0;
                    }

                    _col++;
                }
            }
        }

        return _animation_time;
    }

    /// <summary>
    /// Loops through each row of the grid and uses a random corresponding index to animate each bubble in each row.
    /// </summary>
    private void BuildGrid()
    {
        for (int i = 0; i < gridList.Count; i++)
        {
            for (int j = 0; j < gridList[i].Count; j++)
            {
                GridItem item = gridList[i][j];

                if (item.colour != GeneralScript.Groups.None)
                {
                    GameObject obj;

                    if (item.special != GeneralScript.Specials.None)
                    {
                        // Special bubbles use the prefab indexed by the Specials enum value, so
                        // that list must follow the same order as the enum.
                        obj = Instantiate(general.specialBubbles[(int)item.special]);
                        if (item.special == GeneralScript.Specials.ReleaseTrapped)
                        {
                            // A ReleaseTrapped bubble anywhere on the board switches the whole
                            // game mode and hides the foam.
                            GeneralScript.Instance.GameModeType = GeneralScript.GameMode.ReleaseAllTrapped;
                            if (general.foam.activeSelf)
                            {
                                general.foam.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        obj = Instantiate(emptyBubblePrefab);
                    }
                    gridList[i][j].SetObj(obj);
                    // The cell's object is set before syncing, so LevelManager receives the
                    // created object.
                    LevelManager.Instance.SyncList(item, i, j);

                    obj.transform.SetParent(transform);
                    obj.transform.localScale= new Vector2(general.bubbleScale, general.bubbleScale);
                    obj.transform.position = item.location;

                    BubbleBaseScript script = obj.GetComponent<BubbleBaseScript>();
                    script.Stick(false);
                    script.positionInGrid = new Vector2(j, i);
                    script.colour = gridList[i][j].colour;
                    script.Special = gridList[i][j].special;
                    script.positional = gridList[i][j].positional;
                    script.CheckColour();
                    script.GetSurroundingBubbles();

                    gridList[i][j].coordinates = new Vector2(j, i);

                    // Bubbles are created inactive, and Anim_ShowGrid reveals them row by row.
                    obj.SetActive(false);
                }

            }
        }

        co_show_grid = StartCoroutine(Anim_ShowGrid());
    }

    Coroutine co_show_grid;

    private IEnumerator Anim_ShowGrid()
    {
        selnorio = cam1.Find("Characters");
        // The character is moved under the background for the intro so it travels with the
        // background tween, and it is moved back under the camera after the intro.
        selnorio.SetParent(background);        // Parent `Selnorio` to the `background`
        selnorio.localPosition = new Vector3(-(EnvironmentManager.Instance.GetBackgroundLoc() / 2), 0, 0);
        selnorio.transform.Find("SelnorioHoldThrow").gameObject.layer = 9;
        background.localPosition = new Vector3(0, -100, 1000);
        // The camera starts just above the top row's position and then tweens down to the lowest
        // populated row.
        cam1.position = new Vector3(0, yPosForCam[0] + 1, -10);

        yield return new WaitForSeconds(0.5f);

        float _lowest = yPosForCam[lowestY];
        // The tweens run for 1 second longer than the computed reveal time, because _time adds 2
        // and each tween subtracts 1.
        float _time = CalculateAnimationTime() + 2;

        iTween.MoveTo(background.gameObject, iTween.Hash("y", 0, "time", _time-1, "easetype", "easeInQuad", "name", "iTween_StartBackground"));
        iTween.MoveTo(cam1.gameObject, iTween.Hash("y", _lowest, "time", _time-1, "easetype", "easeInQuad", "oncompletetarget", this.gameObject, "oncomplete", "iTween_OnComplete_Parallax", "name", "iTween_StartCamera"));

        int per_col = 5;
        float speed = 0.5f;
        float speed_skip = 0.1f;
        float deltaTime = 0.1f;
        float deltaOver = 150f;
        for (int i = 0; i < gridList.Count; i++)
        {
            // Bubbles in a row are revealed in a shuffled order. The indices are drawn up front
            // for every cell in the row, including empty ones.
            List<int> order = RandomOrderList(0, gridList[i].Count - 1);

            int _col = 0;
            int _number_in_row = 0;

            for (int j = 0; j < gridList[i].Count; j++)
            {
                GridItem item = gridList[i][j];
                if (item.obj != null)
                {
                    _number_in_row++;
                }
            } 

            if(skipBubblesAppearing)
            {
                // When skipping, the pause before each row is halved by raising the divisor from
                // 150 to 300.
                deltaOver = 300f;
            }

            // Rows with fewer bubbles wait longer, up to 10/150 of a second for an empty row.
            float _overall_wait = Mathf.Clamp(10 - _number_in_row, 0, 10);

            yield return new WaitForSeconds(_overall_wait / deltaOver);

            for (int j = 0; j < order.Count; j++)
            {
                GridItem item = gridList[i][order[j]];

                if (skipBubblesAppearing)
                {
                    per_col = 8;
                    speed = speed_skip;
                }

                if (item.obj != null)
                {

                    item.obj.SetActive(true);
                    // When skipping, no per-bubble waits occur, so each remaining row appears
                    // within a single frame.
                    if (!skipBubblesAppearing)
                    {
                        if (_number_in_row < 4)
                        {

                            yield return new WaitForSeconds(deltaTime * speed);
                            _col = 0;
                        }
                        else if (_col > per_col)
                        {
                            yield return new WaitForSeconds(deltaTime * speed);
                            _col = 0;
                        }
                    }

                    _col++;
                }
            }
        }

        // The game does not start until the camera tween reports completion, even if every bubble
        // has already been revealed.
        while (!_parallax_complete)
            yield return null;

        yield return new WaitForEndOfFrame();

        selnorio.SetParent(cam1);        // Parent `Selnorio` back to the camera
        selnorio.localPosition = new Vector3(selnorio.localPosition.x, 0f, 0f);
        selnorio.gameObject.layer = 0;
        selnorio.transform.Find("SelnorioHoldThrow").gameObject.layer = 8;

        StartGame();
    }

    bool _parallax_complete = false;
    /// <summary>
    /// iTween calls this by name as the camera tween's oncomplete target, so renaming it breaks the
    /// callback.
    /// </summary>
    public void iTween_OnComplete_Parallax()
    {
        _parallax_complete = true;
    }

    /// <summary>
    /// Starts the game.
    /// </summary>
    private void StartGame()
    {
        general.FinishedBuilding();
        CheckLowestPosition();
        GameplayManager.Instance.Initiate();
        SpawnScript.Instance.Initiate();

        LevelUI.Instance.ShowUI();
    }

    /// <summary>
    /// Restarts both tweens with a 1 second duration and makes the reveal loop run without
    /// per-bubble waits.
    /// </summary>
    public void SkipStartupAnim()
    {
        float _lowest = yPosForCam[lowestY];
        iTween.MoveTo(background.gameObject, iTween.Hash("y", 0, "time", 1, "easetype", "easeOutSine"));
        iTween.MoveTo(cam1.gameObject, iTween.Hash("y", _lowest, "time", 1, "easetype", "easeOutSine", "oncompletetarget", this.gameObject, "oncomplete", "iTween_OnComplete_Parallax"));
        skipBubblesAppearing = true;
    }

    /// <summary>
    /// Creates an ordered list of random integers from a range between two integers.
    /// </summary>
    /// <param name="min">The lower threshold of the list</param>
    /// <param name="max">The upper threshold of the list</param>
    /// <returns>List of ordered random integers</returns>
    private List<int> RandomOrderList(int min, int max)
    {
        List<int> ints = new List<int>();
        List<int> newList = new List<int>();

        for (int i = min; i <= max; i++)
        {
            ints.Add(i);
        }

        while (ints.Count > 1)
        {
            int rand = Random.Range(0, ints.Count);
            newList.Add(ints[rand]);
            ints.RemoveAt(rand);
        }

        newList.Add(ints[0]);
        return newList;
    }

    /// <summary>
    /// Checks the positions of all bubbles surrounding the bubble placed, and groups all bubbles of the same colour into a list.
    /// </summary>
    /// <param name="placed">The position of the last bubble placed</param>
    public void CheckForChainsPrecalculated(Vector2 placed)
    {
        Debug.Log("[InGameGrid] Precalculating Chains at; x " + placed.x + " y " + placed.y + " (" + Time.time + ")");

        _pre_calculation_chain_complete = false;
        chainLocs.Clear();
        StartCoroutine(PrecalculateChains(placed));
    }

    bool _pre_calculation_chain_complete = false;

    /// <summary>
    /// Logic for finding a chain of matching bubbles for sticking or popping.
    /// Yields often to avoid stalling the main thread.
    /// </summary>
    /// <param name="placed">The position of the bubble that starts the chain.</param>
    private IEnumerator PrecalculateChains(Vector2 placed)
    {
        chainLocs.Clear();
        int _x = Mathf.RoundToInt(placed.x);
        int _y = Mathf.RoundToInt(placed.y);

        // Rows more than _maxHeightChecker above the top of the screen are not searched. This is
        // clamped to row 0.
        int _item_check = GridHelpers.TopOfScreenY - _maxHeightChecker;

        if(_item_check < 0)
        {
            _item_check = 0;
        }

        //If the bubble is more than the max height checker above the visible height
        if (placed.y < _item_check)
        {
            //Add the bubble to the chain and return
            gridList[_y][_x].script.popping = true;
            chainLocs.Clear();
            chainLocs.Add(placed);
            _pre_calculation_chain_complete = true;

            Debug.LogWarning("[InGameGrid] Precalculation [Chain] complete, 1 (" + Time.time + ")");
            yield break;
        }

        gridList[_y][_x].script.popping = true;
        bool chain = false;
        chainLocs.Add(new Vector2(_x, _y));

        // Check surrounding bubbles for matches
        // Add surrounding bubbles if they match
        foreach (Vector2 pos in gridList[_y][_x].script.surroundingBubbles)
        {
            int _sx = Mathf.RoundToInt(pos.x);
            int _sy = Mathf.RoundToInt(pos.y);

            GridItem neighbour = gridList[_sy][_sx];

            // The colour is compared to the placed bubble's own script colour, and the neighbour
            // must be matchable and use its colour.
            if (gridList[_y][_x].script != null && neighbour.colour == gridList[_y][_x].script.colour && neighbour.script.CanBeMatched && neighbour.script.useColour)
            {
                chain = true;
                chainLocs.Add(pos);
                neighbour.script.popping = true;
            }
        }

        //If there are no matches, clear the chain and return
        if (!chain)
        {
            gridList[_y][_x].script.popping = false;
            chainLocs.Clear();
            _pre_calculation_chain_complete = true;

            Debug.LogWarning("[InGameGrid] Precalculation [Chain] complete, 1 (" + Time.time + ")");
            yield break;
        }

        //Setup a simple index counter, and set a private int for counting over frames in this method
        int i = 1;
        int _p = -1;

        //Loop through the surrounding bubbles of the matching bubbles, until there are no more to check; 
        // chainLocs.Count is recalculated because matching bubbles are added to the list while looping
        while (i != chainLocs.Count)
        {
            int _chx = Mathf.RoundToInt(chainLocs[i].x);
            int _chy = Mathf.RoundToInt(chainLocs[i].y);
            BubbleBaseScript _curr = gridList[_chy][_chx].script;

            foreach (Vector2 pos in _curr.surroundingBubbles)
            {
                GridItem surroundingBubble = gridList[(int)pos.y][(int)pos.x];

                if (surroundingBubble.colour != GeneralScript.Groups.None)
                {
                    if (gridList[(int)placed.y][(int)placed.x].obj != null && surroundingBubble.colour == gridList[(int)placed.y][(int)placed.x].script.colour && !surroundingBubble.script.popping)
                    {
                        if (surroundingBubble.script.CanBeMatched && surroundingBubble.script.useColour)
                        {
                            surroundingBubble.script.popping = true;
                            chainLocs.Add(pos);
                        }
                    }
                }
            }

            i++;
            _p++;

            // Yields once every 7 expansions to spread the search across frames.
            if(_p > 5)
            {
                yield return new WaitForEndOfFrame();
                _p = 0;
            }
        }

        //If there are fewer than three bubbles in the chain, reset all bubbles and clear the chain
        if (chainLocs.Count < 3)
        {
            foreach (Vector2 loc in chainLocs)
            {
                gridList[(int)loc.y][(int)loc.x].script.popping = false;
            }
            chainLocs.Clear();
        }

        yield return new WaitForFixedUpdate();

        Debug.LogWarning("[InGameGrid] Precalculation [Chain] complete, 2 (" + Time.time + ")");

        _pre_calculation_chain_complete = true;
    }

    public void GetChainCalculcations()
    {
        StartCoroutine(WaitForChianPrecalulcations());
    }

    /// <summary>
    /// Hands the chain to GameplayManager once the search finishes, waiting if it has not, then
    /// clears the flag for the next shot.
    /// </summary>
    private IEnumerator WaitForChianPrecalulcations()
    {
        if (!_pre_calculation_chain_complete)
        {
            Debug.LogError("[InGameGrid] Fatal Error; Precalculation [Chain] didn't finish in time. (" + Time.time + ")");
            Debug.LogError("[InGameGrid] Waiting for precalculations to finish...");
        }

        while (!_pre_calculation_chain_complete)
            yield return null;

        GameplayManager.Instance.SetChains(chainLocs);
        _pre_calculation_chain_complete = false;

        yield break;
    }

    /// <summary>
    /// Clears both completion flags, so any wait already started blocks until a new calculation
    /// finishes.
    /// </summary>
    public void FiringSpecial()
    {
        _pre_calculation_chain_complete = false;
        _pre_calculation_staying_complete = false;
    }

    bool _pre_calculation_staying_complete = false;

    private IEnumerator WaitForStayPrecalulcations()
    {
        if (!_pre_calculation_staying_complete)
        {
            Debug.Log("[InGameGrid] Waiting for precalculations to finish...");
        }

        while (!_pre_calculation_staying_complete)
            yield return null;

        yield return new WaitForEndOfFrame();
        GameplayManager.Instance.SetDropped(stayLocs);
        _pre_calculation_staying_complete = false;

        yield break;
    }

    public void CheckForStayingPrecalculated()
    {
        Debug.Log("[InGameGrid] Precalculating Staying (" + Time.time + ")");

        _pre_calculation_staying_complete = false;
        stayLocs.Clear();
        StartCoroutine(PrecalculateStayingBubbles());
        // Both coroutines start together, and the waiter only passes stayLocs on once the flag is
        // set at the end of the search.
        StartCoroutine(WaitForStayPrecalulcations());
    }

    public int _stayingCount = 0;

    public int checkFrom;
    /// <summary>
    /// Logic for finding any bubbles that will stay on the grid after a chain is popped.
    /// Yields often to avoid stalling the main thread.
    /// </summary>
    private IEnumerator PrecalculateStayingBubbles()
    {
        //Setup staying list and count
        stayLocs.Clear();
        _stayingCount = 0;

        if (GridHelpers.TopOfScreenY - _maxHeightChecker <= 0)
        {
            checkFrom = 0;
        }
        else
        {
            checkFrom = GridHelpers.TopOfScreenY - _maxHeightChecker;
        }
        Debug.Log("Checkfrom " + checkFrom);

        //If any anchors are in the row, move the check up by 1 row
        // Only anchors that are helping need to be checked for; so moving by 1 is okay.
        bool completeAnchorCheck = false;
        bool hasAnchor = false;
        // The seed row steps up one row at a time while it contains an anchored cell, stopping at
        // row 0.
        while (!completeAnchorCheck)
        {
            hasAnchor = false;
            foreach (GridItem item in gridList[checkFrom])
            {
                if (item.positional == GeneralScript.Positional.Anchored)
                {
                    checkFrom--;
                    if (checkFrom < 0)
                    {
                        checkFrom = 0;
                    }

                    hasAnchor = true;
                    break;
                }
            }

            if(!hasAnchor)
            {
                completeAnchorCheck = true;
            }

            if (checkFrom <= 0)
            {
                checkFrom = 0;
                completeAnchorCheck = true;
            }
        }

        //For each bubble in the top row, add the location to the stay list; we don't check for surrounding bubble of that row because; they stay anway!
        for (int i = 0; i < gridList[checkFrom].Count; i++)
        {
            if (gridList[checkFrom][i].obj)
            {
                stayLocs.Add(new Vector2(i, checkFrom));
            }
        }

        //We have to seek a little further for anchors as they're the only bubbles capable of staying attached if there is no one surrounding them
        GameObject[] anchors = GameObject.FindGameObjectsWithTag("Anchor");
        for (int i = 0; i < anchors.Length; i++)
        {
            bool _stays = false;
            // This counts every tagged anchor, including those that do not stay.
            _stayingCount++;
            BubbleBaseScript _anchor = anchors[i].GetComponent<BubbleBaseScript>();
            //Anchors that are in a lower position aren't required
            //Let's keep them _stays false for those cases
            if (_anchor.positionInGrid.y > checkFrom)
            {
                //If the anchor is in the chain, we can skip
                //Otherwise check the surrounding bubbles
                if(!_anchor.popping || (_anchor.popping && _anchor.Special == GeneralScript.Specials.IceBomb))
                {
                    foreach (Vector2 loc in _anchor.surroundingBubbles)
                    {
                        //If there is atleast ONE bubble around this anchor
                        if (gridList[(int)loc.y][(int)loc.x].colour != GeneralScript.Groups.None)
                        {
                            //If the bubble is NOT in the chain
                            if (!GameplayManager.Instance.chainList.Contains(loc))
                            {
                                _stays = true;
                                break;
                            }
                        }
                    }

                    //If the anchor is sticking, add it to the list
                    if (_stays)
                    {
                        if(_anchor.positionInGrid == new Vector2(0, 24))
                        {
                            Debug.LogError("FoundAndSurrounded");
                        }

                        if (!stayLocs.Contains(_anchor.positionInGrid))
                        {
                            stayLocs.Add(_anchor.positionInGrid);
                        }
                    }
                }
            }
        }

        yield return new WaitForFixedUpdate();

        yield return new WaitForEndOfFrame();

        StartCoroutine(CheckBubblesToStayPerRow());
    }

    private IEnumerator CheckBubblesToStayPerRow()
    {
        int _p = -1;
        //Loop through each bubble that's staying 
        // stayLocs - Grid locations of each bubble that will stay
        for (int i = 0; i < stayLocs.Count; i++)
        {
            //Set the bubble positions based off the staying list
            int _x = Mathf.RoundToInt(stayLocs[i].x);
            int _y = Mathf.RoundToInt(stayLocs[i].y);
            BubbleBaseScript _bubble = gridList[_y][_x].script;

            if (_bubble)
            {
                //Loop through each surrounding bubble of the staying bubble
                //Surrounding bubbles that also stay are added to the staying list, so they are checked in turn
                foreach (Vector2 loc in _bubble.surroundingBubbles)
                {
                    //If the surrounding bubble is below the row being checked from
                    if (loc.y > checkFrom)
                    {
                        //Get the position of the surrounding bubbles from the coordinates of the staying bubbles
                        int xp = Mathf.RoundToInt(loc.x);
                        int yp = Mathf.RoundToInt(loc.y);
                        //If the bubble exists
                        if (gridList[yp][xp].colour != GeneralScript.Groups.None)
                        {
                            //If the surrounding bubble isn't already staying
                            if (!stayLocs.Contains(loc))
                            {
                                stayLocs.Add(loc);
                                _stayingCount++;
                            }
                        }
                    }
                }
            }

            _p++;
            if(_p > 25)
            {
                yield return new WaitForEndOfFrame();
                _p = 0;
            }
        }

        yield return new WaitForEndOfFrame();

        //Condition for when the player is playing so fast that the bubbles queued in game are comnig from an entirely diff group of surrounding bubbles
        yield return new WaitForFixedUpdate();

        // Bubbles still queued in GameplayManager are always kept, even when they are not
        // connected to the seeds.
        for(int i = 0; i < GameplayManager.Instance._waitingBubblesQueue.Count; i++)
        {
            if(GameplayManager.Instance._waitingBubblesQueue[i] != null)
            {
                if(!stayLocs.Contains(GameplayManager.Instance._waitingBubblesQueue[i].positionInGrid))
                {
                    stayLocs.Add(GameplayManager.Instance._waitingBubblesQueue[i].positionInGrid);
                }
            }
        }

        yield return new WaitForFixedUpdate();



        Debug.LogWarning("[InGameGrid] Precalculation [Staying] complete, 2 (" + Time.time + ")");

        _pre_calculation_staying_complete = true;
    }

    /// <summary>
    /// Destroys all the bubbles on the grid; used after a level failure, or if the player wants to quit.
    /// </summary>
    public void HideAndKillGrid()
    {
        for (int i = 0; i < gridList.Count; i++)
        {
            for (int j = 0; j < gridList[i].Count; j++)
            {
                if (gridList[i][j].obj != null)
                {
                    gridList[i][j].script.HideFromSceneAndDestroy();
                }
            }
        }
    }

    /// <summary>
    /// Loops through the grid from the bottom up, and check if there is a bubble placed.
    /// This defines the 'lowest y' position it will set the camera based off this as well.
    /// </summary>
    public void CheckLowestPosition()
    {
        int i = gridList.Count - 1;
        bool _bubbleAtPosition = false;

        // Scans from the bottom row upward, stopping after the first row that has a coloured cell.
        // That row becomes lowestY.
        while (!_bubbleAtPosition && i >= 0)
        {
            for (int j = 0; j < gridList[i].Count; j++)
            {
                if (gridList[i][j].colour != GeneralScript.Groups.None)
                {
                    _bubbleAtPosition = true;
                    lowestY = i;
                }
            }
            i--;
        }

        // On an empty board, camPos and lowestY are left unchanged.
        if (!_bubbleAtPosition)
            return;

        // Update eases the camera toward this target.
        camPos = new Vector3(0, yPosForCam[lowestY], -10);

        // i has already been decremented past lowestY, so this fires when the lowest bubble is two
        // rows from the bottom of the grid.
        if (i == gridList.Count - 3)
        {
            GenNewLine();
        }
    }

    /// <summary>
    /// Adds a new row to the level grid - row is a duplicate of 3 rows above it, layered on-top.
    /// </summary>
    public void GenNewLine()
    {
        gridList.Add(new List<GridItem>());

        foreach (GridItem item in gridList[gridList.Count - 3])
        {
            gridList[gridList.Count - 1].Add(new GridItem(new Vector2(item.location.x, item.location.y - ((general.bubbleScale - ySpacing) * 2))));
        }

        // Keeps yPosForCam the same length as gridList, one spacing below the previous row.
        yPosForCam.Add(yPosForCam[yPosForCam.Count-1] - (general.bubbleScale - ySpacing));
    }

    public List<GeneralScript.Groups> coloursRemaining = new List<GeneralScript.Groups>();

    /// <summary>
    /// Initialises the colours from the level's configureation.
    /// </summary>
    private void InitialiseColours()
    {
        if (LevelManager.Instance.GroupColours.groupAColour != Common.LibraryColours.NONE)
        {
            coloursRemaining.Add(GeneralScript.Groups.A);
        }
        if (LevelManager.Instance.GroupColours.groupBColour != Common.LibraryColours.NONE)
        {
            coloursRemaining.Add(GeneralScript.Groups.B);
        }
        if (LevelManager.Instance.GroupColours.groupCColour != Common.LibraryColours.NONE)
        {
            coloursRemaining.Add(GeneralScript.Groups.C);
        }
        if (LevelManager.Instance.GroupColours.groupDColour != Common.LibraryColours.NONE)
        {
            coloursRemaining.Add(GeneralScript.Groups.D);
        }
        if (LevelManager.Instance.GroupColours.groupEColour != Common.LibraryColours.NONE)
        {
            coloursRemaining.Add(GeneralScript.Groups.E);
        }
        if (LevelManager.Instance.GroupColours.groupFColour != Common.LibraryColours.NONE)
        {
            coloursRemaining.Add(GeneralScript.Groups.F);
        }
        if (LevelManager.Instance.GroupColours.groupGColour != Common.LibraryColours.NONE)
        {
            coloursRemaining.Add(GeneralScript.Groups.G);
        }
    }

    /// <summary>
    /// Searches through the entire grid and populates a list with the colours currently on the grid.
    /// </summary>
    public void GetRemainingColours()
    {
        Debug.Log("[InGameGrid] Getting remaining colours");
        coloursRemaining.Clear();

        foreach (List<GridItem> row in gridList)
        {
            foreach (GridItem item in row)
            {
                if (item.obj != null)
                {
                    if(item.script != null)
                    {
                        // Bubbles that do not use their colour are left out. A cell with an object
                        // but no script is still counted.
                        if(!item.script.useColour)
                        {
                            continue;
                        }
                    }

                    if (!coloursRemaining.Contains(item.colour))
                    {
                        coloursRemaining.Add(item.colour);
                    }
                }
            }
        }

        // If no coloured bubble remains, the list falls back to every group the level configures,
        // so it is never left empty for a level that defines groups.
        if (coloursRemaining.Count == 0)
        {
            if (LevelManager.Instance.GroupColours.groupAColour != Common.LibraryColours.NONE)
            {
                coloursRemaining.Add(GeneralScript.Groups.A);
            }
            if (LevelManager.Instance.GroupColours.groupBColour != Common.LibraryColours.NONE)
            {
                coloursRemaining.Add(GeneralScript.Groups.B);
            }
            if (LevelManager.Instance.GroupColours.groupCColour != Common.LibraryColours.NONE)
            {
                coloursRemaining.Add(GeneralScript.Groups.C);
            }
            if (LevelManager.Instance.GroupColours.groupDColour != Common.LibraryColours.NONE)
            {
                coloursRemaining.Add(GeneralScript.Groups.D);
            }
            if (LevelManager.Instance.GroupColours.groupEColour != Common.LibraryColours.NONE)
            {
                coloursRemaining.Add(GeneralScript.Groups.E);
            }
            if (LevelManager.Instance.GroupColours.groupFColour != Common.LibraryColours.NONE)
            {
                coloursRemaining.Add(GeneralScript.Groups.F);
            }
            if (LevelManager.Instance.GroupColours.groupGColour != Common.LibraryColours.NONE)
            {
                coloursRemaining.Add(GeneralScript.Groups.G);
            }
        }
    }

    /// <summary>
    /// Dynamically instantiates a direction GO at a given position and runs through an Anchor comp to animate the pulsing.
    /// </summary>
    /// <param name="_loc">The position it should be created</param>
    public void CreateAnchor(Vector2 _loc)
    {
        GameObject obj = Instantiate(anchorPrefab);
        obj.GetComponent<AnchorGraphic>().InitialiseAnchor(_loc);
    }

    private Transform selnorio;
}
