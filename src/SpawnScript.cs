using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine.Events;

public class SpawnScript : MonoBehaviour
{
    bool mouseOver;

    private GeneralScript general;

    public Transform ActiveLoc, NextLoc;

    float angle;
    Vector2 aimDir;
    public Vector2 hitPoint1, hitPoint2;
    public RectTransform gunPositioner;

    public GameObject activeBubble, nextBubble;
    public LineRenderer lines;

    public SpriteRenderer shadow;

    public GeneralScript.Groups currentCol, nextCol;
    public GeneralScript.Powerups powerUp;

    private GameObject bubblePrefab;

    public float lineInheitedMinColor = 0.25f, lineInheitedColorMult = 0.35f;

    public SpriteRenderer gunSprite;

    public UnityEvent endStick;

    public Transform bubbleShadow;

    private InGameGrid inGameGrid;
    private GameplayManager gameManager;

    public bool continued = false;

    bool fingerDown = false;

    // New Variables For Cool Gun

    public Transform firedFromPoint;

    public SkeletonAnimation SelnorioHoldThrow;

    public bool mouseOverSelnorio;

    public bool selnorioClicked;

    #region Powerups
    // Powerup Instance
    public static SpawnScript Instance;

    // List of powerup bubble prefabs
    public List<GameObject> PowerupBubbles = new List<GameObject>();

    // Powerup Variables
    public Transform currentPowerupBubble;

    // Powerup Shadow variables
    public Transform currentPowerupShadow;
    public List<GameObject> PowerupShadows = new List<GameObject>();
    #endregion

    #region ColourAssigment

    // Track user mouse movements
    Vector3 mousePos = Vector3.zero;
    
    Vector2 currentMousePos;
    float dragThreshold = 0.005f;

    [Header("Powerup Aim Colours")]
    public Color strawberryAim;
    public Color starAim, lineAim, unicornAim;

    #endregion

    private void Awake()
    {
        // Only the first instance becomes Instance; later ones stay in the scene but are not
        // reachable through it.
        if (Instance == null)
        {
            Instance = this;
        }
        // Awake reads PowerupShadows[0], so the list must hold at least one entry before the scene
        // starts, and UpdateShadows needs four.
        currentPowerupShadow = PowerupShadows[0].transform;
    }

    void UpdateLineColour()
    {
        if (activeBubble == null)
            return;
        if (powerUp == GeneralScript.Powerups.None)
        {
            var bubbleScript = activeBubble.GetComponent<BubbleBaseScript>();
            Color activeBubbleColor = Common.Instance.GetAssetsFromColour(bubbleScript.actualColour)._colour;
            // The line colour is the bubble colour scaled by 0.35 with each channel held at least
            // 0.25, so dark colours still show; for example a red of 1.0 gives 0.35 and a blue of
            // 0 gives 0.25. Alpha is kept from the material.
            lines.sharedMaterial.color = new Color(Mathf.Max(lineInheitedMinColor, activeBubbleColor.r * lineInheitedColorMult),
                                                                                       Mathf.Max(lineInheitedMinColor, activeBubbleColor.g * lineInheitedColorMult),
                                                                                       Mathf.Max(lineInheitedMinColor, activeBubbleColor.b * lineInheitedColorMult),
                                                                                       lines.sharedMaterial.color.a);
        }
        else if (powerUp == GeneralScript.Powerups.StrawberryBlast)
        {
            lines.sharedMaterial.color = strawberryAim;
        }
        else if (powerUp == GeneralScript.Powerups.StarBlast)
        {
            lines.sharedMaterial.color = starAim;
        }
        else if (powerUp == GeneralScript.Powerups.UnicornZap)
        {
            lines.sharedMaterial.color = unicornAim;
        }
        else if (powerUp == GeneralScript.Powerups.Lineblast)
        {
            lines.sharedMaterial.color = lineAim;
        }
    }

