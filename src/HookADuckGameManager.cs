/*
 * Runs the hook-a-duck minigame: after a token is paid, holding the mouse button lowers a
 * five-joint rope, and tilting the device steers gravity. Ducks and rows of obstacles spawn from
 * coroutines. A Hook trigger calls CaughtDuck or FailedToPickUp, and a caught duck is parented to
 * the hook while the rope reels in by itself. At length 1 the duck is revealed and popped, a prize
 * from MinigamePrizes is shown, and a mouse release then reloads the scene. Rope length is held in
 * the joints' connectedAnchor y values, and FixedUpdate copies it into the DistanceJoint2D.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
public class HookADuckGameManager : MonoBehaviour
{
    public static HookADuckGameManager Instance;
    [Header("UI")]
    public GameObject startMenu;
    public Text tokenAmount;
    public bool tokenPaid;
    public GameObject duckPrefab;

    public List<GameObject> obstacles = new List<GameObject>();
    public List<Transform> obstacleSpawnPoints = new List<Transform>();

    public bool hookStarted;

    public UnityEvent DuckPickedUp;

    public DistanceJoint2D rope;
    public HingeJoint2D j1;
    public HingeJoint2D j2;
    public HingeJoint2D j3;
    public HingeJoint2D j4;
    public HingeJoint2D j5;

    public LineRenderer line;

    float gx;
    float gy;

    public float ropeSpeed = 1;
    public bool ducksActive;

    public Transform rodEnd;
    public Transform rod1;
    public Transform rod2;
    public Transform rod3;
    public Transform rod4;
    public Transform rodHook;

    public Transform duckSpawnPoint;

    public float timeBetweenDucks;
    public float maxLen;
    public bool hooked;

    public GameObject duckHooked;

    public GameObject prizeUI;
    public Image prizeSprite;
    public Text prizeName;
    
    public bool ended;

    public bool recievedDuck;

    private float timeProgress;
    private float prizeSize;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        Input.gyro.enabled = true;
    }
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Physics " + Physics2D.gravity);
        maxLen = Vector3.Distance(rodEnd.position, Camera.main.ViewportToScreenPoint(new Vector3(1, 0)));
        StartCoroutine(SpawnDucks());
        StartCoroutine(SpawnObstacles());
        // Each of the five anchors gets 0.2, so CombinedRopeLength starts at |1.0| + 0.2 = 1.2.
        SetRopeLength(1);

        prizeUI.SetActive(false);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        gx = Input.acceleration.x;
        gy = Input.acceleration.y;
        // Only the direction of tilt matters: a reading of (0.3, -0.4) normalizes to (0.6, -0.8)
        // and becomes (5.88, -7.84). A zero reading normalizes to zero, which gives zero gravity.
        Physics2D.gravity = new Vector2(gx, gy).normalized * 9.8f;

        // The line is redrawn each physics step through the rod end, the four rod segments and the
        // hook, so it follows the joint chain.
        line.SetPositions(new Vector3[] { rodEnd.position, rod1.position, rod2.position, rod3.position, rod4.position, rodHook.position });

        // Keeping the distance joint in step with the anchors makes rope.distance the value the
        // reel checks in Update read.
        rope.distance = CombinedRopeLength();
    }

    void Update()
    {
        if (prizeUI.activeSelf)
        {
            if (ended)
            {
                // The pulse is sin(t * PI), which has a 2-second period, multiplied by deltaTime.
                // At 60 fps the scale offset therefore stays within about ±0.017.
                prizeSize = Mathf.Sin(timeProgress * Mathf.PI / 1) * Time.deltaTime * 1 ;
                prizeUI.transform.localScale = new Vector3(1 + prizeSize, 1 + prizeSize, 1 + prizeSize);
                timeProgress += Time.deltaTime;
            }
        }

        // Input is ignored until a token is paid. After RecievedDuck clears tokenPaid, the ended
        // flag still lets the restart check below run.
        if (!tokenPaid && !ended) { return; }
        
        if (Input.GetMouseButton(0) && !ended)
        {
            // Lowering works only while the length is strictly between 1 and 8.5 and nothing is
            // hooked. The starting length of 1.2 is inside that range, and growth halts once 8.5
            // is reached.
            if (rope.distance > 1 && rope.distance < 8.5 && !hooked)
            {
                IncreaseRopeLength(ropeSpeed * Time.deltaTime);
            }
        }

        if (Input.GetMouseButtonUp(0) && ended)
        {
            ResetScene();
        }

        if (hooked)
        {
            // Reeling stops at length 1 or less, and recievedDuck makes sure the reveal starts
            // only once.
            if (rope.distance <= 1)
            {
                if (!recievedDuck)
                {
                    recievedDuck = true;
                    RecievedDuck();
                }
            }
            else
            {
                // Reels in at twice the lowering speed.
                IncreaseRopeLength(-ropeSpeed * Time.deltaTime * 2);
            }
        }
    }
    /// <summary>
    /// Spawns one duck per timeBetweenDucks seconds until CaughtDuck clears ducksActive. The flag
    /// is checked only after each wait.
    /// </summary>
    IEnumerator SpawnDucks()
    {
        ducksActive = true;
        while (ducksActive)
        {
            GameObject duck = Instantiate(duckPrefab);
            duck.transform.position = duckSpawnPoint.position;
            yield return new WaitForSeconds(timeBetweenDucks);
        }
    }

    /// <summary>
    /// After 3.2 seconds, and again every 3.2 seconds, puts a random obstacle at each spawn point.
    /// Odd-indexed points negate its speed, so with four points, indices 1 and 3 move the opposite
    /// way.
    /// </summary>
    IEnumerator SpawnObstacles()
    {
        yield return new WaitForSeconds(3.2f);
        while (ducksActive)
        {
            for(int i = 0; i < obstacleSpawnPoints.Count; i++)
            {
                int choice = Random.Range(0, obstacles.Count);
                GameObject obstacle = Instantiate(obstacles[choice]);
                
                obstacle.transform.position = obstacleSpawnPoints[i].position;
                if(i % 2 == 1)
                {
                    obstacle.GetComponent<HookObstacle>().speed *= -1;
                }
            }
            yield return new WaitForSeconds(3.2f);
        }
    }

    /// <summary>
    /// The hook met an obstacle: a hooked duck is knocked off and lost.
    /// </summary>
    public void FailedToPickUp()
    {
        // Unhooked runs before Destroy so that the hooked flag is cleared and the hook's joint is
        // removed. With nothing hooked, the hit has no effect.
        if (hooked)
        {
            duckHooked.GetComponent<Duck>().Unhooked();
            Destroy(duckHooked);
            duckHooked = null;
        }
    }

    public void CaughtDuck(GameObject duck)
    {
        Debug.Log("TryingIT");
        // Only the first catch counts; further touches while a duck is hooked are ignored.
        if (hooked) { return; }

        // Each live obstacle listens for this event and pops. Clearing ducksActive ends both spawn
        // loops.
        DuckPickedUp.Invoke();
        ducksActive = false;
        duckHooked = duck;
        duck.GetComponent<Duck>().Hooked();
        // Parenting the duck to rodHook makes it follow the hook while the rope reels in.
        duck.transform.SetParent(rodHook);
        hooked = true;
    }

    public float CombinedRopeLength()
    {
        // Adds the five anchor y offsets, takes the absolute value and adds 0.2: five anchors at
        // 0.2 give 1.2.
        return Mathf.Abs(j1.connectedAnchor.y + j2.connectedAnchor.y + j3.connectedAnchor.y + j4.connectedAnchor.y + j5.connectedAnchor.y) + 0.2f;
    }

    public void IncreaseRopeLength(float distance)
    {
        // The change is split across the five joints: a distance of 0.5 adds 0.1 to each anchor,
        // and x is reset to 0.
        j1.connectedAnchor = new Vector2(0, j1.connectedAnchor.y + (distance/5));
        j2.connectedAnchor = new Vector2(0, j2.connectedAnchor.y + (distance/5));
        j3.connectedAnchor = new Vector2(0, j3.connectedAnchor.y + (distance/5));
        j4.connectedAnchor = new Vector2(0, j4.connectedAnchor.y + (distance/5));
        j5.connectedAnchor = new Vector2(0, j5.connectedAnchor.y + (distance/5));
    }

    public void SetRopeLength(float length)
    {
        // Setting every anchor to length/5 makes CombinedRopeLength return |length| + 0.2.
        j1.connectedAnchor = new Vector2(0, length/5);
        j2.connectedAnchor = new Vector2(0, length/5);
        j3.connectedAnchor = new Vector2(0, length/5);
        j4.connectedAnchor = new Vector2(0, length/5);
        j5.connectedAnchor = new Vector2(0, length/5);
    }

    /// <summary>
    /// The start button: a game costs one token; without one nothing starts.
    /// </summary>
    public void StartGame()
    {
        if (PlayerManager.Instance.Tokens <= 0)
        {
            return;
        }

        // The spent token is saved at once, before the menu closes.
        PlayerManager.Instance.Tokens--;
        PlayerManager.Instance.SavePlayerData();

        startMenu.SetActive(false);
        tokenAmount.text = PlayerManager.Instance.Tokens.ToString();
        tokenPaid = true;
    }

    public void RecievedDuck()
    {
        // Clearing tokenPaid stops rope input while the reveal plays.
        tokenPaid = false;
        StartCoroutine(RevealDuck());
    }

    IEnumerator RevealDuck()
    {
        // Unparented so it leaves the rod and is moved in world space.
        duckHooked.transform.SetParent(null);
        float seconds = 0;
        // Runs for at least 3 seconds and until the duck is exactly at the origin. MoveTowards
        // covers up to 3 units per second and lands exactly on its target.
        while (seconds < 3 || duckHooked.transform.position != Vector3.zero)
        {
            // Growth per step follows a quarter sine over 3 seconds, scaled by deltaTime.
            float scale = Mathf.Sin((seconds / 3)* (Mathf.PI / 2)) * Time.deltaTime;
            duckHooked.transform.position = Vector3.MoveTowards(duckHooked.transform.position, new Vector3(0, 0), Time.deltaTime*3);
            duckHooked.transform.localScale += new Vector3(scale, scale, scale);
            seconds += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        Duck duckScript = duckHooked.GetComponent<Duck>();
        duckScript.DuckSprite.SetActive(false);
        foreach(ParticleSystem part in duckScript.popParticles)
        {
            part.Play();
        }
        prizeUI.SetActive(true);
        StartCoroutine(PrizeIcon());
        
        
    }

    IEnumerator PrizeIcon()
    {
        float time = 0;
        // The panel starts at zero scale, and the prize is chosen and awarded before it grows.
        prizeUI.transform.localScale = Vector3.zero;

        MinigamePrizes.Instance.GetPrize();

        prizeName.text = MinigamePrizes.Instance.itemWon;
        prizeSprite.sprite = MinigamePrizes.Instance.itemWonSprite;

        while (prizeUI.transform.localScale.x < 1)
        {
            // sin(time * PI) first reaches 1 at 0.5 seconds.
            float size = Mathf.Sin((time) * Mathf.PI/1);
            prizeUI.transform.localScale = new Vector3(size, size, size);
            time += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Setting ended enables the pulse in Update and the release-to-restart check.
        ended = true;
       
    }

    public void BackToMenu()
    {
        // Restores standard downward gravity, because FixedUpdate has been changing the global
        // Physics2D setting.
        Physics2D.gravity = new Vector2(0, -9.8f);
        SceneManager.LoadScene("Bedroom", LoadSceneMode.Single);
    }

    public void ResetScene()
    {
        Debug.Log("Reset");
        SceneManager.LoadScene("HookADuck", LoadSceneMode.Single);
    }
}
