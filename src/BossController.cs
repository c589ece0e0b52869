/*
 * Runs a boss that sits on the bubble grid, and also runs a separate fly-in boss. On each boss
 * turn, PlayBossPhase picks one action: end the turn when the boss is dead, drop when its anchor
 * slot is empty, move when the level grants freedom, or attack once the shared turn counter
 * reaches the level's frequency. The grid boss keeps its anchor as _locationIndex into
 * BossPositonCoords. Hits come in through OnCallback_AttachedBubblePopped and are checked against
 * the level's maximum. The fly-in path (PlayBoss, Anim_FlyIn, Shoot) picks a weapon, places
 * bubbles directly or hands a cluster to BossShooter, and flies away once BossShooter calls
 * Callback_ShootoutComplete. Most paths end by calling GameplayManager.Callback_BossFinished, and
 * Awake publishes the first instance as Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class BossController : MonoBehaviour
{
    private bool firstInitialised = false;
    public enum BossPhase
    {
        Off,
        MovingToLocation,
        IdleOnLocation,
        Attacking,
        Damage,
        Falling,
        Dead
    }

    public enum BossType
    {
        None,
        Clown,
        Moster,
        Demon
    }

    /// <summary>
    /// Chooses the path in the fly-in flow: Add values route Shoot to AddBubble and Cluster values
    /// to AddCluster, while Singular keeps one colour and Multi draws a new colour for each bubble.
    /// </summary>
    public enum BossWeaponType
    {
        GrowthColourSingular,
        GrowthColourMulti,
        ClusterColourSingular,
        ClusterColourMulti,
        AddSingular,
        AddMulti
    }

    [System.Serializable]
    public class BossWeaponSystem
    {
        public enum WeaponType
        {
            Add,
            Replace
        }
        public enum BubbleType
        {
            Normal,
            Blocker,
            Death
        }

        public WeaponType weaponType;
        public GeneralScript.Specials bubbleType;
        /// <summary>
        /// Counts attempts, not guaranteed bubbles: an attempt that finds no slot returns null and
        /// is dropped.
        /// </summary>
        public int quantity = 1;
        [Range(0.1f, 1f)]
        public float priority = 1;
    }

    public BossPhase _bossPhase;
    public AudioClip _laughA;
    public AudioClip _laughB;
    public AudioClip lightning;
    public SkeletonAnimation _clown;
    public Transform _fireFrom;
    public Transform area;
    private Rigidbody2D _rigid;
    /// <summary>
    /// Index into BossPositonCoords of the anchor; GetBossLocation and GetBossBubble read it
    /// directly, so it must stay in range whenever they run.
    /// </summary>
    public int _locationIndex = 0;
    public BubbleBaseScript _bubble;
    /// <summary>
    /// Candidate anchor slots as grid coordinates (x column, y row); GetValidLocationIndex scans
    /// them from index 0.
    /// </summary>
    public List<Vector2> BossPositonCoords = new List<Vector2>();
    public BossWeaponSystem _currentAttackType;
    private int quantity;
    public GameObject LightningPrefab;
    /// <summary>
    /// Bubbles that sat in Replace targets, collected by GenerateAdditionalBubble, then hidden and
    /// cleared at the end of Anim_ShootBossWeapon.
    /// </summary>
    public List<GameObject> replacedBubbles;
    public GameObject _graphicContainer;

    public void OrderBossCoords()
    {
        // Reversing the list changes which slot the index-0 scan in GetValidLocationIndex finds
        // first.
        if (BossPositonCoords.Count > 0)
        {
            BossPositonCoords.Reverse();
        }
    }

    public void InitiateBossPhase()
    {
        Debug.Log("[Boss Controller] Initiating"); 
        // Entry 0 becomes the reference row for the first search, so the boss anchors to the first
        // filled coordinate whose y is not greater than entry 0's y.
        _locationIndex = 0;
        MoveBossToLocation();
        AudioManager.Instance.PlaySFX(_audioEnter, 1f, 1f);
        AudioManager.Instance.PlaySFX(_laughA, .5f, 1f);
        AudioManager.Instance.PlayBossBackground();
    }

    /// <summary>
    /// Only one branch runs, tested in order. While BossFreedom is above 0 the boss relocates every
    /// turn and the attack branch is never reached. Example: with BossFrequency 3 and bossTurnCount
    /// 3 it shoots and resets the counter to 0; with the counter at 2 the turn simply ends.
    /// </summary>
    public void PlayBossPhase()
    {
        Debug.Log("[Boss Controller] Playing");

        if (IsDead())
        {
            GameplayManager.Instance.Callback_BossFinished();
        }
        else if (GridHelpers.IsEmpty(GetBossLocation()))
        {
            StartCoroutine(Anim_Drop());
        }
        else if (LevelManager.Instance.BossFreedom > 0)
        {
            MoveBossToLocation();
        }
        else if (GameplayManager.Instance.bossTurnCount >= LevelManager.Instance.BossFrequency)
        {
            ShootBossWeapon();
            GameplayManager.Instance.bossTurnCount = 0;
        }
        else
        {
            GameplayManager.Instance.Callback_BossFinished();
        }
    }

    /// <summary>
    /// Advances the index before moving, staying on the last entry of BossPositonCoords.
    /// GetValidLocationIndex then compares against the row of the new index.
    /// </summary>
    IEnumerator Anim_Drop()
    {
        yield return new WaitForSeconds(0.5f);
        _locationIndex = Mathf.Min(_locationIndex + 1, BossPositonCoords.Count - 1);
        MoveBossToLocation();
    }

    public void CheckBossPhase()
    {

    }

    /// <summary>
    /// Only pops caused by a special count as hits; a plain pop leaves health unchanged.
    /// </summary>
    public void OnCallback_AttachedBubblePopped (bool _poppedViaSpecial)
    {
        print("***** bubble was popped that boss is attachd to, special; " + _poppedViaSpecial);
        if (_poppedViaSpecial)
        {
            _damageHit++;
            CheckDamage();
        }
    }

    private Vector2 GetBossLocation()
    {
        return BossPositonCoords[_locationIndex];
    }

    private BubbleBaseScript GetBossBubble()
    {
        return GridHelpers.GetBubbleScript(BossPositonCoords[_locationIndex]);
    }

    /// <summary>
    /// Returns the first index, in list order, whose slot holds a bubble and whose y is not greater
    /// than the current anchor's y, or -1 if none does. Example: anchor y 4 and filled rows [5, 4,
    /// 3] give 1, because 5 fails the comparison.
    /// </summary>
    private int GetValidLocationIndex()
    {

        for (int i = 0; i < BossPositonCoords.Count; i++)
        {
            if (GridHelpers.GetBubbleObj(BossPositonCoords[i]) != null)
            {
                if (BossPositonCoords[i].y <= GetBossLocation().y)
                {
                    return i;
                }
            }
        }

        Debug.LogError("[Boss Controller] No valid target locations... Game lost??! (TODO)");

        return -1;
    }

    /// <summary>
    /// Picks uniformly among nearby slots returned by the GridHelpers filter, and keeps the current
    /// slot when the filter returns none.
    /// </summary>
    private Vector2 GetValidFreedomLocation(Vector2 _current)
    {
        List<Vector2> _locations = GridHelpers.GetBubblesInRadiusFiltered(_current, LevelManager.Instance.BossFreedom, GridHelpers.FilterType.SpecialsAndPositionals);

        if (_locations.Count == 0)
        {
            return _current;
        }

        return _locations[Random.Range(0, _locations.Count)];
    }

    private void MoveBossToLocation()
    {
        
        // Rescaled on every move so the area follows the current bubble scale.
        area.localScale = new  Vector3(GeneralScript.Instance.bubbleScale, GeneralScript.Instance.bubbleScale,GeneralScript.Instance.bubbleScale);
        if (BossPositonCoords.Count == 0)
        {
            Debug.LogError("[Boss Controller] Error; Location Target list is empty.", transform);
            return;
        }

        int index = GetValidLocationIndex();
        // No filled candidate remains, so the boss plays its death and the level is won; this path
        // makes no Callback_BossFinished call.
        if (index == -1)
        {
            Debug.Log("Nowhere to go");
            StartCoroutine(Anim_Death());
            GameplayManager.Instance.WinLevelOverride();
            return; }
        // Holds the list entry, not the freedom-chosen slot below, so later GetBossLocation calls
        // return the list coordinate.
        _locationIndex = index;
        Vector2 gridLocation = BossPositonCoords[index];

        if (LevelManager.Instance.BossFreedom > 0)
        {
            gridLocation = GetValidFreedomLocation(gridLocation);
        }



        Vector3 _pos =  GridHelpers.GetSlotWorldLoc(gridLocation);
        // gridList is indexed row first ([y][x]), and the slot's obj is used without a check, so
        // the chosen slot has to hold a bubble.
        _bubble = InGameGrid.Instance.gridList[(int)gridLocation.y][(int)gridLocation.x].obj.GetComponent<BubbleBaseScript>();
        _bubble.BossIsAttached();
        // The tween lasts 2 s while Anim_MoveBossToLocation ends the turn after 1 s, so control
        // returns before the boss arrives.
        iTween.MoveTo(gameObject, iTween.Hash("position", _pos, "time", 2, "islocal", false));
        StartCoroutine(Anim_MoveBossToLocation());
    }

    IEnumerator Anim_MoveBossToLocation()
    {
        yield return new WaitForSeconds(1);
        GameplayManager.Instance.Callback_BossFinished();
    }

    private void ShootBossWeapon()
    {
        StartCoroutine(Anim_ShootBossWeapon());
    }

    /// <summary>
    /// Order matters: choose an entry, create every bubble, hide it at zero scale, wait a frame,
    /// throw, fire the lightning, grow the bubbles, hide the replaced ones, then end the turn.
    /// </summary>
    IEnumerator Anim_ShootBossWeapon()
    {
        AudioManager.Instance.PlaySFX(_laughB, .8f, 1f);
        yield return new WaitForSeconds(0.5f);

        // The level's weaponSystem list must hold at least one entry.
        _currentAttackType = LevelManager.Instance._Level.weaponSystem[Random.Range(0, LevelManager.Instance._Level.weaponSystem.Count)];

        List<GameObject> _shots = new List<GameObject>();
        List<BubbleBaseScript> _addedBases = new List<BubbleBaseScript>();

        int numberOfShots = _currentAttackType.quantity;

        for (int i = 0; i < numberOfShots; i++)
        {
            GameObject _newShot = GenerateAdditionalBubble();
            if (_newShot != null)
            {
                _shots.Add(_newShot);
            }
        }

        for (int i = 0; i < _shots.Count; i++)
        {
            _addedBases.Add(_shots[i].GetComponent<BubbleBaseScript>());
        }

        foreach (GameObject _s in _shots)
        {
            // Zero scale keeps the new bubbles invisible until ScaleTo grows them as the lightning
            // lands.
            _s.transform.localScale = Vector3.zero;
        }

        yield return new WaitForEndOfFrame();
        // New bubbles grow to the anchor bubble's scale so they match the grid.
        Vector3 _size = GetBossBubble().transform.localScale;
        _clown.AnimationState.SetAnimation(0, "Throw", false);
        yield return new WaitForSeconds(0.4f);


        List<GameObject> lightnings = new List<GameObject>();

        foreach (GameObject _s in _shots)
        {
            // Each bolt starts at the boss with its "target" child placed on one new bubble;
            // particles are stopped here and all started in the next loop, so the bolts fire
            // together.
            GameObject _lightningBolt = Instantiate(LightningPrefab);
            lightnings.Add(_lightningBolt);
            _lightningBolt.transform.position = transform.position;

            Transform _target = _lightningBolt.transform.Find("target");
            _target.transform.position = _s.transform.position;
            _lightningBolt.GetComponent<ParticleSystem>().Stop();
        }
        foreach (GameObject lightBolt in lightnings)
        {
            lightBolt.GetComponent<ParticleSystem>().Play();
        }
        AudioManager.Instance.PlaySFX(lightning,.5f,1f);

        foreach (GameObject _s in _shots)
        {
            iTween.ScaleTo(_s, _size, 0.5f);
        }
        yield return new WaitForSeconds(0.5f);

        _clown.AnimationState.SetAnimation(0, "idle", true);

        foreach(GameObject p in replacedBubbles){
            // The check skips destroyed objects (Unity's null) and ones that are already inactive.
            if(p && p.activeSelf){
                p.SetActive(false);
            }
        }

        replacedBubbles.Clear();

        GameplayManager.Instance.Callback_BossFinished();
    }

    /// <summary>
    /// Returns the placed bubble's object, or null when GridHelpers finds no slot.
    /// </summary>
    private GameObject GenerateAdditionalBubble()
    {
        _weaponSelected = BossWeaponType.AddMulti;
        // The search is limited to the anchor row plus 2; an anchor at y 3 gives 5.
        int layerLimit = (int)GetBossLocation().y + 2;
        Vector2 _location;
        if (_currentAttackType.weaponType == BossWeaponSystem.WeaponType.Add)
        {
            _location = GridHelpers.GetRandomEmptySlotBelow(layerLimit);
        }
        else
        {
            _location = GridHelpers.GetBossReplaceLoc(layerLimit);
            GameObject _prevBubble = GridHelpers.GetBubbleObj(_location);
            if(_prevBubble){
                replacedBubbles.Add(_prevBubble);
                }
        }

           // (-1, -1) is the not-found value GridHelpers returns.
           if (_location == new Vector2(-1, -1) )
            {
                return null;
            }

        Debug.Log("Loc " + _location);
        // Replace removes the occupant before AddBubble fills the slot.
        if (_currentAttackType.weaponType == BossWeaponSystem.WeaponType.Replace && GridHelpers.GetBubbleScript(_location) != null)
        {
            GridHelpers.GetBubbleScript(_location).NukeBubble();
        }
        GeneralScript.Groups group = Common.Instance.GenerateRandomGroup();
        Debug.Log(InGameGrid.Instance.gridList);
        GridHelpers.AddBubble(_location, GeneralScript.Groups.A, GeneralScript.Positional.None, _currentAttackType.bubbleType, true);


        return GridHelpers.GetBubbleObj(_location);
    }

    /// <summary>
    /// Builds a three-point path of start, bend and finish, where the bend is the midpoint pushed
    /// sideways by three bubble scales along a perpendicular. Example: start (2,0), finish (0,0)
    /// and bubbleScale 0.5 give difference (2,0), mid (1,0) and amount 1.5; start.x is larger, so
    /// the bend is mid + dir2 = (1,-1.5), unless that crosses topRight.x.
    /// </summary>
    private List<Vector3> GetLerpCoordinates(Vector3 _start, Vector3 _finish)
    {
        Vector2 dir, dir2, mid, final;

        Vector2 _difference = _start - _finish;

        mid = new Vector2((_start.x + _finish.x) / 2f, (_start.y + _finish.y) / 2f);

        float amount = GeneralScript.Instance.bubbleScale * 3f;

        dir = new Vector2(-_difference.y, _difference.x).normalized * amount;
        dir2 = new Vector2(_difference.y, -_difference.x).normalized * amount;


        if (_start.x > _finish.x)
        {
            // start > end ;right;
            final = mid + dir2;
            if (final.x > GeneralScript.Instance.topRight.x)
            {
                // too far right
                final = mid + dir;
            }
        }
        else
        {
            final = mid + dir;
            if (final.x < -GeneralScript.Instance.topRight.x)
            {
                // too far left
                final = mid + dir2;
            }
        }

        List<Vector3> _list = new List<Vector3>();
        _list.Add(_start);
        _list.Add(final);
        _list.Add(_finish);
        return _list;

    }

    /// <summary>
    /// Returns hits taken, counting up from 0, not hits left.
    /// </summary>
    public int GetHealth()
    {
        return _damageHit;
    }

    private int _damageHit = 0;
    public GameObject _prefabDeath;
    public AudioClip _audioDeath;
    public AudioClip _audioEnter;
    private void CheckDamage()
    {
        // Uses the same threshold as IsDead, so the hit that reaches BossMaxHits plays the death
        // instead of the flicker.
        if (_damageHit >= LevelManager.Instance.BossMaxHits)
        {
            // Mans dead
            Debug.Log("[Boss Controller] Mans dead ...!");
            StartCoroutine(Anim_Death());
        }
        else
        {
            // Take damage anim;
            StartCoroutine(Anim_TakeDamage());
        }
    }

    public bool IsAllowed()
    {
        // A level allows a boss unless its BossType is None.
        if (LevelManager.Instance.BossType == BossController.BossType.None)
        {
            return false;
        }
        return true;
    }

    public bool IsDead()
    {
        if (_damageHit >= LevelManager.Instance.BossMaxHits)
        {
            return true;
        }
        return false;
    }

    IEnumerator Anim_TakeDamage()
    {
        // Blinks the skeleton object off and on four times at 0.15 s steps, 1.2 s in all; the
        // child path must exist and painSounds must be non-empty.
        GameObject _face = transform.Find("_graphic/Spine GameObject (skeleton)").gameObject;
        AudioManager.Instance.PlaySFX(painSounds[Random.Range(0, painSounds.Count)],1.5f, 1f);
        for (int i = 0; i < 4; i++)
        {
            _face.SetActive(false);
            yield return new WaitForSeconds(.15f);
            _face.SetActive(true);
            yield return new WaitForSeconds(.15f);
        }
    }

    IEnumerator Anim_Death()
    {
        yield return new WaitForSeconds(.5f);
        // The death effect spawns at double scale on the boss, and only the area and graphic are
        // hidden, so the boss object stays active.
        GameObject _prefab = Instantiate(_prefabDeath);
        _prefab.transform.position = transform.position;
        _prefab.transform.localScale = Vector3.one * 2;
        AudioManager.Instance.PlaySFX(_audioDeath, 1f, 1f);
        area.gameObject.SetActive(false);
        _graphicContainer.SetActive(false);
        yield return new WaitForSeconds(1);
    }

    public static BossController Instance;
    private void Awake()
    {
        // The first instance wins and later ones leave Instance as it is; BossShooter reaches the
        // controller only through this field.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    [Header("-- Some Old Shit --")]

    public BossShooter _shooter;
    public bool _fire =false;
    private void Update()
    {
        // Setting _fire runs PlayBoss once on the next frame, and the flag is then cleared.
        if (_fire)
        {
            PlayBoss();
            _fire = false;
        }
    }

    [Space]
    /// <summary>
    /// OLD
    /// </summary>
    public bool _IsAllowedInLevel = false;
    public SkeletonAnimation _character;


    public GameObject _projectilePrefab;

    // testing grid boss
    public GameObject growthPrefab;
    public GameObject clusterPrefab;
    public GameObject additionalPrefab;

    public BossWeaponType _weaponSelected;

    public List<AudioClip> painSounds = new List<AudioClip>();
    private Vector2 SelectValidLocationForWeapon()
    {
        // Add weapons aim at a random slot of the lowest empty layer, which must be non-empty;
        // other weapons aim at a random filled bubble.
        if (_weaponSelected == BossWeaponType.AddSingular || _weaponSelected == BossWeaponType.AddMulti)
        {
            List<Vector2> _locs = GridHelpers.GetLowestEmptyLayer();
            return _locs[Random.Range(0, _locs.Count)];

        }
        else
        {
            return GridHelpers.GetRandomBubble(GridHelpers.BubblesToGet.Filled);
        }
    }

    public int _weaponStrenth = 1;

    private int _roundCount = 0;

    /// <summary>
    /// Flies in on every BossFrequency-th call. With frequency 3, calls 1 and 2 report that no boss
    /// is needed, and call 3 flies in and resets the count; a frequency of 1 or less flies in every
    /// call.
    /// </summary>
    public void PlayBoss()
    {
        int limit = LevelManager.Instance.BossFrequency;
        _roundCount++;
        if (_roundCount >= limit)
        {
            StartCoroutine(Anim_FlyIn());
            _roundCount = 0;
        }
        else
        {
            GameplayManager.Instance.Callback_BossNotRequired();
        }

    }

    private void InitialiseWeapon()
    {
    }

    public Transform _resetLoc;
    public Transform _stageLoc;
    public Transform _outLoc;
    private GameObject _shot;

    IEnumerator Anim_FlyIn()
    {
        // Snaps to _resetLoc, eases to _stageLoc over 1 s, then shoots once the move has finished.
        transform.position = _resetLoc.position;
        iTween.MoveTo(gameObject, iTween.Hash("position", _stageLoc.position, "time", 1, "islocal", false, "easetype", "easeOutSine"));
        yield return new WaitForSeconds(1f);
        Shoot();
    }

    private BossWeaponType SelectWeaponMethod()
    {
        // diff is 5, so the first branch decides, with an even draw between AddSingular and
        // ClusterColourSingular; the branches after it weight Multi weapons more for higher
        // values.
        int diff = Mathf.Clamp(5, 1, 10);

        if (diff <= 5)
        {
            int i = Random.Range(0, 2);
            if (i == 0)
            {
                return BossWeaponType.AddSingular;
            }
            if (i == 1)
            {
                return BossWeaponType.ClusterColourSingular;
            }
        }
        else if (diff <= 7)
        {
            int i = Random.Range(0, 3);
            if (i == 0)
            {
                return BossWeaponType.AddSingular;
            }
            if (i == 1)
            {
                return BossWeaponType.ClusterColourSingular;
            }
            if (i == 2)
            {
                return BossWeaponType.AddMulti;
            }
            if (i == 3)
            {
                return BossWeaponType.ClusterColourMulti;
            }
        }
        else
        {
            int i = Random.Range(0, 6);
            if (i == 0)
            {
                return BossWeaponType.AddSingular;
            }
            if (i == 1)
            {
                return BossWeaponType.ClusterColourSingular;
            }
            if (i == 2 || i == 4)
            {
                return BossWeaponType.AddMulti;
            }
            if (i == 3 || i == 5)
            {
                return BossWeaponType.ClusterColourMulti;
            }
        }

        return BossWeaponType.AddSingular;
    }

    private void Shoot()
    {
        _weaponSelected = SelectWeaponMethod();

        // Implement chosen projectile
        Vector2 _targetLoc = SelectValidLocationForWeapon();
        Debug.Log("[Boss] Clown aim with weapon " + _weaponSelected.ToString() + " At location " + _targetLoc);
        Debug.Log("[Boss] GridlistSize = " + InGameGrid.Instance.gridList.Count);
        // Then shoot aim @ target
        Debug.Log("[Boss] Attack, attack your fetal servitude");
        int diff = Mathf.Clamp(5, 1, 10);

        if (_weaponSelected == BossWeaponType.AddMulti || _weaponSelected == BossWeaponType.AddSingular)
        {
            // combo of bonus colour bubbles

            int rando = UnityEngine.Random.Range(-1, 2);
            int max = 50 - 36;
            int length = Mathf.Clamp(diff + 2 + rando, 2, max);
            AddBubble(_targetLoc, length, _weaponSelected);

            return;
        }

        if (_weaponSelected == BossWeaponType.ClusterColourMulti || _weaponSelected == BossWeaponType.ClusterColourSingular)
        {
            AddCluster(_targetLoc, 2, _weaponSelected);
            return;
        }
    }

    /// <summary>
    /// BossShooter calls this when a cluster sequence ends; the fly-out that follows finishes the
    /// boss turn.
    /// </summary>
    public void Callback_ShootoutComplete()
    {
        StartCoroutine(Anim_FlyAwayAndReset());
    }

    IEnumerator Anim_FlyAwayAndReset()
    {
        _character.timeScale = 1;
        iTween.MoveTo(gameObject, iTween.Hash("position", _outLoc.position, "time", 2, "islocal", false, "easetype", "easeInSine"));
        // The wait of 2.2 s runs just past the 2 s tween, so the boss is off screen before it
        // snaps back.
        yield return new WaitForSeconds(2.2f);
        transform.position = _resetLoc.position;
        GameplayManager.Instance.Callback_BossFinished();
    }

    /// <summary>
    /// Lays a chain that starts at _loc and steps toward the middle: at or past half the row width
    /// it steps left (-1), otherwise right, so x 6 in a row of 10 gives -1. Grid data is written
    /// first, and objects for every coordinate are created at the end.
    /// </summary>
    private void AddBubble(Vector2 _loc, int _chainLength, BossWeaponType _type)
    {
        int _dir; 
        if (_loc.x >= InGameGrid.Instance.gridList[(int)_loc.y].Count / 2)
        {
            _dir = -1;
        }
        else
        {
            _dir = 1;
        }

        // Start
        GeneralScript.Groups _group = Common.Instance.GenerateRandomGroup();

        List<Vector2> _coords = new List<Vector2>();
        _coords.Add(_loc);
        GridHelpers.AddBubble(_loc, _group, false);

        for (int i = 0; i < _chainLength; i++)
        {

            Vector2 _next = GridHelpers.FindNextEmptySlot(_coords[i], _dir);
            // When the latest slot has no empty neighbour, earlier chain entries are tried
            // backwards, and if none gives a slot the chain stops short.
            if (_next == new Vector2(-1, -1))
            {
                for (int b = i; _next == new Vector2(-1, -1) && b >= 0; b--)
                {
                    _next = GridHelpers.FindNextEmptySlot(_coords[b], _dir);
                }

                if (_next == new Vector2(-1, -1))
                {
                    break;
                }
            }

            if (!GridHelpers.IsInsideGrid(_next))
            {
                continue;
            }

            // If current is next to z1, and next is z2, invert direction
            GridHelpers.PositionType _currType = GridHelpers.GetPositionType(_coords[_coords.Count - 1]);
            GridHelpers.PositionType _nextType = GridHelpers.GetPositionType(_next);

            // A step from one side-edge slot to another reverses the direction, so the chain turns
            // back at the walls.
            if (_currType == GridHelpers.PositionType.LeftSideEven
                || _currType == GridHelpers.PositionType.LeftSideOdd
                || _currType == GridHelpers.PositionType.RightSideEven
                || _currType == GridHelpers.PositionType.RightSideOdd
                )
            {
                if (_nextType == GridHelpers.PositionType.LeftSideEven
                || _nextType == GridHelpers.PositionType.LeftSideOdd
                || _nextType == GridHelpers.PositionType.RightSideOdd
                || _nextType == GridHelpers.PositionType.RightSideEven
                )
                {
                    _dir *= -1;
                }
            }

            _coords.Add(_next);

            // Singular keeps the first group for the whole chain, while Multi draws a new group
            // for each added bubble.
            if (_type == BossWeaponType.AddSingular)
            {
                GridHelpers.AddBubble(_next, _group, false);
            }
            else
            {
                _group = Common.Instance.GenerateRandomGroup();
                GridHelpers.AddBubble(_next, _group, false);
            }

        }

        foreach (Vector2 coord in _coords)
        {
            GridHelpers.AddBubbleGameObject(coord);
        }
    }

    private void AddCluster(Vector2 _loc, int _radius, BossWeaponType _type)
    {
        // Gathers slots within _radius of the target through the GridHelpers filter and leaves the
        // animation and recolouring to BossShooter.
        List<Vector2> _coords = GridHelpers.GetBubblesInRadiusFiltered(_loc, _radius, GridHelpers.FilterType.SpecialsAndPositionals);

        _shooter.ShootCluster(_loc, _coords);
    }

    public void PlayerHasTakenTurn()
    {

    }

    // --- Boss move;

    IEnumerator Anim_JetPackMovement()
    {
        float _thresh = .1f;
        float _time = .5f;
        float _wait = .35f;

        // Loops with no exit, bobbing the character down-left, centre, down-right, centre by
        // _thresh in local space; a new 0.5 s tween starts every 0.35 s, so moves overlap.
        while (true)
        {
            float _random = 0f;
            iTween.MoveTo(_character.gameObject, iTween.Hash("position", new Vector3(-_thresh+_random, -_thresh+_random, 0f), "time", _time, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
            yield return new WaitForSeconds(_wait);
            iTween.MoveTo(_character.gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
            yield return new WaitForSeconds(_wait);
            iTween.MoveTo(_character.gameObject, iTween.Hash("position", new Vector3(_thresh+_random, -_thresh+_random, 0f), "time", _time, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
            yield return new WaitForSeconds(_wait);
            iTween.MoveTo(_character.gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
            yield return new WaitForSeconds(_wait);
        }
    }

}
