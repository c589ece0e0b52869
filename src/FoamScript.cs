/*
 * Moves a foam layer up from below the screen at a constant rate so it reaches the start point in
 * GameCompleteTime seconds. If it climbs past the lowest grid row, it ends the game as a loss
 * once. Freeze pauses its rise for a set time. When the game finishes it stops and eases to the
 * bottom of the view, and Continue resets it there at its original speed.
 */
using UnityEngine;

public class FoamScript : MonoBehaviour
{

    GeneralScript general;
    InGameGrid grid;
    GameplayManager gameManager;
    float perSec;
    bool frozen;
    float frozenFor;
    float timeFrozen;
    float persecOriginal;

    public static FoamScript Instance;
    bool active = true;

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
    }

    // Use this for initialization
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("Manager").GetComponent<GameplayManager>();
        grid = GameObject.FindGameObjectWithTag("GridSetup").GetComponent<InGameGrid>();
        general = GameObject.FindGameObjectWithTag("Manager").GetComponent<GeneralScript>();

        // Starts as far below the origin as the top edge is above it. With topRight.y 5,
        // startPoint.y 3 and 80 s, it starts at −5 and rises 8 units at 0.1 units per second.
        transform.position = new Vector3(0, -general.topRight.y, 0);
        perSec = general.startPoint.y - transform.position.y;
        perSec = perSec / general.GameCompleteTime;
        persecOriginal = perSec;

    }

    // Update is called once per frame
    void Update()
    {
        if (general.stillBuilding)
        {
            return;
        }

        // While frozen, the early return skips both the rise and the loss check.
        if (frozen)
        {
            timeFrozen += Time.deltaTime;
            if (timeFrozen < frozenFor)
            {
                return;
            }
            frozen = false;
            timeFrozen = 0f;
            frozenFor = 0f;
        }

        if (transform.position.y < general.startPoint.y)
        {
            transform.position += new Vector3(0, perSec, 0) * Time.deltaTime;
        }

        // With the lowest row index at 0 and phase not 8, the loss and finish checks are skipped.
        if (gameManager.phase != 8 && grid.lowestY == 0)
        {
            return;
        }

        // The active flag makes EndGame(false) fire only once until Continue re-arms it.
        if (transform.position.y > grid.gridList[grid.lowestY][0].location.y && active)
        {
            active = false;
            Debug.Log("Ded");
            perSec = 0;
            gameManager.EndGame(false);
        }

        if (gameManager.phase == 8 || gameManager.win || gameManager.bubblesRemaining == 0)
        {
            active = false;
            perSec = 0;

            // The move tween is issued again on every frame the finish condition holds.
            iTween.MoveTo(gameObject, Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0)), 2f);
        }

    }

    public void Freeze(float time)
    {
        // The elapsed counter is not reset here, so calling during a freeze replaces the duration
        // but counts from when the first freeze began.
        frozenFor = time;
        frozen = true;
    }

    public void Continue()
    {
        active = true;
        frozen = false;
        transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0));
        // Pushes the foam 10 units along Z from the viewport point, which ViewportToWorldPoint
        // places on the camera's own plane.
        transform.position += new Vector3(0, 0, 10);
        perSec = persecOriginal;
    }
}