    // Called by the spawn to set up the gun for immediate use
    public void Initiate()
    {
        lines.enabled = false;
        lines.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero });
        // Cache Components
        gameManager = GameObject.FindGameObjectWithTag("Manager").GetComponent<GameplayManager>();
        inGameGrid = GameObject.FindGameObjectWithTag("GridSetup").GetComponent<InGameGrid>();

        // Null check endstick event
        if (endStick == null)
        {
            endStick = new UnityEvent();
        }

        // Set Up
        general = GameObject.FindGameObjectWithTag("Manager").GetComponent<GeneralScript>();
        // The gun is three bubbles wide so the held bubble and shadow keep their size next to it.
        transform.localScale = new Vector2(general.bubbleScale * 3, general.bubbleScale * 3); // Scale
        transform.position = firedFromPoint.position;
        bubblePrefab = Resources.Load<GameObject>("Prefabs/BubblePrefab");
        // Parenting to the camera keeps the gun in the same place on screen when the camera moves.
        transform.SetParent(_gameCamera.transform);
        DefineBubblesInGun();
        gunSprite.sprite = general.GunSprites[0]; // Gun Sprite

        bubbleShadow.localScale = new Vector3(general.bubbleScale, general.bubbleScale, general.bubbleScale); // Bubble Shadow Scale
    }

    // Check input every framg
    void LateUpdate()
    {
        if (CommonUI.OnUI)
            return;

        if (GameplayManager.Instance.GamePhase == GameplayManager._GamePhases.ScenePrep)
            return;

        DoUpdate();

        
        // The aim sound plays each frame the landing shadow moves to a new cell.
        if (this.shadow.transform.position != c_aimPos)
        {
            AudioManager.Instance.PlayAim();
        }
        c_aimPos = this.shadow.transform.position;

        UpdateShadows();


        if (!GeneralScript.Instance.gameReady)
            return;

        // Stop users input (and shadows) when game paused 
        if (CommonUI.isGamePaused || CommonUI.OnUI)
        {
            lines.enabled = false;
            return;
        }

        UpdateLineColour();

        // Return if can't shoot or pressed the help
        if (!canShoot || (!gunReady))
            return;

        if (Input.GetMouseButtonDown(0))
        {
            if (mouseOverSelnorio)
            {
                selnorioClicked = true;
                fingerDown = true;
            }

        }

        if (Input.GetMouseButton(0))
        {
            // Holding a press that started on the character does not aim; once the finger leaves
            // the character, aiming takes over.
            if (!(selnorioClicked && mouseOverSelnorio))
            {
                // Handle Logic if started the tap on the game grid and not from on top of the gun
                fingerDown = true;
                aimPosDelta = Vector2.Distance(lastPosForLerp, _gameCamera.ScreenToWorldPoint(Input.mousePosition));
                deltaPos = lastPosForLerp;
                lastPosForLerp = _gameCamera.ScreenToWorldPoint(Input.mousePosition);
                mousePos = _gameCamera.ScreenToWorldPoint(Input.mousePosition);


                // Set values
                aimDir = Vector3.Normalize(mousePos - transform.position + new Vector3(0, 0, 10));
                // The angle is unsigned and measured from straight up, so maxAngle of 60 allows a
                // 120 degree cone split evenly left and right.
                angle = Vector2.Angle(new Vector2(0, 1), aimDir);

                // Remove target if they have gone outside of the ui
                if (selnorioClicked && !mouseOverSelnorio)
                    selnorioClicked = false;


                // Show the shadow for the current bubble type
                if (powerUp == GeneralScript.Powerups.None)
                {
                    bubbleShadow.gameObject.SetActive(true);
                }
                else
                {
                    currentPowerupShadow.gameObject.SetActive(true);
                }

                // Distance checking
                if (angle < maxAngle)
                {

                    if (mousePos.y > ActiveLoc.transform.position.y && !mouseOver)
                    {
                        transform.up = Vector3.Normalize(mousePos - transform.position + new Vector3(0, 0, 10));
                        GetAimPoints();
                    }


                }
                // Past the cone, or over the blocking area, the shadows and line are hidden, but
                // the gun keeps its last direction.
                if (angle > maxAngle || mouseOver)
                {
                    bubbleShadow.gameObject.SetActive(false);
                    currentPowerupShadow.gameObject.SetActive(false);
                    lines.enabled = false;
                }
            }
        }
    }

    void DoUpdate()
    {
        // continued skips the first release after Continue so the tap that resumed the game does
        // not also fire.
        if (Input.GetMouseButtonUp(0) && !continued && fingerDown)//When button lift
        {
            // Calculate total displacement
            if (aimPosDelta < aimThreshold)
                mousePos = deltaPos;

            fingerDown = false;

            // Disable shadows
            bubbleShadow.gameObject.SetActive(false);
            currentPowerupShadow.gameObject.SetActive(false);

            // A press that both started and ended on the character counts as a swap request, not a
            // shot.
            if (selnorioClicked && mouseOverSelnorio)
            {
                // Flag tap handler to reset it self, switch bubbles and return before shooting bubble
                selnorioClicked = false;
                fingerDown = false;
                SwitchBubbles();
                return;
            }

            // Make sure shooting in right direction and not wall
            if (mousePos.y > transform.position.y)
            {

                if (powerUp == GeneralScript.Powerups.None)
                {
                    if (angle < maxAngle)
                    {
                        if (mousePos.y > ActiveLoc.transform.position.y)
                        {
                            StartCoroutine(StartThrowAnim());
                        }
                    }
                }
                else
                {
                    // Powerups fire straight away without StartThrowAnim; their throw animation
                    // runs in Anim_ThrowPowerup.
                    GetBubbleShootPath();
                    lines.enabled = false;
                    gunSprite.sprite = general.GunSprites[0];//change back to cannon
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && continued)
        {
            continued = false;
        }
    }


    /// <summary>
    /// Get every neccessary point and shoot bubble
    /// </summary>
    public void GetAimPoints()
    {

        // The mask clears layer bits 2 and 8 (4 + 256 = 260) and keeps every other layer, so ghost
        // and icon colliders never stop the aim ray.
        int tempLayerMask = ~(260); // ignore BubbleGhost & Icon layers
        RaycastHit2D tempHit = Physics2D.Raycast(transform.position, transform.up, 100f, tempLayerMask);


        if (!tempHit.transform)
            return;

        // Points are same than before for optimization purpose
        if (tempHit.point == hitPoint1)
            return;

        // Target point for shadow positionning
        Vector2 tempLoc = Vector2.zero;
        Vector2 tempPos;
        float distanceFromPos;



        // Find Contact Point
        #region BubbleContact
        if (tempHit.transform.GetComponent<BubbleBaseScript>())
        {
            // hit a bubble
            // Set main hit point
            hitPoint1 = tempHit.point;
            hitPoint2 = hitPoint1;

            // Any real grid distance is below this starting value, so the first empty candidate
            // always wins at first.
            distanceFromPos = 10000f;
            var target = tempHit.transform.GetComponent<BubbleBaseScript>();

            // Desired Point
            Vector2 direction = (Vector2)tempHit.transform.position - tempHit.point;
            direction = direction.normalized;

            // The candidate point sits a quarter bubble back along the line from the bubble centre
            // to the contact point, so the nearest empty cell is picked on the side the shot came
            // from.
            Vector2 pos = tempHit.point - (direction * (general.bubbleScale / 4));

            // Find correct bubble location
            foreach (Vector2 point in GridHelpers.GetBubblesInRadius(target.positionInGrid, 2, GridHelpers.BubblesToGet.Empty))
            {
                int x = (int)point.x;
                int y = (int)point.y;

                // The empty check is repeated on each cell even though the helper is asked for
                // empty cells.
                if (inGameGrid.gridList[(int)point.y][(int)point.x].colour != GeneralScript.Groups.None)
                {
                    continue;
                }

                var distance = Vector2.Distance(inGameGrid.gridList[y][x].location, pos);
                if (distance < distanceFromPos)
                {
                    distanceFromPos = distance;
                    tempLoc = new Vector2(x, y);
                }
            }

            // Set bubble shadow position
            bubbleShadow.position = inGameGrid.gridList[(int)tempLoc.y][(int)tempLoc.x].location;
            if (powerUp != GeneralScript.Powerups.None)
            {
                currentPowerupShadow.gameObject.SetActive(true);
                currentPowerupShadow.position = (Vector3)inGameGrid.gridList[(int)tempLoc.y][(int)tempLoc.x].location + new Vector3(0f, 0f, -0.5f);
            }

        }
        #endregion


        // Add contact point on grid
        #region GridContactPoint
        else if (tempHit.transform.CompareTag("Top")) // Check if target is the roof

        {
            // Aiming for the roof
            hitPoint1 = tempHit.point;
            hitPoint2 = hitPoint1;

            // The roof correction turns the angle between the reversed shot and the left axis into
            // a sideways offset: at 45 degrees the cotangent is 1, so with bubbleScale 0.4 the
            // landing point shifts 0.2 along x; at 90 degrees (straight up) the cotangent is about
            // 0 and no shift is applied.
            float roofAngle = Vector2.Angle((tempHit.point - (Vector2)transform.position) * -1, new Vector2(-1, 0));
            // The cotangent grows without bound as the angle nears 0 or 180, so near-horizontal
            // shots into the roof give very large offsets.
            float roofX = 1f / Mathf.Tan(roofAngle * Mathf.Deg2Rad);
            roofX *= general.bubbleScale / 2f;
            tempPos = new Vector2(tempHit.point.x - roofX, tempHit.point.y + tempHit.normal.y * (general.bubbleScale / 4));

            // Find the closest empty location on the first row
            float closestDis = 10000f;

            Vector2 closestLocation = Vector2.zero;
            for (int i = 0; i < inGameGrid.gridList[0].Count; i++)
            {
                if (inGameGrid.gridList[0][i].colour != GeneralScript.Groups.None)
                {
                    continue;
                }

                var distance = Vector2.Distance(inGameGrid.gridList[0][i].location, tempPos);
                if (distance < closestDis)
                {
                    closestLocation = new Vector2(i, 0);
                    closestDis = distance;
                }
            }

            // Set bubble shadow position
            bubbleShadow.position = inGameGrid.gridList[(int)closestLocation.y][(int)closestLocation.x].location;

            if (powerUp != GeneralScript.Powerups.None)
            {
                currentPowerupShadow.position = inGameGrid.gridList[(int)closestLocation.y][(int)closestLocation.x].location;
            }
        }

        #endregion

        // Find Bounced Points
        #region Wall Bouncing
        else if (tempHit.transform.CompareTag("Wall"))
        {
            // Aiming for a wall
            float wallAngle = Vector2.Angle((tempHit.point - (Vector2)transform.position) * -1, new Vector2(0, -1));
            float wallX = 1f / Mathf.Tan(wallAngle * Mathf.Deg2Rad);

            // Get hitpoint and fix depending on wallx
            wallX *= general.bubbleScale / 2f;
            // The point is pushed half a bubble out along the wall normal so the reflected ray
            // starts where the bubble's centre would be, not on the collider surface.
            hitPoint1 = new Vector2(tempHit.point.x + (tempHit.normal.x * (general.bubbleScale / 2)), tempHit.point.y - wallX);

            // Only one reflection is previewed here; a second wall hit only ends the preview line,
            // while GetBubbleShootPath follows any number of bounces.
            tempHit = Physics2D.Raycast(hitPoint1,
                                      Vector2.Reflect((hitPoint1 - (Vector2)transform.position).normalized, tempHit.normal), 100f, tempLayerMask);
            if (!tempHit.transform)
            {
                hitPoint2 = hitPoint1;
                UpdateShadows();
                return;
            }

            // Wall Bounce Again
            if (tempHit.transform.CompareTag("Wall"))
            {
                wallAngle = Vector2.Angle((tempHit.point - hitPoint1) * -1, new Vector2(0, -1));
                wallX = 1f / Mathf.Tan(wallAngle * Mathf.Deg2Rad);

                // Get second hitpoint
                wallX *= general.bubbleScale / 2;
                hitPoint2 = new Vector2(tempHit.point.x + (tempHit.normal.x * (general.bubbleScale / 2)), tempHit.point.y - wallX);

                // After a second wall bounce no landing cell is worked out, so the shadow is
                // hidden rather than left at a stale cell.
                bubbleShadow.gameObject.SetActive(false); // Cant find a shadow pos in this limited time

            }
            else if (tempHit.transform.GetComponent<BubbleBaseScript>())
            {
                // hit a bubble
                distanceFromPos = 10000f;
                hitPoint2 = tempHit.point;
                var target = tempHit.transform.GetComponent<BubbleBaseScript>();
                Vector2 direction = (Vector2)tempHit.transform.position - tempHit.point;
                direction = direction.normalized;

                Vector2 pos = tempHit.point - (direction * (general.bubbleScale / 4));

                // Find correct bubble location
                foreach (Vector2 point in GridHelpers.GetBubblesInRadius(target.positionInGrid, 2, GridHelpers.BubblesToGet.Empty))
                {
                    int x = (int)point.x;
                    int y = (int)point.y;

                    if (inGameGrid.gridList[(int)point.y][(int)point.x].colour != GeneralScript.Groups.None)
                    {
                        continue;
                    }

                    var distance = Vector2.Distance(inGameGrid.gridList[y][x].location, pos);
                    if (distance < distanceFromPos)
                    {
                        distanceFromPos = distance;
                        tempLoc = new Vector2(x, y);
                    }
                }

                // Set bubble shadow position
                bubbleShadow.position = inGameGrid.gridList[(int)tempLoc.y][(int)tempLoc.x].location;
                if (powerUp != GeneralScript.Powerups.None)
                {
                    currentPowerupShadow.position = (Vector3)inGameGrid.gridList[(int)tempLoc.y][(int)tempLoc.x].location + new Vector3(0f, 0f, -0.5f);
                }

            }
            else if (tempHit.transform.CompareTag("Top")) // Check if target is the roof
            {
                // Aiming for the roof
                hitPoint2 = tempHit.point;

                wallAngle = Vector2.Angle((tempHit.point - hitPoint1) * -1, new Vector2(-1, 0));
                wallX = 1f / Mathf.Tan(wallAngle * Mathf.Deg2Rad);
                wallX *= general.bubbleScale / 2;
                tempPos = new Vector2(tempHit.point.x - wallX, tempHit.point.y + tempHit.normal.y * (general.bubbleScale / 4));

                // Find the closest empty location on the first row
                float closestDis = 10000f;

                Vector2 closestLocation = Vector2.zero;
                for (int i = 0; i < inGameGrid.gridList[0].Count; i++)
                {
                    if (inGameGrid.gridList[0][i].colour != GeneralScript.Groups.None)
                    {
                        continue;
                    }

                    var distance = Vector2.Distance(inGameGrid.gridList[0][i].location, tempPos);
                    if (distance < closestDis)
                    {
                        closestLocation = new Vector2(i, 0);
                        closestDis = distance;
                    }
                }

                // Set bubble shadow position
                bubbleShadow.position = inGameGrid.gridList[(int)closestLocation.y][(int)closestLocation.x].location;
                if (powerUp != GeneralScript.Powerups.None)
                {
                    currentPowerupShadow.position = (Vector3)inGameGrid.gridList[(int)closestLocation.y][(int)closestLocation.x].location + new Vector3(0f, 0f, -0.5f);
                }
            }

        }
        #endregion

        // Render lines
        lines.enabled = true;
        lines.SetPositions(new Vector3[] { ActiveLoc.position, hitPoint1, hitPoint2 });
        UpdateShadows();
    }

    public bool IsGunReady()
    {
        return gunReady;
    }

    void UpdateShadows()
    {
        PowerupShadows[0].BroadcastMessage("OnRelocate", SendMessageOptions.DontRequireReceiver);
        PowerupShadows[1].BroadcastMessage("OnRelocate", SendMessageOptions.DontRequireReceiver);
        PowerupShadows[2].BroadcastMessage("OnRelocate", SendMessageOptions.DontRequireReceiver);
        PowerupShadows[3].BroadcastMessage("OnRelocate", SendMessageOptions.DontRequireReceiver);
    }


    IEnumerator StartThrowAnim()
    {
        // gunReady and canShoot both go false before the throw so neither LateUpdate nor a switch
        // can act while the bubble is leaving.
        gunReady = false;
        lines.enabled = false;
        lines.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero });
        canShoot = false;

        // Do the throw animation

        SelnorioHoldThrow.timeScale = 1.5f;
        Spine.TrackEntry Throw = SelnorioHoldThrow.AnimationState.SetAnimation(0, "Throw_1", false);

        // The bubble is released 0.2 s into the throw animation so it leaves the hand in time with
        // the swing.
        yield return new WaitForSeconds(0.2f);

        AudioManager.Instance.PlaySwoosh();

        // Unparenting keeps the flying bubble from following the gun's rotation and position.
        activeBubble.transform.parent = null;

        GetBubbleShootPath();

        while (!Throw.IsComplete)
        {
            yield return null;
        }
        SelnorioHoldThrow.timeScale = 0.5f;
        SelnorioHoldThrow.AnimationState.SetAnimation(0, "Hold_idle", true);
        
        // The short wait after going back to idle stops a new shot landing on the end of the
        // throw.
        yield return new WaitForSeconds(0.1f);
        gunReady = true;
    }

    /// <summary>
    /// Store Bubble destination points, and firing bubble to appropriate methods
    /// </summary>
    public void GetBubbleShootPath()
    {
        lines.enabled = false;
        lines.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero });
        Vector2 pos;
        List<Vector2> points = new List<Vector2>(); // List to store points (wall bouncing)

        // Fire a bubble thats soul purpose is to find the destination
        int tempLayerMask = ~(260); // ignore BubbleGhost & Icon layers
        RaycastHit2D tempHit = Physics2D.Raycast(transform.position, transform.up, 100f, tempLayerMask);
        if (!tempHit.transform)
            return;

        // Base Var
        Vector2 tempLoc = Vector2.zero;

        // Wall Bounces; each segment starts at the gun or at the previous bounce point.
        Vector2 segmentStart = transform.position;
        while (tempHit.transform.CompareTag("Wall"))
        {
            float wallX = Vector2.Angle((tempHit.point - segmentStart) * -1, new Vector2(0, -1));
            wallX = 1f / Mathf.Tan(wallX * Mathf.Deg2Rad);
            wallX *= general.bubbleScale / 2;

            // Send him to the wall
            points.Add(new Vector2(tempHit.point.x + (tempHit.normal.x * (general.bubbleScale / 2)), tempHit.point.y - wallX));

            // Each bounce reflects the last segment's direction: the first segment starts at the
            // gun, later ones at the previous bounce point.
            Vector2 lastPoint = (points.Count < 2) ? (Vector2)transform.position : points[points.Count - 2];
            tempHit = Physics2D.Raycast(points[points.Count - 1],
                                      Vector2.Reflect(points[points.Count - 1] - lastPoint, tempHit.normal), 100f, tempLayerMask);
            if (!tempHit.transform)
                return;
            segmentStart = points[points.Count - 1];
        }


        // Find contact point
        float distance = 100000f;
        // Get destination
        if (tempHit.transform.GetComponent<BubbleBaseScript>())
        {
            // hit a bubble
            var target = tempHit.transform.GetComponent<BubbleBaseScript>();
            Vector2 direction = (Vector2)tempHit.transform.position - tempHit.point;
            direction = direction.normalized;

            pos = tempHit.point - (direction * (general.bubbleScale / 4));

            // Find correct bubble location
            foreach (Vector2 point in GridHelpers.GetBubblesInRadius(target.positionInGrid, 2, GridHelpers.BubblesToGet.Empty))
            {
                int x = (int)point.x;
                int y = (int)point.y;

                if (inGameGrid.gridList[(int)point.y][(int)point.x].colour != GeneralScript.Groups.None)
                {
                    continue;
                }

                var newDis = Vector2.Distance(inGameGrid.gridList[y][x].location, pos);
                if (newDis < distance)
                {
                    distance = newDis;
                    tempLoc = new Vector2(x, y);
                }
            }
        }
        else if (tempHit.transform.CompareTag("Top"))
        {
            // Aiming for the roof
            float roofAngle = Vector2.Angle((tempHit.point - segmentStart) * -1, new Vector2(-1, 0));
            float roofX = 1f / Mathf.Tan(roofAngle * Mathf.Deg2Rad);
            roofX *= general.bubbleScale / 2f;
            pos = new Vector2(tempHit.point.x - roofX, tempHit.point.y + tempHit.normal.y * (general.bubbleScale / 4));

            // Find the closest empty location on the first row
            distance = 10000f;

            for (int i = 0; i < inGameGrid.gridList[0].Count; i++)
            {
                if (inGameGrid.gridList[0][i].colour != GeneralScript.Groups.None)
                {
                    continue;
                }

                var newDis = Vector2.Distance(inGameGrid.gridList[0][i].location, pos);
                if (newDis < distance)
                {
                    tempLoc = new Vector2(i, 0);
                    distance = newDis;
                }
            }
        }

        // Send final point
        points.Add(inGameGrid.gridList[(int)tempLoc.y][(int)tempLoc.x].location);


        // Send bubble
        if (powerUp == GeneralScript.Powerups.None)
        {
            gameManager.DecreaseRemainingBubble();
            activeBubble.GetComponent<BubbleBaseScript>().Shoot(points, tempHit.transform.gameObject, tempLoc);
            GameplayManager.Instance.FiredBubble(tempLoc);
        }
        else
        {
            FirePowerup(points, tempLoc);
        }
    }

    /// <summary>
    /// Sets up the gun initially
    /// </summary>
    void DefineBubblesInGun()
    {
        // If there is no active bubble, create one, else actualize it
        // If the active bubble doesn't have a parent, it means it has been fired, and we should generate a new one

        if (!activeBubble)
        {
            activeBubble = Instantiate(bubblePrefab);
            activeBubble.transform.localScale = new Vector3(general.bubbleScale, general.bubbleScale);
            activeBubble.transform.SetParent(ActiveLoc);
            activeBubble.transform.position = ActiveLoc.position;
        }
        activeBubble.name = "Active";
        var fireBubble = activeBubble.GetComponent<BubbleBaseScript>();
        // _count indexes the level's starting colours; the active bubble takes _count and the next
        // takes _count+1, then _count moves on by one so the next call follows on.
        fireBubble.colour = GetAllowedColour(_count);
        fireBubble.CheckColour();

        // If there is no next bubble, create one, else actualize it
        if (!nextBubble)
        {
            nextBubble = Instantiate(bubblePrefab);
            nextBubble.transform.localScale = new Vector3(general.bubbleScale, general.bubbleScale);
            nextBubble.transform.SetParent(NextLoc);
            nextBubble.transform.position = NextLoc.position;
        }
        nextBubble.name = "Next";
        var nextBubbleS = nextBubble.GetComponent<BubbleBaseScript>();
        nextBubbleS.colour = GetAllowedColour(_count + 1);
        nextBubbleS.CheckColour();
        _count++;
    }


    #region Basic Gun

    public int _count;
    bool _moving_hands = false;
    IEnumerator Anim_MoveToHand()
    {
        gunReady = false;
        _moving_hands = true;
        float _time = 0.0f;
        // MoveUpdate is called each frame for half a second so the bubble follows ActiveLoc even
        // if it moves during the move.
        while (_time <= 0.5f)
        {
            iTween.MoveUpdate(activeBubble, iTween.Hash("position", ActiveLoc.position, "time", 0.5f, "islocal", false));
            _time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        gunReady = true;
        _moving_hands = false;
    }

    IEnumerator Anim_QuickColourChange(BubbleBaseScript _ab, GeneralScript.Groups _new)
    {
        // The recolour waits for the hand move and any other animation holding gunReady so two
        // animations do not both set the flag.
        while (_moving_hands)
        {
            yield return null;
        }
        while (!gunReady)
        {
            yield return null;
        }
        gunReady = false;
        yield return new WaitForSeconds(0.1f);
        // The original scale is saved before shrinking to zero so the grow-back returns to it.
        Vector3 c_size = _ab.transform.localScale;
        iTween.ScaleTo(_ab.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "islocal", true));
        yield return new WaitForSeconds(0.2f);
        _ab.colour = _new;
        _ab.CheckColour();
        iTween.ScaleTo(_ab.gameObject, iTween.Hash("scale", c_size, "time", 0.2f, "islocal", true, "easetype", "easeOutBack"));
        yield return new WaitForSeconds(0.2f);
        gunReady = true;
    }

    /// <summary>
    /// Called by fire script to generate the next bubble
    /// </summary>
    public void DefineNextBubble()
    {
        // If there is an active bubble already, grab it and get it to come up
        // This should only happen from the inititial setup of the gun (_testing, so we can use it), as the gun sets up different at the start of the game
        // than the end of a turn

        print("[SpawnScript] Defining next bubble");

        // If the active bubble has not stuck yet it is still in play, so a new one is not taken
        // from the next slot.
        if (activeBubble && !activeBubble.GetComponent<BubbleBaseScript>().isStuck)
        {
            return;
        }

        activeBubble = nextBubble.gameObject;                   // Get the current next bubble
        activeBubble.name = "Active";                           // Change it's name
        activeBubble.transform.SetParent(ActiveLoc);            // Change it's parent
        StartCoroutine(Anim_MoveToHand());                      // Animate it to the hand
        activeBubble.SetActive(true);                           // Ensure it's active

        // Colour check
        var fireBubble = activeBubble.GetComponent<BubbleBaseScript>();
        // The promoted bubble may be a colour cleared off the grid since it was made; it is
        // recoloured to one still on the grid.
        if (!IsColourAllowed(fireBubble.colour))
        {
            Debug.Log(fireBubble.colour.ToString());
            StartCoroutine(Anim_QuickColourChange(fireBubble, GetAllowedColour(_count)));
        }

        nextBubble = Instantiate(bubblePrefab).gameObject;      // Generate a new next bubble
        nextBubble.transform.localScale = new Vector3(general.bubbleScale, general.bubbleScale);
        nextBubble.transform.SetParent(NextLoc);                // Set it's parent
        nextBubble.transform.position = NextLoc.position;       // Match it's loc

        nextBubble.name = "Next";
        var nextBubbleS = nextBubble.GetComponent<BubbleBaseScript>();
        nextBubbleS.colour = GetAllowedColour(_count + 1);
        nextBubbleS.CheckColour();
        _count++;
        // With one bubble left, the new next bubble is hidden so the player does not see one they
        // cannot fire.
        if (GameplayManager.Instance.bubblesRemaining == 1)
        {
            nextBubble.SetActive(false);
        }
    }

    /// <summary>
    /// Called by gameplay loop to fetch the next bubble to fire
    /// </summary>
    /// <returns></returns>
    public GameObject GetFireBubble()
    {
        return activeBubble;
    }

    
    /// <summary>
    /// Generate the next bubble to use
    /// </summary>
    /// <returns></returns>
    GeneralScript.Groups GetBubbleBasedOnPrevious()
    {
        List<GeneralScript.Groups> coloursOnScreen = GridHelpers.GetAllGroupsOnScreen();
        List<GeneralScript.Groups> bubblesMissing = new List<GeneralScript.Groups>();

        // A full cycle is one more than the number of colours on the grid: with 4 colours, the
        // last 5 generated bubbles are checked.
        int checkBubbles = coloursOnScreen.Count + 1;

        // If we havent reached a full cycle yet, get a random bubble colour from the ones are on screen
        if (bubblesGenerated.Count < checkBubbles)
        {
            Debug.LogWarning("[BUBBLE COLOUR DEBUG] Not reached full cycle yet, getting bubble on screen");
            var ranBubCol = coloursOnScreen[UnityEngine.Random.Range(0, coloursOnScreen.Count)];
            if (bubblesGenerated.Count < 2)
            {
                return coloursOnScreen[UnityEngine.Random.Range(0, coloursOnScreen.Count)];
            }

            // If We are about to reuse a colour and we have more than one colour to choose from, guarantee a new one
            if (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1] && ranBubCol == bubblesGenerated[bubblesGenerated.Count - 2])
            {
                while (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1] && coloursOnScreen.Count > 1)
                {
                    ranBubCol = coloursOnScreen[UnityEngine.Random.Range(0, coloursOnScreen.Count)]; // Keep checking and getting a new one until we get one that isnt a problem
                }
            }
            return ranBubCol;
        }

        // If there are less than 3 colours remaining on screen but more than 0, get a random colour from those on screen
        else if (coloursOnScreen.Count <= 2 && coloursOnScreen.Count > 0)
        {
            Debug.LogWarning("[BUBBLE COLOUR DEBUG] Two or less colours on screen: Count - " + coloursOnScreen.Count);
            var ranBubCol = coloursOnScreen[UnityEngine.Random.Range(0, coloursOnScreen.Count)];
            if (bubblesGenerated.Count < 2)
            {
                return coloursOnScreen[UnityEngine.Random.Range(0, coloursOnScreen.Count)];
            }


            // If we are about to reuse a colour and we have more than one colour to choose from, guarantee a new one
            if (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1] && ranBubCol == bubblesGenerated[bubblesGenerated.Count - 2])
            {
                while (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1] && coloursOnScreen.Count > 1)
                {
                    ranBubCol = coloursOnScreen[UnityEngine.Random.Range(0, coloursOnScreen.Count)];
                }
            }
            return ranBubCol;
        }

        // If there are no colours left on screen, get a random one
        else if (coloursOnScreen.Count == 0)
        {
            Debug.LogWarning("[BUBBLE COLOUR DEBUG] No colours on screen, picking random");
            return Common.Instance.GenerateRandomGroup();
        }

        // Get the colours that were used in the last (amount of colours on the screen + 1) cycle
        List<GeneralScript.Groups> recentlyUsed = new List<GeneralScript.Groups>();

        // This walks back over the last checkBubbles entries and collects distinct colours.
        for (int i = bubblesGenerated.Count - 1; i > bubblesGenerated.Count - (checkBubbles + 1); i--)
        {
            if (!recentlyUsed.Contains(bubblesGenerated[i]))
                recentlyUsed.Add(bubblesGenerated[i]);
        }

        // Every grid colour already came up in the cycle, so any grid colour may come next, with
        // the same no-three-in-a-row limit.
        if (coloursOnScreen.Count == recentlyUsed.Count)
        {
            var ranBubCol = GridHelpers.GetRandomGroupOnScreen();

            if (bubblesGenerated.Count > 1 && GridHelpers.GetAllGroupsOnScreen().Count >= 2)
            {
                if (bubblesGenerated[bubblesGenerated.Count - 1] == ranBubCol && bubblesGenerated[bubblesGenerated.Count - 2] == ranBubCol)
                {
                    // This loop runs until the random pick differs; if the grid holds one colour
                    // it never ends.
                    while (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1])
                    {
                        ranBubCol = GridHelpers.GetRandomGroupOnScreen();
                    }
                }
                Debug.LogWarning("[BUBBLE COLOUR DEBUG] All colours have been used in last cycle1");
                return ranBubCol;
            }
            if (bubblesGenerated[bubblesGenerated.Count - 1] == ranBubCol && bubblesGenerated[bubblesGenerated.Count - 2] == ranBubCol)
            {
                while (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1])
                {
                    ranBubCol = GridHelpers.GetRandomGroupOnScreen();
                }
            }
            
            Debug.LogWarning("[BUBBLE COLOUR DEBUG] All colours have been used in last cycle2");
            return ranBubCol;
        }

        // Add any missed bubbles to the list of bubbles missing
        foreach (GeneralScript.Groups group in coloursOnScreen)
        {
            if (!recentlyUsed.Contains(group))
            {
                bubblesMissing.Add(group);
            }
        }

        // If one bubble has been missed out, return that colour
        if (bubblesMissing.Count == 1)
        {
            Debug.LogWarning("[BUBBLE COLOUR DEBUG] Only One bubble has been missed in latest cycle");
            return bubblesMissing[0];
        }

        // If there is more than one bubble that has missed out, pick one at random
        else if (bubblesMissing.Count > 0)
        {
            Debug.LogWarning("[BUBBLE COLOUR DEBUG] Number of colours not used this cycle: " + bubblesMissing.Count);
            return bubblesMissing[UnityEngine.Random.Range(0, bubblesMissing.Count)];
        }

        else
        {
            var ranBubCol = GridHelpers.GetRandomGroupOnScreen();

            // This branch uses coloursRemaining for the colour count while the others use
            // GetAllGroupsOnScreen.
            if (bubblesGenerated.Count > 1 && InGameGrid.Instance.coloursRemaining.Count >= 2)
            {
                if (bubblesGenerated[bubblesGenerated.Count - 1] == ranBubCol && bubblesGenerated[bubblesGenerated.Count - 2] == ranBubCol)
                {
                    while (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1])
                    {
                        ranBubCol = GridHelpers.GetRandomGroupOnScreen();
                    }
                }
                // Else, log an error but return a random colour as one hasn't been selected yet (would be reading one that hadnt been selected in the check
                // and also wasnt selected in the ones from the last cycle
                Debug.LogError("[BUBBLE COLOUR DEBUG] Probably shouldn't reach this part");
                return ranBubCol;
            }

            return ranBubCol;
        }
    }

    List<GeneralScript.Groups> bubblesGenerated = new List<GeneralScript.Groups>();
    public int turnsPerCheck = 5;

    GeneralScript.Groups GetAllowedColour(int _fireCount)
    {

        // After the first few bubble colours, try to generate bubbles by checking the last few bubbles generated and the groups left on the screen
        if (_fireCount >= LevelManager.Instance.StartingColours.Count)
        {
            // Cycle-based choice needs at least one full cycle of history; before that a random
            // grid colour is used.
            if (bubblesGenerated.Count >= (GridHelpers.GetAllGroupsOnScreen().Count + 1))
            {
                var nextColour = GetBubbleBasedOnPrevious();
                bubblesGenerated.Add(nextColour);
                return nextColour;
            }
            else
            {
                GeneralScript.Groups ranBubCol = GridHelpers.GetRandomGroupOnScreen();
                if (bubblesGenerated.Count > 1 && GridHelpers.GetAllGroupsOnScreen().Count >= 2)
                {
                    if (bubblesGenerated[bubblesGenerated.Count - 1] == ranBubCol && bubblesGenerated[bubblesGenerated.Count - 2] == ranBubCol)
                    {
                        while (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1])
                        {
                            ranBubCol = GridHelpers.GetRandomGroupOnScreen();
                        }
                    }
                }
                
                bubblesGenerated.Add(ranBubCol);
                return ranBubCol;
            }
        }
        else
        {
            // For the first few bubbles, use the level's starting colours
            GeneralScript.Groups startingColour = LevelManager.Instance.StartingColours[_fireCount];

            // Hacky fix to a bug with starting colours
            if (!InGameGrid.Instance.coloursRemaining.Contains(startingColour))
            {
                GeneralScript.Groups ranBubCol = GridHelpers.GetRandomGroupOnScreen();
                if (bubblesGenerated.Count > 1 && InGameGrid.Instance.coloursRemaining.Count >= 2)
                {
                    if (bubblesGenerated[bubblesGenerated.Count - 1] == ranBubCol && bubblesGenerated[bubblesGenerated.Count - 2] == ranBubCol)
                    {
                        while (ranBubCol == bubblesGenerated[bubblesGenerated.Count - 1])
                        {
                            ranBubCol = GridHelpers.GetRandomGroupOnScreen();
                        }
                    }
                }
                
                bubblesGenerated.Add(ranBubCol);
                return ranBubCol;
            }
            
            bubblesGenerated.Add(startingColour);
            return startingColour;
        }

    }

    /// <summary>
    /// Checks if a selected colour is allowed
    /// </summary>
    /// <returns></returns>
    bool IsColourAllowed(GeneralScript.Groups _group)
    {
        // With no colours on the grid any colour is allowed, so the last bubbles are not
        // recoloured for nothing.
        if (GridHelpers.GetAllGroupsOnScreen().Count == 0)
        {
            return true;
        }
        return InGameGrid.Instance.coloursRemaining.Contains(_group);
    }
    #endregion


    #region Gun Switch
    /// <summary>
    /// UI Reference - Switches bubbles
    /// </summary>
    public void SwitchPressed()
    {
        if (!canShoot)
            return;

        SwitchBubbles();
    }

    IEnumerator Anim_SwapBubbles()
    {
        gunReady = false;
        iTween.MoveTo(activeBubble, iTween.Hash("position", ActiveLoc.position, "time", 0.5f, "islocal", false));
        iTween.MoveTo(nextBubble, iTween.Hash("position", NextLoc.position, "time", 0.5f, "islocal", false));
        yield return new WaitForSeconds(0.5f);
        gunReady = true;
    }


    void SwitchBubbles()
    {
        // Make sure theres bubbles to switch with first
        if (activeBubble == null || nextBubble == null)
        {
            return;
        }
        // A swap needs two bubbles left; with one, the next slot is hidden and must not be brought
        // into play.
        if (gameManager.bubblesRemaining < 2)
        {
            return;
        }

        // yea yea dont spam it kid
        if (!gunReady)
            return;

        // Make sure can't shoot
        if (!canShoot)
            return;

        // Make sure no powerup is selected
        if (PowerupUI.Instance._selected != 0)
            return;

        AudioManager.Instance.PlaySwitchCannon();

        // Swap code
        GeneralScript.Groups temp = currentCol;
        currentCol = nextCol;
        nextCol = temp;

        // Swap objects
        GameObject t = activeBubble;
        activeBubble = nextBubble;
        nextBubble = t;

        // Swap locations
        activeBubble.transform.parent = ActiveLoc;
        activeBubble.SetActive(true);
        nextBubble.transform.parent = NextLoc;
        nextBubble.SetActive(true);

        StartCoroutine(Anim_SwapBubbles());
    }

    #endregion

    #region Powerups
    /// <summary>
    /// This is a standard 2D rotation by angle degrees counterclockwise: (1,0) by 90 gives about
    /// (0,1).
    /// </summary>
    public static Vector2 RotateVector(Vector2 original, float angle)
    {
        float xprime = original.x * Mathf.Cos(angle * Mathf.Deg2Rad) - original.y * Mathf.Sin(angle * Mathf.Deg2Rad);
        float yprime = original.x * Mathf.Sin(angle * Mathf.Deg2Rad) + original.y * Mathf.Cos(angle * Mathf.Deg2Rad);

        return new Vector2(xprime, yprime);
    }

    public void SetPowerup(int p)
    {
        // return back to the bubbles if pressing none
        if (powerUp == GeneralScript.Powerups.None && p == 0)
            return;

        // Stop powerups from being changed while animating
        if (!canShoot && p != 0)
            return;

        // Choosing 0 brings back the normal bubbles; the code then goes on to the availability
        // check, where p - 1 is -1.
        if (p == 0)
        {
            // Destroy the spawned bubble, let's call schrodinger blast all the powerups in one!
            if (currentPowerupBubble)
                Destroy(currentPowerupBubble.gameObject);

            // Reset powerup
            powerUp = GeneralScript.Powerups.None;

            // Return Power Back to UI
            if (activeBubble)
                activeBubble.SetActive(true);
            if (nextBubble)
                nextBubble.SetActive(true);

            // Allow shooting, return to normal UI
            canShoot = true;
            PowerupUI.Instance.SwitchToNormal();
        }

        // Return if powerups aren't available or the game is paused
        if (PlayerManager.Instance.GetPowerupsAvailable(p - 1) == 0)
            return;
        if (CommonUI.isGamePaused)
            return;
        if (GeneralScript.Instance.stillBuilding)
            return;

        // Destroy currently selected
        if (powerUp != GeneralScript.Powerups.None && currentPowerupBubble != null)
        {
            Destroy(currentPowerupBubble.gameObject);
            activeBubble.SetActive(false);
            nextBubble.SetActive(false);
        }

        // Based on player input, generate a new powerup bubble and two shadows
        powerUp = (GeneralScript.Powerups)p;

        for (int i = 0; i < PowerupShadows.Count; i++)
        {
            PowerupShadows[i].transform.localScale = new Vector3(general.bubbleScale, general.bubbleScale, general.bubbleScale);
            // Generate new Object
            if (i == p - 1)
            {
                currentPowerupShadow = PowerupShadows[i].transform;
                currentPowerupBubble = Instantiate(PowerupBubbles[i]).transform;
                currentPowerupBubble.localScale = new Vector3(general.bubbleScale, general.bubbleScale, general.bubbleScale);
                currentPowerupBubble.position = ActiveLoc.position;
                currentPowerupBubble.SetParent(ActiveLoc);
            }
        }

        activeBubble.SetActive(false);
        nextBubble.SetActive(false);

        // GunSprites is indexed by p, so index 0 is the plain gun and the list needs an entry for
        // each powerup.
        gunSprite.sprite = general.GunSprites[p];
    }

    public void EndGame()
    {
        Debug.Log("End Spawnscript");

        if (nextBubble)
        {
            Destroy(nextBubble);
        }
        if (activeBubble)
        {
            Destroy(activeBubble);
        }

        // SetPowerup(0) clears any held powerup and turns canShoot back on after the bubbles are
        // destroyed.
        SetPowerup(0);
    }

    public void Continue()
    {
        canShoot = true;
        continued = true;

        if (nextBubble)
        {
            Destroy(nextBubble);
        }
        // Both references are cleared so DefineBubblesInGun makes fresh bubbles; the old active
        // bubble is dropped without being destroyed.
        activeBubble = null;
        nextBubble = null;

        DefineBubblesInGun();
    }

    #region Fire Powerups
    /// <summary>
    /// Throw the bubble to the needed location
    /// </summary>
    void FirePowerup(List<Vector2> destinations, Vector2 loc)
    {
        canShoot = false;
        StartCoroutine(Anim_ThrowPowerup(destinations, loc));
    }

    IEnumerator Anim_ThrowPowerup(List<Vector2> destinations, Vector2 loc)
    {
        SelnorioHoldThrow.timeScale = 1.5f;
        Spine.TrackEntry _throw = SelnorioHoldThrow.AnimationState.SetAnimation(0, "Throw_1", false);
        yield return new WaitForSeconds(0.2f);

        if (currentPowerupBubble != null)
        {
            currentPowerupBubble.SetParent(null);
            currentPowerupBubble.up = new Vector3(0f, 1f, 0f);
        }

        int index = 0;
        // The powerup moves through each waypoint in turn at bubbleSpeed, moving to the next one
        // only after landing exactly on the current one.
        while (index != destinations.Count)
        {
            if (currentPowerupBubble.position != (Vector3)destinations[index])
            {
                currentPowerupBubble.position = Vector3.MoveTowards(currentPowerupBubble.position, (Vector3)destinations[index], GeneralScript.Instance.bubbleSpeed
                    * Time.deltaTime);
                yield return null;
            }
            else
            {
                index++;
            }
        }
        // The stuck position is set to (-1,-1) because a powerup does not stick in the grid like a
        // bubble.
        GameplayManager.Instance.bubbleStuckPos = new Vector2(-1f, -1f);
        if (powerUp == GeneralScript.Powerups.StrawberryBlast)
        {
            BeginFireStrawberry(loc);
            PlayerManager.Instance.DecreaseUserConsumables(GlobalController.Consumables.PowerupA, 1);
            PlayerManager.Instance.SavePlayerData();
        }
        else if (powerUp == GeneralScript.Powerups.StarBlast)
        {
            BeginFireStar(loc);
            PlayerManager.Instance.DecreaseUserConsumables(GlobalController.Consumables.PowerupB, 1);
            PlayerManager.Instance.SavePlayerData();
        }
        else if (powerUp == GeneralScript.Powerups.Lineblast)
        {
            BeginFireLine(loc);
            PlayerManager.Instance.DecreaseUserConsumables(GlobalController.Consumables.PowerupC, 1);
            PlayerManager.Instance.SavePlayerData();
        }
        else if (powerUp == GeneralScript.Powerups.UnicornZap)
        {
            BeginFireUnicorn(loc);
            PlayerManager.Instance.DecreaseUserConsumables(GlobalController.Consumables.PowerupD, 1);
            PlayerManager.Instance.SavePlayerData();
        }

        // The character returns to idle only after the throw finishes; canShoot stays false until
        // the powerup's finish callback path resets it.
        while (!_throw.IsComplete)
        {
            yield return null;
        }
        SelnorioHoldThrow.timeScale = 0.5f;
        SelnorioHoldThrow.AnimationState.SetAnimation(0, "Hold_idle", true);
        
    }

    /// <summary>
    /// Start the animation
    /// </summary>
    public void BeginFireStrawberry(Vector2 loc)
    {
        // Play the jelly effect whereever we shot
        GridAdditions.Effects_JellyImpact(loc);
        EffectsManager.Instance.QuakeSoft();

        // Get the bubbles in beforehand
        List<Vector2> surrounding = GridHelpers.GetBubblesInRadius(loc, 2, GridHelpers.BubblesToGet.Filled);

        // Callback later
        currentPowerupBubble.GetComponent<StrawberryblastEffect>().PlayEffect(surrounding);

        // Store location for the finish callback
        c_loc = loc;
    }

    public void BeginFireStar(Vector2 loc)
    {
        GridAdditions.Effects_JellyImpact(loc);
        EffectsManager.Instance.QuakeSoft();

        // Get the bubbles in beforehand
        List<Vector2> surrounding = GridHelpers.GetBubblesInStar(loc);

        currentPowerupBubble.GetComponent<StarblastEffect>().PlayEffect(surrounding);

        c_loc = loc;
    }

    public void BeginFireLine(Vector2 loc)
    {
        GridAdditions.Effects_JellyImpact(loc);
        EffectsManager.Instance.QuakeSoft();

        currentPowerupBubble.GetComponent<CupcakeBlastEffect>().PlayEffect(loc);

        c_loc = loc;
    }
    
    public void BeginFireUnicorn(Vector2 loc)
    {
        GridAdditions.Effects_JellyImpact(loc);
        EffectsManager.Instance.QuakeSoft();

        List<Vector2> surrounding = GridHelpers.GetBubblesInUnicorn(loc);

        currentPowerupBubble.GetComponent<UnicornEffect>().PlayEffect(surrounding);

        c_loc = loc;
    }

    public void OnCallback_FinishedFireSpecial()
    {
        // Fire in matching
        GameplayManager.Instance.FiredBubblePowerup(c_loc);
        // Clearing the reference stops a later SetPowerup(0) from destroying the finished powerup
        // object.
        currentPowerupBubble = null;
    }
    #endregion
    #endregion

    #region Controlled mouse movement
    public Camera _gameCamera;
    Vector2 c_loc;
    Vector3 c_aimPos;

    public Vector2 startLerpPos = Vector2.zero;
    float currentAimLerpDistance;
    Vector2 lastPosForLerp;
    Vector2 deltaPos;
    float aimLerpJourneyLen, aimLerpProgress;

    // Displacement threshold
    float aimPosDelta = 0f;
    float aimThreshold = 0.1f;

    bool gunReady = true;
    #endregion

    #region AimingOptimization


    private float maxAngle = 60f;

    public bool canShoot = true;

    #endregion
}
