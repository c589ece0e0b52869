/*
 * Runs one bubble on an offset hex board. Update moves it along a list of waypoints, and on the
 * last one it snaps into its cell. The cell is at positionInGrid in the shared InGameGrid, and the
 * bubble writes its colour, object, special and positional data there. Three GameplayManager
 * events drive its turn state: resetDropBubble recomputes droppingThisRound, endTurn lets it pop
 * again, and checkDrops (joined in Stick) makes a flagged bubble fall. Popping, dropping and
 * destruction each clear the grid cell so the board and the scene stay in step. Inspector
 * UnityEvents let extra behaviour react to sticking, matching, popping and dropping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BubbleBaseScript : MonoBehaviour
{
    /// <summary>
    /// Colour group used for matching; actualColour is derived from it in Start and again in
    /// CheckColour.
    /// </summary>
    public GeneralScript.Groups colour;
    public Common.LibraryColours actualColour;
    public GeneralScript.Specials Special;
    public GeneralScript.Positional positional;
    /// <summary>
    /// Column in x and row in y; every grid access reads gridList[y][x], so y picks the row list.
    /// </summary>
    public Vector2 positionInGrid;
    public bool isStuck = false;
    public bool isMoving = false;

    /// <summary>
    /// Index into destinationList of the waypoint being approached; Update advances it after each
    /// intermediate waypoint.
    /// </summary>
    private int destinationIndex = 0;

    public bool popping;
    public int popScore;

    /// <summary>
    /// chained lasts across turns, while CalledOnReset clears chainedThisRound at turn end only for
    /// bubbles that are not chained.
    /// </summary>
    public bool chained = false;
    public bool chainedThisRound = false;

    bool poof = false;

    [Space]
    public UnityEvent specialPop;

    [Space]
    [SerializeField]
    private bool UseStuckNextToOverrideOnly = false;
    public UnityEvent StuckNextTo;

    [SerializeField]
    private bool UseMatchedWithOverrideOnly = false;
    public UnityEvent MatchedWith;

    [SerializeField]
    private bool UsePoppedNextToOverrideOnly = false;
    public UnityEvent PoppedNextTo;

    [SerializeField]
    private bool UseStuckOverrideOnly = false;
    public UnityEvent Stuck;

    [SerializeField]
    private bool UsePoppedOverrideOnly = false;
    public UnityEvent Popped;

    /// <summary>
    /// When set, Drop() only fires Dropped and leaves the cell and this object untouched;
    /// CheckColour sets it when it adds a RelocateBubble.
    /// </summary>
    [SerializeField]
    private bool UseDroppedOverrideOnly = false;
    public UnityEvent Dropped;


    private GeneralScript general;
    public SpriteRenderer sprite;
    public bool CanBeMatched = true;

    /// <summary>
    /// Neighbour cell coordinates in (x, y), rebuilt from positionInGrid by GetSurroundingBubbles
    /// and read by Stick, the top-row check and IsAttachedToAnything.
    /// </summary>
    public List<Vector2> surroundingBubbles = new List<Vector2>();

    private InGameGrid inGameGrid;
    public GameObject dropBubble;
    public TextMesh scoreTxt;

    /// <summary>
    /// World-space waypoints; Shoot stores the caller's list reference, and the last entry is where
    /// the bubble sticks.
    /// </summary>
    public List<Vector2> destinationList = new List<Vector2>();

    public bool useColour = true;
    /// <summary>
    /// canPopThisRound is set back to true on every endTurn, and PopBubble refuses while it is
    /// false; EndOfRound recomputes droppingThisRound.
    /// </summary>
    public bool canPopThisRound = true;
    public bool droppingThisRound = true;

    private GameplayManager _manager;

    private bool _initiated = false;
    public bool bossAttached = false;
    /// <summary>
    /// Reported to BossController through Outgoing when a boss-attached bubble pops.
    /// </summary>
    public bool _poppedViaSpecial = false;


    [Header("Effect Pop Effect Variables")]

    public float popRingScaleSpeed = .15f;


    public SpriteRenderer GetGraphic()
    {
        return sprite;
    }
    public void SetChained()
    {
        chained = true;
        chainedThisRound = true;
    }
    /// <summary>
    /// Flags the bubble to drop when its row exceeds TopOfScreenY minus _maxHeightChecker; with 30
    /// and 10 the cut is 20, so rows 21 and up are flagged and row 20 is not.
    /// </summary>
    private void EndOfRound()
    {
        if (GridHelpers.TopOfScreenY - InGameGrid.Instance._maxHeightChecker < positionInGrid.y)
        {
            droppingThisRound = true;
        }
        else droppingThisRound = false;

        // Stick(true) is what parents a bubble to the GridSetup object, so a bubble still without
        // a parent is hidden here.
        if (transform.parent == null)
            gameObject.SetActive(false);
    }
    /// <summary>
    /// Runs on endTurn, reopening popping for the next turn.
    /// </summary>
    private void CalledOnReset()
    {
        canPopThisRound = true;
        if (!chained)
            chainedThisRound = false;
    }
    public GameObject GetBubbleGraphic()
    {
        // Needs a child named BubbleGraphic; if it is missing, Find returns null and the property
        // access throws.
        return transform.Find("BubbleGraphic").gameObject;
    }
    public bool HasCustomGraphic()
    {
        // A custom graphic means the BubbleGraphic child has children of its own.
        if (transform.Find("BubbleGraphic").transform.childCount > 0)
        {
            return true;
        }
        else return false;
    }
    private void Awake()
    {
        // Resolves its dependencies by resource path and tag, so those objects must exist before
        // any other method here runs.
        dropBubble = Resources.Load("Prefabs/DroppingBubble") as GameObject;
        inGameGrid = GameObject.FindGameObjectWithTag("GridSetup").GetComponent<InGameGrid>();
        general = GameObject.FindGameObjectWithTag("Manager").GetComponent<GeneralScript>();
        sprite = transform.Find("BubbleGraphic").GetComponent<SpriteRenderer>();
    }
    void Start()
    {
        // Runs EndOfRound at once so droppingThisRound is valid before the first checkDrops;
        // _manager is set here, and CheckIfDropped does nothing until then.
        GameplayManager.Instance.resetDropBubble.AddListener(EndOfRound);
        GameplayManager.Instance.endTurn.AddListener(CalledOnReset);
        EndOfRound();

        popScore = 0;
        _manager = GameplayManager.Instance;

        actualColour = Common.Instance.GetActualColourFromGroup(colour);

        iTween.PunchScale(gameObject, new Vector3(0.25f, 0.25f, 0.25f), 0.5f);

        // A NONE result means the colour group has no mapping, which is treated as a level setup
        // error.
        if (actualColour == Common.LibraryColours.NONE)
        {
            Debug.LogError("[Bubble] Actual colour is NOT defined; Level Editor Error ... group; " + colour, transform);
        }
    }
    /// <summary>
    /// Moves toward the current waypoint at bubbleSpeed units per second and counts it reached
    /// within a tenth of bubbleScale, which is 0.1 units at scale 1. Intermediate waypoints are
    /// wall bounces that set the bounce flag. The last one calls Stick(true), which clears
    /// isMoving. An empty list just stops the movement.
    /// </summary>
    void Update()
    {
        if (isMoving)
        {
            if (destinationList.Count == 0)
            {
                isMoving = false;
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, destinationList[destinationIndex],
                    general.bubbleSpeed * Time.deltaTime);

                if (Vector2.Distance(transform.position, destinationList[destinationIndex]) <= general.bubbleScale / 10f)
                {
                    if (destinationIndex != destinationList.Count - 1)
                    {
                        Bounce();
                        destinationIndex++;
                    }
                    else
                    {
                        Stick(true);
                    }
                }
            }
        }
    }
    public void Shoot(List<Vector2> path, GameObject hit,Vector2 posInGrid)
    {
        // Claims the target cell now, before the bubble arrives, so the grid shows it occupied
        // while it is still in flight.
        positionInGrid = posInGrid;

        destinationList = path;
        isMoving = true;

        PrecalculateVariables(positionInGrid);

    }

    /// <summary>
    /// Writes this bubble's data into the cell at positionInGrid and fills its neighbour list;
    /// Stick(true) writes the same data again once the bubble lands.
    /// </summary>
    void PrecalculateVariables(Vector2 _location)
    {
        Debug.Log("[BubbleBaseScript] Prepopulating variables");
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetColour(colour);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetObj(this.transform.gameObject);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetSpecial(Special);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetPositional(positional);

        surroundingBubbles.Clear();
        GetSurroundingBubbles();
    }

    /// <summary>
    /// With _checkChain false this is a silent placement: it joins checkDrops, sets the flags and
    /// the draw order, then returns without snapping, reparenting or notifying GameplayManager.
    /// </summary>
    public void Stick(bool _checkChain)
    {
        if (_checkChain)
            AudioManager.Instance.PlayBubbleStuck();

        GameplayManager.Instance.checkDrops.AddListener(CheckIfDropped);

        isStuck = true;
        isMoving = false;
        // Stuck specials draw at order 2 and plain bubbles at 3, which keeps both below moving
        // bubbles (7 and 8 in CheckColour).
        transform.Find("BubbleGraphic").GetComponent<SpriteRenderer>().sortingOrder = 2;
        if (Special == GeneralScript.Specials.None)
        {
            transform.Find("BubbleGraphic").GetComponent<SpriteRenderer>().sortingOrder = 3;
        }

        if (!_checkChain) return;

        // Snaps to the exact cell centre, since Update only got within tolerance of it.
        transform.position = inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].location;

        transform.SetParent(GameObject.FindGameObjectWithTag("GridSetup").transform);

        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetColour(colour);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetObj(this.transform.gameObject);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetSpecial(Special);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetPositional(positional);

        surroundingBubbles.Clear();
        GetSurroundingBubbles();
        // Layer 0 is Unity's Default layer; CheckColour puts unstuck or colourless bubbles on
        // layer 2, Ignore Raycast.
        gameObject.layer = 0;

        if (_checkChain)
        {
            // The neighbour list is handed over before GameplayManager.Stick(colour) runs, and the
            // special effect plays at the snapped position.
            GameplayManager.Instance.SetSurroundingLocs(surroundingBubbles);
            GameplayManager.Instance.Stick(colour);
            EffectsManager.Instance.BubbleSpecialFX(transform.position);
        }

    }

    public void StuckAdjacent()
    {
        StuckNextTo.Invoke();

        if (UseStuckNextToOverrideOnly) return;

    }
    /// <summary>
    /// Sets the draw order, sprite, layer and special components from the current colour, Special
    /// and positional. It can be called repeatedly, because components are added only when missing.
    /// </summary>
    public void CheckColour()
    {
        if (isStuck == false && colour != GeneralScript.Groups.None)
        {

            transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 7;

            if (Special == GeneralScript.Specials.None)
            {
                transform.Find("BubbleGraphic").GetComponent<SpriteRenderer>().sortingOrder = 8;
            }


        }
        else if (isStuck == true && colour != GeneralScript.Groups.None)
        {
            transform.Find("BubbleGraphic").GetComponent<SpriteRenderer>().sortingOrder = 2;
        }

        // Colourless bubbles and the two pop-all-of-colour specials are drawn fully transparent
        // (alpha 0). Without a custom graphic, the base sprite comes from the colour. With one,
        // only IceBomb, AbsorbPoppedColour, Clown and None get the colour sprite, and other
        // specials keep their current sprite.
        if (colour == GeneralScript.Groups.None)
        {
            sprite.color = new Vector4(0, 0, 0, 0);
        }

        else if (Special == GeneralScript.Specials.PopAllOfStuckColour || Special == GeneralScript.Specials.PopAllOfThisColour)
        {
            sprite.color = new Vector4(0, 0, 0, 0);
        }

        else if (!HasCustomGraphic())
        {
            sprite.sprite = Common.Instance.SpriteGetBubble(colour);
        }

        else if (Special == GeneralScript.Specials.IceBomb || Special == GeneralScript.Specials.AbsorbPoppedColour || Special == GeneralScript.Specials.Clown)
        {
            sprite.sprite = Common.Instance.SpriteGetBubble(colour);
        }
        else if (Special == GeneralScript.Specials.None && HasCustomGraphic())
            sprite.sprite = Common.Instance.SpriteGetBubble(colour);

        if (isStuck && colour != GeneralScript.Groups.None)
        {
            transform.gameObject.layer = 0;
        }
        else
            transform.gameObject.layer = 2;
        // The anchor is created on the first call only.
        if (positional == GeneralScript.Positional.Anchored && !_initiated)
        {
            transform.gameObject.tag = "Anchor";
            LevelManager.Instance.GetThisBubble(this).gridItem.isAnchor = true;
            InGameGrid.Instance.CreateAnchor(positionInGrid);
            _initiated = true;
        }
        else

        if (positional == GeneralScript.Positional.RelocateOnDrop)
        {
            // Added once; it also switches Drop() to event-only mode, then calls SetListener on
            // the new component.
            if (!GetComponent<RelocateBubble>())
            {
                gameObject.AddComponent<RelocateBubble>();

                UseDroppedOverrideOnly = true;
                GetComponent<RelocateBubble>().SetListener();
            }
        }

        else if (positional == GeneralScript.Positional.padLock)
        {
            // A padlocked bubble starts unmatchable.
            if (!GetComponent<Padlock>())
            {
                gameObject.AddComponent<Padlock>();
                CanBeMatched = false;
            }
        }

        // Refreshed here because colour may have changed since Start.
        actualColour = Common.Instance.GetActualColourFromGroup(colour);

    }
    /// <summary>
    /// Builds the neighbours on an offset hex grid. Even rows touch columns x-1 and x in the rows
    /// above and below, and odd rows touch x and x+1. An even row's last column is BubblesPerRow-1
    /// and an odd row's is BubblesPerRow-2, so edge cases drop the cells out of range, and row 0
    /// drops the row above. Example: even row 2, column 3 gives (2,2), (2,1), (3,1), (4,2), (3,3),
    /// (2,3).
    /// </summary>
    public void GetSurroundingBubbles()
    {
        surroundingBubbles.Clear();

        var rowItem = (int)positionInGrid.y;
        var horizontalItem = (int)positionInGrid.x;

        if (rowItem % 2 == 0)
        {
            if (horizontalItem == 0 && rowItem == 0)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem));
                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
            }
            else if (horizontalItem == GeneralScript.Instance.BubblesPerRow - 1 && rowItem == 0)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem));
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem + 1));
            }
            else if (horizontalItem == 0)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem - 1));

                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem));
                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
            }
            else if (horizontalItem == GeneralScript.Instance.BubblesPerRow - 1)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem - 1));

                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem));
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem + 1));
            }
            else if (rowItem == 0)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem));

                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem + 1));
                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem));
            }
            else
            {
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem));

                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem - 1));
                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem - 1));

                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem));

                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem + 1));
            }
        }
        else
        {
            if (horizontalItem == 0 && rowItem == 0)
            {

                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem + 1));
                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
            }
            else if (horizontalItem == GeneralScript.Instance.BubblesPerRow - 2 && rowItem == 0)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem));

                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem + 1));
            }
            else if (horizontalItem == 0)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem - 1));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem - 1));


                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem + 1));
                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
            }
            else if (horizontalItem == GeneralScript.Instance.BubblesPerRow - 2)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem - 1));

                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem - 1));

                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem));

                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem + 1));
            }
            else if (rowItem == 0)
            {
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem));
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem + 1));

                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem));
            }
            else
            {
                surroundingBubbles.Add(new Vector2(horizontalItem - 1, rowItem));

                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem - 1));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem - 1));

                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem));
                surroundingBubbles.Add(new Vector2(horizontalItem + 1, rowItem + 1));

                surroundingBubbles.Add(new Vector2(horizontalItem, rowItem + 1));
            }
        }
    }

    void CheckIfSurroundingOnTop()
    {

        // Applies only to top-row bubbles; one with every neighbour cell colourless is removed.
        if (positionInGrid.y != 0) return;

        foreach (Vector2 vec in surroundingBubbles)
        {
            if (InGameGrid.Instance.gridList[(int)vec.y][(int)vec.x].colour != GeneralScript.Groups.None)
            {
                return;
            }
        }
        Poof();
    }
    private void Poof()
    {
        // Replaces the cell with a fresh GridItem that keeps only its location, then destroys the
        // object.
        InGameGrid.Instance.gridList[(int)positionInGrid.y][(int)positionInGrid.x] = new GridItem(InGameGrid.Instance.gridList[(int)positionInGrid.y][(int)positionInGrid.x].location);
        Destroy(gameObject);
    }
    /// <summary>
    /// Clears the cell's object and colour at once so later match and drop checks see it empty; the
    /// full cell cleanup through NukeBubble runs only when _useEffects is true.
    /// </summary>
    public void PopBubble(GeneralScript.Specials _type, bool _useEffects, float _scoreMultiplier)
    {
        if (!canPopThisRound)
        {
            popping = false;
            return;
        }

        popping = true;

        

        gameObject.layer = 8;
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetObj(null);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetColour(GeneralScript.Groups.None);

        if (this.bossAttached)
        {


            // Set before Popped fires, so Outgoing reports how the bubble was popped.
            if (_type == GeneralScript.Specials.SurroundingBubbles || _type == GeneralScript.Specials.None || _type == GeneralScript.Specials.Arrow || _type == GeneralScript.Specials.WaterBomb)
            {
                _poppedViaSpecial = true;
            }
        }

        Popped.Invoke();

        // Score is BaseScore times (1 + consecutivePops), plus the BounceBonus share after a
        // bounce, times the multiplier and truncated. With BaseScore 10 and 2 consecutive pops
        // that is 30, a 0.5 bonus makes 45, and a multiplier of 2 makes 90.
        int score = GlobalController.BaseScore + (GlobalController.BaseScore * GameplayManager.Instance.consecutivePops);

        if (GameplayManager.Instance.bounced)
            score += (int)(score * GlobalController.BounceBonus);

        popScore = (int)(score * _scoreMultiplier);

        GeneralScript.Instance.AddScore(popScore, gameObject);


        if (_useEffects)
        {
            NukeBubble();
            GetComponent<BubbleFXs>().PlayEffect();

        }

    }
    /// <summary>
    /// Always marks the pop as special. Plain, IceBomb and PopAllOfStuckColour bubbles pop with
    /// effects, and other specials pop without them.
    /// </summary>
    public void PopBubbleViaPowerup()
    {
        _poppedViaSpecial = true;

        if (this.Special == GeneralScript.Specials.None ||
            this.Special == GeneralScript.Specials.IceBomb ||
            this.Special == GeneralScript.Specials.PopAllOfStuckColour)
        {
            PopBubble(GeneralScript.Specials.None, true, 1f);
        }

        else PopBubble(GeneralScript.Specials.None, false, 1f);

    }

    /// <summary>
    /// Empties every field of the cell, leaves checkDrops and disables the collider so nothing hits
    /// it again; the GameObject itself stays.
    /// </summary>
    public void NukeBubble()
    {
        GameplayManager.Instance.checkDrops.RemoveListener(CheckIfDropped);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].colour = GeneralScript.Groups.None;
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].special = GeneralScript.Specials.None;
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].positional = GeneralScript.Positional.None;
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].script = null;
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].obj = null;
        GetComponent<CircleCollider2D>().enabled = false;
    }
    public void BaseEffectOverride()
    {
        GetComponent<BubbleFXs>().PlayEffect();

    }
    public void PopAdjacent()
    {
        PoppedNextTo.Invoke();
    }


    /// <summary>
    /// Counts the drop unless the bubble is ReleaseTrapped, then fires Dropped. In override mode it
    /// stops there. Otherwise it clears the cell and spawns a falling copy at the same spot, and
    /// this overload does not destroy the original.
    /// </summary>
    public void Drop()
    {

        if (Special != GeneralScript.Specials.ReleaseTrapped)
        {
            GameplayManager.Instance._droppingThisRound = true;
            GameplayManager.Instance._droppingCount++;
        }
        if (positionInGrid == new Vector2(0, 24))
        {
            Debug.LogError("Dropping");
        }

        Dropped.Invoke();

        if (UseDroppedOverrideOnly)
        {
            if (GetComponent<RelocateBubble>())
                Debug.LogWarning("OnlyDropped");

            return;
        }


        GameplayManager.Instance.checkDrops.RemoveListener(CheckIfDropped);

        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetObj(null);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetColour(GeneralScript.Groups.None);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetPositional(GeneralScript.Positional.None);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetSpecial(GeneralScript.Specials.None);

        GameObject g = Instantiate(dropBubble);
        DroppingBubble dB = g.GetComponent<DroppingBubble>();

        g.transform.position = this.transform.position;


        // A custom graphic is cloned under the falling copy with its sprite cleared; otherwise the
        // plain sprite is copied across.
        if (HasCustomGraphic())
        {
            GameObject graph = Instantiate(GetBubbleGraphic());
            graph.transform.SetParent(g.transform);
            graph.transform.position = g.transform.position;
            dB.SetSprite(null);
        }
        else
            dB.SetSprite(sprite.sprite);

        g.transform.localScale = new Vector2(general.bubbleScale, general.bubbleScale);

        // Colour and special enum names joined with no separator.
        dB._debugHistory = "" + actualColour + "" + Special;

    }
    public void Destroyed()
    {
        NukeBubble();
        // Resets the cell to a bare GridItem at the same location after clearing it; the
        // gameObject check uses Unity's destroyed-object test.
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x] = new GridItem(inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].location);

        if (gameObject)
            Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Unsubscribes first so a destroyed bubble gets no more round events.
        GameplayManager.Instance.resetDropBubble.RemoveListener(EndOfRound);
        GameplayManager.Instance.endTurn.RemoveListener(CalledOnReset);
        // A bubble never fired or stuck (the gun's) holds no cell, so it leaves the board alone.
        if (!isStuck && !isMoving) return;
        NukeBubble();
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x] = new GridItem(inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].location);

    }

    /// <summary>
    /// Fires the stick, match and stuck events in that order, whatever the override flags say.
    /// </summary>
    public void TriggerSpecial()
    {
        StuckNextTo.Invoke();
        MatchedWith.Invoke();
        Stuck.Invoke();
    }

    /// <summary>
    /// false forwards to Drop() after leaving checkDrops, so override mode still applies. true
    /// bypasses UseDroppedOverrideOnly, and only anchors still fire Dropped. It then clears the
    /// cell, spawns the falling copy and destroys this object.
    /// </summary>
    public void Drop(bool ignoreOverride)
    {
        // Drop() counts the drop itself when this forwards to it.
        if (ignoreOverride && Special != GeneralScript.Specials.ReleaseTrapped)
        {
            GameplayManager.Instance._droppingThisRound = true;
            GameplayManager.Instance._droppingCount++;
        }
        if (positionInGrid == new Vector2(0, 24))
        {
            Debug.LogError("Dropping");
        }

        GameplayManager.Instance.checkDrops.RemoveListener(CheckIfDropped);

        if (!ignoreOverride)
        {
            Drop();
            return;
        }
        else
        {
            if (gameObject.CompareTag("Anchor"))
            {
                Dropped.Invoke();

            }

        }

        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetObj(null);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetColour(GeneralScript.Groups.None);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetPositional(GeneralScript.Positional.None);
        inGameGrid.gridList[(int)positionInGrid.y][(int)positionInGrid.x].SetSpecial(GeneralScript.Specials.None);

        GameObject g = Instantiate(dropBubble);
        DroppingBubble dB = g.GetComponent<DroppingBubble>();

        g.transform.position = this.transform.position;


        if (HasCustomGraphic())
        {
            GameObject graph = Instantiate(GetBubbleGraphic());
            graph.transform.SetParent(g.transform);
            graph.transform.position = g.transform.position;
            dB.SetSprite(null);
        }
        else
            dB.SetSprite(sprite.sprite);

        g.transform.localScale = new Vector2(general.bubbleScale, general.bubbleScale);

        dB._debugHistory = "" + actualColour + "" + Special;

        Destroy(this.gameObject);

    }

    /// <summary>
    /// Sets the bounce flag that PopBubble turns into the bounce bonus.
    /// </summary>
    public void Bounce()
    {
        GameplayManager.Instance.bounced = true;
    }

    /// <summary>
    /// Runs on checkDrops once Start has set _manager. A bubble flagged to drop falls through
    /// Drop(true), unless it has a RelocateBubble, in which case its cell goes to AddToRelocate
    /// instead.
    /// </summary>
    public void CheckIfDropped()
    {
        if (_manager)
        {
            if (droppingThisRound)
            {

                if (!GetComponent<RelocateBubble>())
                {
                    Drop(true);
                }
                else GameplayManager.Instance.AddToRelocate(positionInGrid);
            }
        }
    }

    /// <summary>
    /// True when any cached neighbour cell has a colour, and false for an empty list; after
    /// positionInGrid changes, GetSurroundingBubbles must run first.
    /// </summary>
    public bool IsAttachedToAnything()
    {
        bool attached = false;
        foreach (var vec in surroundingBubbles)
        {
            if (InGameGrid.Instance.gridList[(int)vec.y][(int)vec.x].colour != GeneralScript.Groups.None)
            {
                attached = true;
                break;
            }
        }

        return attached;
    }

    /// <summary>
    /// Each call adds another listener, so calling it twice reports every pop twice.
    /// </summary>
    public void BossIsAttached()
    {
        bossAttached = true;
        Popped.AddListener(Outgoing);
    }

    void Outgoing()
    {
        BossController.Instance.OnCallback_AttachedBubblePopped(_poppedViaSpecial);
    }

    public void HideFromSceneAndDestroy()
    {
        // The shrink and the coroutine both last one second, so the object is destroyed just as it
        // reaches zero scale.
        iTween.ScaleTo(this.gameObject, Vector3.zero, 1f);
        StartCoroutine(Anim_HideFromSceneAndDestroy());
    }

    IEnumerator Anim_HideFromSceneAndDestroy()
    {
        yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
    }
}
