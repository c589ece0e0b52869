/*
 * Runs the turn cycle of a bubble-shooting level as a chain of phases stored in GamePhase. A
 * normal shot records its landing cell and asks the grid for chains. SetChains then starts
 * TriggerSurroundingSpecial, and GamePhaseNext steps through normal pops, neighbour reactions,
 * chained specials, relocation drops, a queue check, a win/lose check and a boss turn before
 * GamePhaseReset returns the gun to idle. Per-item phases run in coroutines that walk a cell list
 * by bubbleIndex and call GamePhaseComplete when done. Outside code re-enters through SetChains,
 * SetDropped and the boss callbacks, so the phase lists, bubbleIndex and bubbleTimer are shared
 * across these entry points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameplayManager : MonoBehaviour
{
    // class script: general aspects relating to gameplay, such as surroundings, chains, win/lose state

    public bool hasContinued, _hasBoss;

    /// <summary>
    /// Current phase. It starts at ScenePrep, the enum's zero value, and GamePhaseController's
    /// guards read it to reject out-of-order transitions.
    /// </summary>
    public GameplayManager._GamePhases GamePhase;
    /// <summary>
    /// Found by tag in Awake; every chain, staying and colour calculation in this class goes
    /// through it.
    /// </summary>
    InGameGrid grid;
    GeneralScript general;
    SpawnScript gun;
    /// <summary>
    /// endTurn and resetDropBubble fire from GamePhaseReset. resetDropBubble also fires at each
    /// start of phase TriggerSurroundingSpecial, and checkDrops fires from SetDropped.
    /// </summary>
    public UnityEvent endTurn, checkDrops, resetDropBubble;
    /// <summary>
    /// Shots left, set in Initiate and ContinueGame. At zero or below, the relocation and queue
    /// phases are skipped, and CheckStatus ends the level as lost unless a win is found first.
    /// </summary>
    public int bubblesRemaining;
    public bool win;
    public GameObject SelnorioInGame;
    public GameObject SelnorioCelebrate;
    public GameObject SelnorioSad;
    /// <summary>
    /// Set to 1 when firing, 2 in SetChains, 7 in SetDropped and 0 in GamePhaseReset; this class
    /// only writes it.
    /// </summary>
    public int phase = 1;
    /// <summary>
    /// (-1,-1) means no stuck bubble; with a y of -1, CheckPoof returns at once.
    /// </summary>
    public Vector2 bubbleStuckPos = new Vector2(-1, -1);
    /// <summary>
    /// Cells of the current chain, popped in order in phase TriggerSurroundingNormal; SetChains
    /// replaces it with the list it receives.
    /// </summary>
    public List<Vector2> chainList = new List<Vector2>();
    /// <summary>
    /// Special, anchored and padlocked cells touching the chain, gathered by SetSurroundingLocs and
    /// handled in phase TriggerSurroundingSpecial.
    /// </summary>
    public List<Vector2> surroundList = new List<Vector2>();
    /// <summary>
    /// Cells whose specials fire in phase TriggerChainSpecial; this class only reads and clears it.
    /// </summary>
    public List<Vector2> specialsList = new List<Vector2>();
    /// <summary>
    /// Cells queued by AddToRelocate; phase TriggerSpecialDrop picks a target for each and then
    /// clears the list.
    /// </summary>
    public List<Vector2> RelocatingBubbles = new List<Vector2>();
    /// <summary>
    /// Special or anchored neighbours of chain cells, filled by PoppedNextTo and walked in phase
    /// TriggerExternalSpecial.
    /// </summary>
    List<Vector2> poppedNextTo = new List<Vector2>();
    public List<Vector2> dropped = new List<Vector2>();
    /// <summary>
    /// bubbleTimer is the base delay between items of a phase and bubbleCurve the factor it shrinks
    /// by. GamePhaseNext sets bubbleTimer to 0.1 and GamePhaseReset sets it to 0.08.
    /// </summary>
    float bubbleTimer = 0.05f, bubbleCurve = 0.8f;
    /// <summary>
    /// consecutivePops grows on each turn whose chain is fully popped and drops to 0 on a turn with
    /// no chain; scoreIncrements counts chain-length steps for AddScore.
    /// </summary>
    public int consecutivePops, scoreIncrements, consecutiveBounce;
    public bool bounced;
    /// <summary>
    /// Counts bubbles thrown by the victory effect and is handed to each one as its thrown value.
    /// </summary>
    public int remainingShot;
    public GeneralScript.Groups colourStuck;
    GameObject dropBubble;

    #region VARIABLES
    /// <summary>
    /// Set by the first instance to wake; later instances keep running but do not replace it.
    /// </summary>
    public static GameplayManager Instance;
    /// <summary>
    /// Position inside the list the running phase walks. GamePhaseComplete compares it with that
    /// list's count to decide whether the phase is finished.
    /// </summary>
    int bubbleIndex;
    /// <summary>
    /// Set whenever GamePhaseController accepts a phase, and cleared on Finish and Reset.
    /// </summary>
    public bool _isPhasing;

    /// <summary>
    /// One handle per per-item phase, so a rerun of that phase stops the previous coroutine before
    /// starting a new one.
    /// </summary>
    Coroutine co_sequence_special, co_sequence_normal, co_sequence_external, co_sequence_chain,
                co_sequence_specialdrop;
    /// <summary>
    /// Latched by Update while any special is waiting, and cleared only by
    /// Phase_CheckSpecialTriggers, so it remembers a queue that emptied before the check ran.
    /// </summary>
    public bool _queueTriggered;
    /// <summary>
    /// Specials whose effect is still playing; while it holds entries, IsQueueComplete holds the
    /// cycle back.
    /// </summary>
    public List<BubbleBaseScript> _waitingBubblesQueue = new List<BubbleBaseScript>();
    /// <summary>
    /// Non-null while the queue wait runs; phases TriggerChainSpecial and CheckSpecialCycle start a
    /// new wait only when it is null.
    /// </summary>
    Coroutine co_check_special;
    /// <summary>
    /// Incremented once per boss turn in Phase_WaitForBoss.
    /// </summary>
    public int bossTurnCount;

    Coroutine co_wait_boss;

    Coroutine co_victoryEffect;
    #endregion


    /// <summary>
    /// Needs objects tagged GridSetup and Gun, a GeneralScript on this object and the Selnorio
    /// objects assigned; otherwise the lookups and SetActive calls here throw.
    /// </summary>
    void Awake()
    {
        // set up singleton
        // set up gameplay / references

        if (Instance == null)
        {
            Instance = this;
        }

        SelnorioCelebrate.SetActive(false);
        SelnorioSad.SetActive(false);
        // Prefab cloned by Phase_VictoryEffect for each leftover shot.
        dropBubble = Resources.Load("Prefabs/DroppingBubble") as GameObject;
        grid = GameObject.FindGameObjectWithTag("GridSetup").GetComponent<InGameGrid>();
        general = GetComponent<GeneralScript>();
        gun = GameObject.FindGameObjectWithTag("Gun").GetComponent<SpawnScript>();
    }

    /// <summary>
    /// Prepares the shot count, the played-before flag and the tally, then shows the tutorial;
    /// GamePhase stays ScenePrep until InitateGame runs.
    /// </summary>
    public void Initiate()
    {
        // called from Chapter Manager at scene loading

        bubblesRemaining = GeneralScript.Instance.NumberBubblesAllowed;

        // A stored score of zero for the current chapter level is read as the level never having
        // been played.
        if (PlayerManager.Instance.GetChapterLevelData(LevelManager.Instance.GetCurrentChapterLevel()).points == 0)
        {
            GlobalController.hasPlayedBefore = false;
        }

        else
        {
            GlobalController.hasPlayedBefore = true;
        }

        Debug.Log("[Gameplay Manager] Game ready! - showing tutorial");
        PlayerManager.Instance.SetTally(LevelManager.Instance.GetCurrentChapterLevel());

        TutorialManager.Instance.ShowGameType();
    }

    /// <summary>
    /// With a boss, the phase is left at ScenePrep; Callback_BossFinished later sees ScenePrep and
    /// moves to GunIdle instead of advancing the turn cycle.
    /// </summary>
    public void InitateGame()
    {
        // called from 'misc' script at chapter start
        // called from tutoriaManager at chapter start if disabled

        if (LevelManager.Instance.BossType != BossController.BossType.None)
        {
            // game has boss - do that first
            BossController.Instance.InitiateBossPhase();
        }
        else
        {
            // Without a boss, the gun goes idle straight away.
            GamePhase = GameplayManager._GamePhases.GunIdle;
        }
    }

    /// <summary>
    /// Central state switch. Each phase either finishes at once and calls GamePhaseNext, starts a
    /// coroutine that later calls GamePhaseComplete, or hands control to the grid, the queue wait
    /// or the boss. Because GamePhaseNext calls back in here, empty phases chain within a single
    /// call: a turn with no surrounding specials, no chain and no external neighbours runs phases
    /// 0, 1 and 2 and reaches phase 3 in one stack.
    /// </summary>
    void GamePhaseController(GameplayManager._GamePhases _phase)
    {
        // called from 'set grid location' function in gun spawner
        // change phases via set

        // guards
        if (_phase == _GamePhases.TriggerSurroundingNormal && GamePhase != _GamePhases.TriggerSurroundingSpecial)
        {
            // These three transitions are valid only from the phase before them. For example,
            // asking for TriggerExternalSpecial while still in TriggerSurroundingSpecial logs and
            // returns without touching GamePhase.
            Debug.LogError("OUT OF SYNC [0]");
            return;
        }

        else if (_phase == _GamePhases.TriggerExternalSpecial && GamePhase != _GamePhases.TriggerSurroundingNormal)
        {
            Debug.LogError("OUT OF SYNC [1]");
            return;
        }

        else if (_phase == _GamePhases.TriggerChainSpecial && GamePhase != _GamePhases.TriggerExternalSpecial)
        {
            Debug.LogError("OUT OF SYNC [2]");
            return;
        }

        Debug.Log("[Gameplay Manager] ** Phase; " + _phase + " ** (" + Time.time + ")");
        // Recorded before branching, so GamePhaseNext sees the new phase even when its branch
        // finishes immediately.
        GamePhase = _phase;
        _isPhasing = true;

        // Finish stops here with nothing further scheduled; only a new call such as ContinueGame
        // restarts the cycle.
        if (_phase == GameplayManager._GamePhases.Finish)
        {
            _isPhasing = false;
            return;
        }


        else if (_phase == GameplayManager._GamePhases.Reset)
        {
            Debug.LogWarning("[...GamePhase Resetting...] (" + Time.time + ")");

            // reset everything up.
            bounced = false;
            // Clears the turn's lists again after GamePhaseReset, and forgets the stuck cell so
            // CheckPoof does nothing until the next normal shot sets it.
            surroundList.Clear();
            specialsList.Clear();
            chainList.Clear();
            poppedNextTo.Clear();
            dropped.Clear();
            bubbleStuckPos = new Vector2(-1, -1);

            // reset guns powerup to null
            SpawnScript.Instance.SetPowerup(0);


            GamePhase = _GamePhases.GunIdle;
            _isPhasing = false;
            return;
        }


        // Phase 0; trigger any specials around chains
        if (_phase == _GamePhases.TriggerSurroundingSpecial)
        {
            resetDropBubble.Invoke(); // reset any drops
            if (surroundList.Count == 0) // if nothing, go to next phase
            {
                Debug.Log("[Phase 0] TriggerSurroundingSpecial done [0] (" + Time.time + ")");
                GamePhaseNext();
                return;
            }

            else if (bubbleIndex > surroundList.Count - 1) // if last, move onto next phase
            {
                // Reached when this phase is re-entered with bubbleIndex already past the end of
                // surroundList; the list is cleared so the next turn starts empty.
                surroundList.Clear();
                Debug.Log("[Phase 0] TriggerSurroundingSpecial done [1] (" + Time.time + ")");
                GamePhaseNext();
                return;
            }

            else // run sequence (until it can get passed the condition above ^ )
            {
                // A new run replaces any unfinished one; the sequence resets bubbleIndex to 0 when
                // it starts.
                if (co_sequence_special != null)
                {
                    StopCoroutine(co_sequence_special);
                    co_sequence_special = null;
                }
                co_sequence_special = StartCoroutine(Phase_Sequence(_GamePhases.TriggerSurroundingSpecial));
            }
        }


        // Phase 1; any normal bubbles surrounding the chains
        if (_phase == _GamePhases.TriggerSurroundingNormal)
        {
            // No chain ends the streak bonus, so consecutivePops goes back to 0.
            if (chainList.Count == 0)
            {
                consecutivePops = 0;
                Debug.Log("[Phase 1] TriggerSurroundingNormal done [0] (" + Time.time + ")");
                GamePhaseNext();
                return;
            }

            else
            {
                if (co_sequence_normal != null)
                {
                    StopCoroutine(co_sequence_normal);
                    co_sequence_normal = null;
                }
                co_sequence_normal = StartCoroutine(Phase_Sequence(_GamePhases.TriggerSurroundingNormal));
                return;
            }
        }


        // Phase 2;
        if (_phase == _GamePhases.TriggerExternalSpecial)
        {
            if (poppedNextTo.Count == 0)
            {
                poppedNextTo.Clear();
                Debug.Log("[Phase 2] TriggerExternalSpecial done [0] (" + Time.time + ")");
                GamePhaseNext();
                return;
            }

            else
            {
                if (co_sequence_external != null)
                {
                    StopCoroutine(co_sequence_external);
                    co_sequence_external = null;
                }
                co_sequence_external = StartCoroutine(Phase_Sequence(_GamePhases.TriggerExternalSpecial));
                return;
            }
        }


        // Phase 3; 
        if (_phase == _GamePhases.TriggerChainSpecial)
        {
            // With no specials and nothing queued, this phase does not advance itself. It asks the
            // grid which cells stay, and the turn carries on when SetDropped starts
            // TriggerSpecialDrop.
            if (specialsList.Count == 0 && IsQueueComplete())
            {
                grid.CheckForStayingPrecalculated();
                Debug.Log("[Phase 3] TriggerChainSpecial done [0] (" + Time.time + ")");
                return;
            }


            else if (!IsQueueComplete())
            {
                // queue not completed
                if (co_check_special == null)
                {
                    // Specials are still playing, so the queue wait runs. Once the queue drains,
                    // it restarts the cycle at TriggerSurroundingSpecial instead of moving on to
                    // TriggerSpecialDrop.
                    co_check_special = StartCoroutine(Phase_CheckSpecialTriggers());
                }

                else
                {
                    Debug.LogError("Phase 'TriggerChainSpecial', coroutine already exists... something went wrong");
                }
                return;
            }

            else
            {
                if (co_sequence_chain != null)
                {
                    StopCoroutine(co_sequence_chain);
                    co_sequence_chain = null;
                }
                // Only reached with the queue empty and specialsList holding entries.
                co_sequence_chain = StartCoroutine(Phase_Sequence(_GamePhases.TriggerChainSpecial));
            }
        }

        // Phase 4;
        if (_phase == _GamePhases.TriggerSpecialDrop)
        {
            // With no shots left, relocation is skipped and the queued relocations are discarded.
            if (bubblesRemaining <= 0)
            {
                Debug.Log("[Phase 4] TriggerSpecialDrop done [5] no bubbles (" + Time.time + ")");
                RelocatingBubbles.Clear();
                GamePhaseNext();
                return;
            }

            else if (RelocatingBubbles.Count == 0)
            {
                Debug.Log("[Phase 4] TriggerSpecialDrop done [0] (" + Time.time + ")");
                GamePhaseNext();
                return;
            }

            else
            {
                if (co_sequence_specialdrop != null)
                {
                    Debug.LogError("[Phase 4] TriggerSpecialDrop, coroutine already exists... something went wrong");
                    StopCoroutine(co_sequence_specialdrop);
                    co_sequence_specialdrop = null;
                }
                co_sequence_specialdrop = StartCoroutine(Phase_Sequence(_GamePhases.TriggerSpecialDrop));
            }
        }


        // Phase 5;
        if (_phase == _GamePhases.CheckSpecialCycle)
        {
            // Out of shots: the queue check is skipped so CheckStatus can end the level.
            if (bubblesRemaining <= 0)
            {
                Debug.Log("[Phase 5] CheckSpecialCycle done [0] no bubbles **");
                GamePhaseNext();
                return;
            }

            else if (!IsQueueComplete() || _waitingBubblesQueue.Count > 0 || _queueTriggered)
            {
                Debug.Log("[Phase 5] CheckSpecialCycle done [1] has QUEUE ** ");

                // The latched _queueTriggered flag also sends the turn back through the trigger
                // phases when the queue is already empty, so any turn in which a special was
                // queued runs them again from TriggerSurroundingSpecial.
                if (co_check_special == null)
                {
                    co_check_special = StartCoroutine(Phase_CheckSpecialTriggers());
                }

                else
                {
                    Debug.LogError("Phase 'CheckSpecialCycle', coroutine already exists... something went wrong");
                }
            }

            else
            {
                Debug.Log("[Phase 5] CheckSpecialCycle there is no queue ... continuing **");
                GamePhaseNext();
            }
        }


        // Phase 6; spare turn, check if any left popped, if not, run victory (reset to game off and display summary from Victory Script)
        if (_phase == _GamePhases.CheckStatus)
        {
            // Wins are tested before the out-of-shots loss, so a last shot that clears the board
            // or kills the boss still wins. The order is boss dead, board empty, all trapped
            // released, then loss.
            if (BossController.Instance.IsAllowed() && BossController.Instance.IsDead())
            {
                // boss defeted...
                gun.canShoot = false;
                if (co_victoryEffect != null)
                {
                    StopCoroutine(co_victoryEffect);
                    co_victoryEffect = null;
                }
                co_victoryEffect = StartCoroutine(Phase_VictoryEffect());
                SelnorioCelebrate.SetActive(true);
                SelnorioInGame.SetActive(false);
            }

            else if (AllPopped())
            {
                gun.canShoot = false;
                if (co_victoryEffect != null)
                {
                    StopCoroutine(co_victoryEffect);
                    co_victoryEffect = null;
                }
                co_victoryEffect = StartCoroutine(Phase_VictoryEffect());
                SelnorioCelebrate.SetActive(true);
                SelnorioInGame.SetActive(false);

            }

            else if (GeneralScript.Instance.GameModeType == GeneralScript.GameMode.ReleaseAllTrapped && general.TrappedBubbles.Count == 0)
            {
                // In ReleaseAllTrapped mode, every remaining tagged bubble is dropped before the
                // victory effect starts.
                GameObject[] bubbles = GameObject.FindGameObjectsWithTag("Bubble");
                foreach (GameObject bub in bubbles)
                {
                    bub.GetComponent<BubbleBaseScript>().Drop(true);
                }

                Debug.Log("We won");
                gun.canShoot = false;
                if (co_victoryEffect != null)
                {
                    StopCoroutine(co_victoryEffect);
                    co_victoryEffect = null;
                }
                co_victoryEffect = StartCoroutine(Phase_VictoryEffect());
                SelnorioCelebrate.SetActive(true);
                SelnorioInGame.SetActive(false);
            }

            else if (bubblesRemaining <= 0)
            {
                // A loss shows the sad character and ends straight away; ContinueGame can later
                // reopen CheckStatus with fresh shots.
                gun.canShoot = false;
                SelnorioInGame.SetActive(false);
                SelnorioSad.SetActive(true);
                EndGame(false);
            }

            else
            {
                // Nothing was decided, so the turn moves on to the boss turn.
                GamePhaseNext();
            }
        }


        // Phase 7; if the game has a boss, do its turn now.
        if (_phase == _GamePhases.WaitForBoss)
        {
            // Without a boss, GamePhaseNext ends the turn through GamePhaseReset; with one, the
            // turn waits for a boss callback.
            if (LevelManager.Instance.BossType == BossController.BossType.None)
            {
                Debug.Log("Phase 'WaitForBoss' done [0] - no boss");
                GamePhaseNext();
            }
            else
            {
                if (co_wait_boss != null) { Debug.LogError("Phase 'WaitForBoss', coroutine already exists... something went wrong"); }
                co_wait_boss = StartCoroutine(Phase_WaitForBoss());
            }
            return;
        }

    }

    /// <summary>
    /// Completion handler called at the end of each Phase_Sequence branch. Phase 0 always advances.
    /// Phases 1, 2 and 4 advance only when bubbleIndex has passed the end of the list they check.
    /// Phase 3 hands over to the grid instead of advancing.
    /// </summary>
    void GamePhaseComplete(GameplayManager._GamePhases _phase)
    {
        // called from 'condition end' when sequence stops (set earlier up phase)
        // used to end early and skip to the end phase

        // Phase 0;
        if (_phase == _GamePhases.TriggerSurroundingSpecial)
        {
            Debug.Log("[Phase 0] TriggerSurroundingSpecial done [2] (" + Time.time + ")");
            GamePhaseNext();
            return;
        }


        // Phase 1;
        if (_phase == _GamePhases.TriggerSurroundingNormal)
        {
            if (bubbleIndex > chainList.Count - 1)
            {
                // A fully popped chain extends the streak, and the chain-length increments restart
                // at 0 for the next chain.
                consecutivePops++;
                scoreIncrements = 0;
                Debug.Log("Phase TriggerSurroundingNormal done [1] (" + Time.time + ")");
                GamePhaseNext();
                return;
            }
        }


        // Phase 2;
        if (_phase == _GamePhases.TriggerExternalSpecial)
        {
            if (bubbleIndex > poppedNextTo.Count - 1)
            {
                poppedNextTo.Clear();
                Debug.Log("Phase TriggerExternalSpecial done [1] (" + Time.time + ")");
                GamePhaseNext();
                return;
            }
        }


        // Phase 3;
        if (_phase == _GamePhases.TriggerChainSpecial)
        {
            if (bubbleIndex > specialsList.Count - 1)
            {
                specialsList.Clear();
                Debug.Log("Phase TriggerChainSpecial done [1] (" + Time.time + ")");
                // As in GamePhaseController, phase 3 ends by asking the grid which cells stay
                // rather than by calling GamePhaseNext.
                grid.CheckForStayingPrecalculated();
                return;
            }
        }


        // Phase 4;
        if (_phase == _GamePhases.TriggerSpecialDrop)
        {
            if (bubbleIndex > specialsList.Count - 1)
            {
                specialsList.Clear();
                Debug.Log("Phase TriggerSpecialDrop done [1] (" + Time.time + ")");
                GamePhaseNext();
                return;
            }
        }
    }

    /// <summary>
    /// Maps each phase to its successor, from TriggerSurroundingSpecial through WaitForBoss, which
    /// leads to GamePhaseReset. Phases such as GunIdle have no successor, so the call only resets
    /// the index and the delay.
    /// </summary>
    void GamePhaseNext()
    {
        // moves on to the next phase in the sequence

        if (GamePhase == _GamePhases.TriggerSurroundingSpecial)
        {
            GamePhaseController(_GamePhases.TriggerSurroundingNormal);
        }

        else if (GamePhase == _GamePhases.TriggerSurroundingNormal)
        {
            GamePhaseController(_GamePhases.TriggerExternalSpecial);
        }

        else if (GamePhase == _GamePhases.TriggerExternalSpecial)
        {
            GamePhaseController(_GamePhases.TriggerChainSpecial);
        }

        else if (GamePhase == _GamePhases.TriggerChainSpecial)
        {
            GamePhaseController(_GamePhases.TriggerSpecialDrop);
        }

        else if (GamePhase == _GamePhases.TriggerSpecialDrop)
        {
            GamePhaseController(_GamePhases.CheckSpecialCycle);
        }

        else if (GamePhase == _GamePhases.CheckSpecialCycle)
        {
            GamePhaseController(_GamePhases.CheckStatus);
        }

        else if (GamePhase == _GamePhases.CheckStatus)
        {
            GamePhaseController(_GamePhases.WaitForBoss);
        }

        else if (GamePhase == _GamePhases.WaitForBoss)
        {
            GamePhaseReset();
        }

        // These resets run after the chained GamePhaseController call has returned.
        bubbleIndex = 0;
        bubbleTimer = 0.1f;
    }

    /// <summary>
    /// Returns true for an empty grid, or for one where every cell's colour is None.
    /// </summary>
    bool AllPopped()
    {
        // check all grid items (within range) that still have an obj, else return full grid as popped
        foreach (List<GridItem> list in grid.gridList)
        {
            foreach (GridItem item in list)
            {
                // Any cell whose colour is not None counts as a live bubble, whether or not it
                // holds an object.
                if (item.colour != GeneralScript.Groups.None)
                {
                    return false;
                }
            }
        }


        return true;
    }

    /// <summary>
    /// Ends a turn. CheckPoof runs first because it needs bubbleStuckPos, which the Reset phase
    /// then clears. The gun may shoot again only when it holds no powerup, and the next bubble is
    /// defined only after the reset, once the remaining colours are recounted.
    /// </summary>
    void GamePhaseReset()
    {
        // called when at end of sequences to reset them for next time
        // sorted out here

        CheckPoof();
        chainList.Clear();
        surroundList.Clear();
        specialsList.Clear();
        poppedNextTo.Clear();
        dropped.Clear();
        grid.CheckLowestPosition();
        endTurn.Invoke();
        resetDropBubble.Invoke();

        _hit_special = false;
        bubbleIndex = 0;
        bubbleTimer = 0.08f;
        phase = 0;

        if (gun.powerUp == GeneralScript.Powerups.None)
        {
            gun.canShoot = true;
        }

        GamePhaseController(_GamePhases.Reset);

        grid.GetRemainingColours();
        gun.DefineNextBubble();
    }

    /// <summary>
    /// Pops the bubble of the last normal shot if it stuck in row 0 and no surrounding cell has a
    /// colour. For example, bubbleStuckPos (3,0) with every surrounding cell coloured None pops the
    /// bubble at column 3, while the default (-1,-1) fails the row test and returns.
    /// </summary>
    void CheckPoof()
    {
        if (bubbleStuckPos.y != 0)
        {
            // not first row
            return;
        }

        if (!InGameGrid.Instance.gridList[0][(int)bubbleStuckPos.x].obj)
        {
            return; // in error cases
        }

        foreach (Vector2 pos in InGameGrid.Instance.gridList[0][(int)bubbleStuckPos.x].script.surroundingBubbles)
        {
            if (InGameGrid.Instance.gridList[(int)pos.y][(int)pos.x].colour != GeneralScript.Groups.None)
            {
                return;
            }
        }

        // all surrounding bubbles popped or don't exist - pop
        InGameGrid.Instance.gridList[(int)bubbleStuckPos.y][(int)bubbleStuckPos.x].script.PopBubble(GeneralScript.Specials.None, true, 1.0f);

    }

    /// <summary>
    /// Walks one phase's list by bubbleIndex and waits only after items whose cell still has an
    /// object, so empty cells cost no time. The delay starts at bubbleTimer times bubbleCurve. Each
    /// branch ends by calling GamePhaseComplete; the relocation branch never yields, so it
    /// completes inside the StartCoroutine call.
    /// </summary>
    IEnumerator Phase_Sequence(GameplayManager._GamePhases _phaseType)
    {
        // Sequence Runner
        // iterates over list in order, triggers action per item

        float _timer = bubbleTimer * bubbleCurve;
        bubbleIndex = 0;


        // Phase 'TriggerSurroundingSpecial'
        if (_phaseType == _GamePhases.TriggerSurroundingSpecial)
        {
            while (bubbleIndex <= surroundList.Count - 1)
            {
                // Padlocked cells are broken instead of notified; other cells are notified only if
                // they were not already chained this round.
                if (grid.gridList[(int)surroundList[bubbleIndex].y][(int)surroundList[bubbleIndex].x].obj != null)
                {
                    if (grid.gridList[(int)surroundList[bubbleIndex].y][(int)surroundList[bubbleIndex].x].positional != GeneralScript.Positional.padLock)
                    {
                        if (!grid.gridList[(int)surroundList[bubbleIndex].y][(int)surroundList[bubbleIndex].x].script.chainedThisRound)
                        {
                            grid.gridList[(int)surroundList[bubbleIndex].y][(int)surroundList[bubbleIndex].x].obj.GetComponent<BubbleBaseScript>().StuckNextTo.Invoke();
                        }
                    }
                    else
                    {
                        grid.gridList[(int)surroundList[bubbleIndex].y][(int)surroundList[bubbleIndex].x].obj.GetComponent<Padlock>().PadlockBroken();
                    }

                    yield return new WaitForSeconds(_timer);
                }
                bubbleIndex++;
            }
            GamePhaseComplete(_phaseType);
        }

        // Phase 'TriggerSurroundingNormal'
        if (_phaseType == _GamePhases.TriggerSurroundingNormal)
        {
            while (bubbleIndex < chainList.Count)
            {
                Vector2 _pos = new Vector2((int)chainList[bubbleIndex].x, (int)chainList[bubbleIndex].y);
                if (grid.gridList[(int)chainList[bubbleIndex].y][(int)chainList[bubbleIndex].x].obj != null)
                {
                    // Clown and ReleaseTrapped specials are popped with the second argument false,
                    // and every other chain bubble with true.
                    if (GridHelpers.GetBubbleScript(_pos).Special == GeneralScript.Specials.Clown || GridHelpers.GetBubbleScript(_pos).Special == GeneralScript.Specials.ReleaseTrapped)
                    {
                        grid.gridList[(int)chainList[bubbleIndex].y][(int)chainList[bubbleIndex].x].script.PopBubble(GeneralScript.Specials.None, false, 1.0f);
                    }
                    else
                    {
                        grid.gridList[(int)chainList[bubbleIndex].y][(int)chainList[bubbleIndex].x].script.PopBubble(GeneralScript.Specials.None, true, 1.0f);
                    }

                    // Adds one increment per block of IncrementThreshold items; with a threshold
                    // of 3, it would land at indices 1, 4 and 7.
                    if (bubbleIndex % GlobalController.IncrementThreshold == 1) { scoreIncrements++; }
                    yield return new WaitForSeconds(_timer);
                }

                // The base delay shrinks by bubbleCurve on every item, so pops speed up. Starting
                // from 0.1, the waits run 0.08, 0.08, 0.064 and 0.0512 seconds. The field keeps
                // the shrunken value after the phase.
                bubbleTimer = bubbleTimer * bubbleCurve;
                _timer = bubbleTimer;
                bubbleIndex++;
            }
            GamePhaseComplete(_phaseType);
        }


        // TriggerExternalSpecial
        else if (_phaseType == _GamePhases.TriggerExternalSpecial)
        {
            Debug.Log("Triggering External");
            bubbleIndex = 0;

            while (bubbleIndex <= poppedNextTo.Count - 1)
            {
                if (grid.gridList[(int)poppedNextTo[bubbleIndex].y][(int)poppedNextTo[bubbleIndex].x].obj != null)
                {
                    // trigger its 'popped next to' action
                    grid.gridList[(int)poppedNextTo[bubbleIndex].y][(int)poppedNextTo[bubbleIndex].x].obj.GetComponent<BubbleBaseScript>().PoppedNextTo.Invoke();
                    yield return new WaitForSeconds(_timer);
                }
                bubbleIndex++;
            }
            GamePhaseComplete(_phaseType);
        }


        // TriggerChainSpecial
        else if (_phaseType == _GamePhases.TriggerChainSpecial)
        {
            while (bubbleIndex <= specialsList.Count - 1)
            {
                if (grid.gridList[(int)specialsList[bubbleIndex].y][(int)specialsList[bubbleIndex].x].obj)
                {
                    // Bubbles already popping are skipped and cost no delay.
                    if (!grid.gridList[(int)specialsList[bubbleIndex].y][(int)specialsList[bubbleIndex].x].script.popping)
                    {
                        grid.gridList[(int)specialsList[bubbleIndex].y][(int)specialsList[bubbleIndex].x].obj.GetComponent<BubbleBaseScript>().TriggerSpecial();
                        yield return new WaitForSeconds(_timer);
                    }
                }
                bubbleIndex++;
            }
            GamePhaseComplete(_phaseType);
        }

        // TriggerSpecialDrop
        else if (_phaseType == _GamePhases.TriggerSpecialDrop)
        {
            // bubbles need to be aware where others are going to land, if so, their possible options too.
            List<Vector2> _positions = new List<Vector2>();
            // The first pass only chooses targets. Each bubble's options are computed with the
            // targets chosen so far for the bubbles before it, and a bubble with no option gets
            // (-1,-1).
            foreach (Vector2 pos in RelocatingBubbles)
            {
                BubbleBaseScript _script = GridHelpers.GetBubbleScript(pos);
                List<Vector2> _possiblePositions = GridHelpers.ReturnPossibleRelocatePoints(_script, _positions);
                if (_possiblePositions.Count == 0) { _positions.Add(new Vector2(-1, -1)); /* drop into nothingness */}
                else { _positions.Add(_possiblePositions[UnityEngine.Random.Range(0, _possiblePositions.Count)]); }
            }

            int _i = 0;
            // The second pass applies the targets in the same order, so _positions and
            // RelocatingBubbles must not change between the passes.
            foreach (Vector2 pos in RelocatingBubbles)
            {
                // _i moves on for every position, so each bubble takes the target picked for it.
                if (GridHelpers.GetBubbleObj(pos))
                {
                    GridHelpers.GetBubbleObj(pos).GetComponent<RelocateBubble>().DefineNewLocation(_positions[_i]);
                    GridHelpers.GetBubbleScript(pos).Drop();
                }
                _i++;
            }

            _positions.Clear();
            RelocatingBubbles.Clear();

            GamePhaseComplete(_phaseType);
        }

        yield break;
    }

    /// <summary>
    /// Polls the queue every 0.1 seconds plus a physics step, waits to the end of the frame, then
    /// polls again so specials queued during that frame are caught. If any special was queued
    /// during the cycle, it waits a further 0.2 seconds and clears the latch. It then restarts the
    /// cycle at TriggerSurroundingSpecial with a fresh index and delay.
    /// </summary>
    IEnumerator Phase_CheckSpecialTriggers()
    {
        // phase 'CheckSpecialTriggers'
        // called from phase Unit 'TriggerChainSpecial'
        // holds game progression while waiting for a queued bubble to pop

        // specialbubbles popping one after the other
        // needs to queue and wait for them all to pop before processing next action.
        // asynchronous

        Debug.Log("[Gameplay Manager] ... Waiting for Queue");
        yield return new WaitForSeconds(0.1f);

        while (!IsQueueComplete())
        {
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForEndOfFrame();

        while (!IsQueueComplete())
        {
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForFixedUpdate();
        }

        if (_queueTriggered && IsQueueComplete())
        {
            yield return new WaitForSeconds(0.2f);
            _queueTriggered = false;
        }

        // go onto next round
        Debug.Log("[Gameplay Manager] ... Queue complete, restart Phase at 'TriggerSurroundingSpecial' ");
        GamePhaseController(GameplayManager._GamePhases.TriggerSurroundingSpecial);
        bubbleIndex = 0;
        bubbleTimer = 0.1f;
        co_check_special = null;
    }

    /// <summary>
    /// Latches _queueTriggered on each frame the queue has entries; it never clears it.
    /// </summary>
    private void Update()
    {
        if (_waitingBubblesQueue.Count > 0) { _queueTriggered = true; }
    }

    /// <summary>
    /// Does not advance the phase; the turn moves on only when Callback_BossFinished or
    /// Callback_BossNotRequired is called.
    /// </summary>
    IEnumerator Phase_WaitForBoss()
    {
        // if boss, coroutine to wait
        // no boss, cancel

        yield return new WaitForSeconds(0.5f);
        bossTurnCount++;
        BossController.Instance.PlayBossPhase();
        print("waiting for boss");

        yield return new WaitForSeconds(0.1f);
        co_wait_boss = null;
    }

    /// <summary>
    /// During ScenePrep, this ends the opening boss phase started by InitateGame. Otherwise
    /// GamePhaseNext moves on from the current phase, which after Phase_WaitForBoss means
    /// GamePhaseReset.
    /// </summary>
    public void Callback_BossFinished()
    {
        // called from Boss Script
        if (GamePhase == _GamePhases.ScenePrep)
        {
            GamePhase = _GamePhases.GunIdle;
            return;
        }
        else
        {
            GamePhaseNext();
        }
    }

    public void Callback_BossNotRequired()
    {
        GamePhaseNext();
    }

    /// <summary>
    /// Hides the grid and sets a fixed shot count before ending, so the win goes straight through
    /// EndGame without the victory effect.
    /// </summary>
    public void EndGameVictoryOverride()
    {
        // used in specific cases like level 1

        Debug.LogWarning("[GameplayManager] Override game win.");
        InGameGrid.Instance.HideAndKillGrid();
        bubblesRemaining = 10;
        gun.EndGame();
        EndGame(true);
    }

    /// <summary>
    /// Turns each leftover shot into a thrown bubble and awards score, then ends the level as won.
    /// Zero shots ends at once, which also keeps the interval division away from zero. The interval
    /// spreads throws over about 1.5 seconds below 10 shots and 2.5 seconds from 10 up: 5 shots
    /// wait 0.3 seconds each, and 20 shots wait 0.125.
    /// </summary>
    IEnumerator Phase_VictoryEffect()
    {
        // release last few bubble shot to show the player their final score.

        if (bubblesRemaining <= 0)
        {
            EndGame(true);
            yield break;
        }

        // The grid is hidden only when BossController.IsAllowed returns true.
        if (BossController.Instance.IsAllowed())
        {
            InGameGrid.Instance.HideAndKillGrid();
        }
        EnvironmentManager.Instance.PlayConfetti(); // spawn confetti
        float _limit;
        if (bubblesRemaining < 10)
        {
            _limit = 1.5f / bubblesRemaining;
        }
        else
        {
            _limit = 2.5f / bubblesRemaining;
        }

        gun.EndGame();
        int _count = 1;

        while (bubblesRemaining > 0)
        {
            yield return new WaitForSeconds(_limit);
            GameObject bubble = Instantiate(dropBubble);
            bubble.transform.position = this.gun.transform.position;
            bubble.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-40, 40), UnityEngine.Random.Range(200, 300)));
            bubble.GetComponent<DroppingBubble>().EndFired();
            bubble.transform.localScale = new Vector3(general.bubbleScale, general.bubbleScale, 1.0f);
            Common.LibraryColours _colour = Common.Instance.GenerateRandomColour();
            bubble.GetComponent<DroppingBubble>().Initate(_colour);
            bubblesRemaining--;
            bubble.GetComponent<DroppingBubble>()._allowScore = false;
            bubble.GetComponent<DroppingBubble>().thrown = remainingShot;
            // The bonus grows with each throw: three leftover shots give RemainingBubbleScore
            // times 1, 2 and 3, so six times it in total.
            GeneralScript.Instance.AddScore(GlobalController.RemainingBubbleScore * _count, this.gameObject);
            _count++;
            remainingShot++;
        }

        EndGame(true);
        yield break;
    }

    /// <summary>
    /// Powerup shots skip chain detection and leave bubbleStuckPos alone. BubbleTravelling has no
    /// branch in GamePhaseController, so that call only records the phase.
    /// </summary>
    public void FiredBubblePowerup(Vector2 loc)
    {
        phase = 1;
        GamePhaseController(GameplayManager._GamePhases.BubbleTravelling);


        print("[Gameplay Manager] Firing special");
        grid.CheckForStayingPrecalculated();
        GeneralScript.Instance.PowerupUsed();

    }

    /// <summary>
    /// Drops entries that compare equal to null, which includes destroyed Unity objects, then
    /// reports whether anything remains.
    /// </summary>
    bool IsQueueComplete()
    {
        // queue for special bubbles explosions to control and wait on

        // check if queue is empty to allow game to progress
        for (int i = 0; i < _waitingBubblesQueue.Count; i++)
        {
            if (_waitingBubblesQueue[i] == null)
            {
                Debug.LogError("[Gameplay Manager] Null cleanup on Queue");
                _waitingBubblesQueue.RemoveAt(i);
                i = 0;
            }
        }

        if (_waitingBubblesQueue.Count > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each special may be queued once; a duplicate is logged and ignored.
    /// </summary>
    public void AddSpecialToWaitingQueue(BubbleBaseScript _bubble)
    {
        // add a special bubble to the waiting queue
        if (_waitingBubblesQueue.Contains(_bubble))
        {
            Debug.LogError("[Gameplay Manager] Error; [Add] Special bubble already exists in the WaitingQueue");
            return;
        }
        _waitingBubblesQueue.Add(_bubble);
    }

    /// <summary>
    /// Removing a bubble that is not queued is logged and ignored.
    /// </summary>
    public void RemoveSpecialFromWaitingQueue(BubbleBaseScript _bubble)
    {
        // remove a special bubble from the waiting queue to allow the game to progress
        if (!_waitingBubblesQueue.Contains(_bubble))
        {
            Debug.LogError("[Gameplay Manager] Error; [Remove] Special bubble doesn't even exist in WaitingQueue");
            return;
        }

        _waitingBubblesQueue.Remove(_bubble);
        return;
    }

    /// <summary>
    /// Landing cell of the last normal shot; SetChains plays the impact effect there.
    /// </summary>
    public Vector2 c_loc;
    public bool _hit_special;
    public int _specialTriggeredQueue;
    /// <summary>
    /// Counts Stick calls; this class only increments it.
    /// </summary>
    int _placed_so_far;
    /// <summary>
    /// Set from outside this class; SetDropped reads both for the drop effects and then clears
    /// them.
    /// </summary>
    public bool _droppingThisRound;
    public int _droppingCount;
    public bool _didFinish;
    public bool _didWin;

    /// <summary>
    /// Starts a normal shot's turn. It records the landing cell for the impact effect and
    /// CheckPoof, blocks the gun, and asks the grid to precompute chains from that cell.
    /// </summary>
    public void FiredBubble(Vector2 loc)
    {
        // called from BubbleSpawner. 
        // waits for bubble to enter area before reacting
        //  to put into place and accept new one, but continue this one (players dont miss that they have incoming chains)

        c_loc = loc;
        phase = 1;
        GamePhaseController(GameplayManager._GamePhases.BubbleTravelling);

        bubbleStuckPos = loc;
        gun.canShoot = false;

        print("[Gameplay Manager] Firing normal");
        grid.CheckForChainsPrecalculated(loc); // on end will 'SetChains'
    }

    public void SpecialBubbleTriggered()
    {
        // called from the specific creator script
        Debug.LogError("[Gameplay Manager] System is OBSOLETE, use [AddSpecialToWaitingQueue] and [RemoveSpecialFromWaitingQueue].");
    }


    /// <summary>
    /// Stores the colour that stuck and asks the grid to calculate chains.
    /// </summary>
    public void Stick(GeneralScript.Groups col)
    {
        // access to the grid and ask for a search for surrounding tiles, 
        // ==> pass to 'chains' script for processing
        colourStuck = col;
        _placed_so_far++;
        grid.GetChainCalculcations();
    }

    /// <summary>
    /// Entry point of the trigger phases. The list is kept by reference rather than copied.
    /// Neighbours are gathered into poppedNextTo before phase 0 starts, while the chain bubbles
    /// still hold their objects.
    /// </summary>
    public void SetChains(List<Vector2> list)
    {
        // store actions ** START OF PHASES **
        GridAdditions.Effects_JellyImpact(c_loc);
        iTween.PunchScale(SpawnScript.Instance.GetFireBubble(), iTween.Hash("amount", new Vector3(.5f, .5f, .5f), "time", 1, "islocal", true));

        chainList = list;
        // bubble jelly effect in UI anim coroutine

        // any bubbles adjacent that are popable?
        if (chainList.Count > 0)
        {
            PoppedNextTo();
        }

        phase = 2;
        GamePhaseController(GameplayManager._GamePhases.TriggerSurroundingSpecial);
        Debug.LogWarning("[Crash Check] SetChains FINISHED");
    }

    /// <summary>
    /// Adds only special, anchored or padlocked cells, skipping any already listed or in the chain.
    /// It appends without clearing, so several calls in one turn build one list.
    /// </summary>
    public void SetSurroundingLocs(List<Vector2> surround)
    {
        // store for the grid effect
        foreach (Vector2 _position in surround)
        {
            if (grid.gridList[(int)_position.y][(int)_position.x].special != GeneralScript.Specials.None || grid.gridList[(int)_position.y][(int)_position.x].positional == GeneralScript.Positional.Anchored
            || grid.gridList[(int)_position.y][(int)_position.x].positional == GeneralScript.Positional.padLock)
            {
                if (!surroundList.Contains(_position) && !chainList.Contains(_position))
                {
                    surroundList.Add(_position);
                }
            }
        }
    }

    /// <summary>
    /// Unlike SetSurroundingLocs, this does not include padlocked neighbours. Chain cells without
    /// an object are skipped because the neighbour list comes from the bubble's script.
    /// </summary>
    public void PoppedNextTo()
    {
        // predict popping bubbles next to the chains
        // run their 'PoppedNextTo' element

        foreach (Vector2 _position in chainList)
        {
            if (!grid.gridList[(int)_position.y][(int)_position.x].obj)
            {
                continue;
            }

            BubbleBaseScript _script = grid.gridList[(int)_position.y][(int)_position.x].obj.GetComponent<BubbleBaseScript>();
            foreach (Vector2 _surround in _script.surroundingBubbles)
            {
                if (grid.gridList[(int)_surround.y][(int)_surround.x].special != GeneralScript.Specials.None || grid.gridList[(int)_surround.y][(int)_surround.x].positional == GeneralScript.Positional.Anchored)
                {
                    if (!poppedNextTo.Contains(_surround) && !chainList.Contains(_surround))
                    {
                        poppedNextTo.Add(_surround);
                    }
                }
            }
        }
    }

    public void CheckingDropped()
    {

    }

    /// <summary>
    /// Receives the cells that stay, clears their dropping flag while the grid is not still
    /// building, fires checkDrops, plays drop feedback if anything dropped, and starts
    /// TriggerSpecialDrop.
    /// </summary>
    public void SetDropped(List<Vector2> _staying)
    {
        // move from grid 'getchaincalculations'
        dropped = _staying;

        print("*** Phase 5 done. List count; " + _staying.Count + " Grid count; " + grid._stayingCount + " Dropping; " + _droppingThisRound);

        foreach (Vector2 _pos in dropped)
        {
            if (!GeneralScript.Instance.stillBuilding)
            {
                if (GridHelpers.GetBubbleScript(_pos) != null)
                    GridHelpers.GetBubbleScript(_pos).droppingThisRound = false;
            }
            else
            {
                Debug.LogError("[GameplayManager] Grid is still processing, this should not of been called.");
            }
        }

        checkDrops.Invoke();

        if (_droppingThisRound)
        {
            AudioManager.Instance.PlayDropSection();
            // get the environment to light up, if enough dropped.
            EffectsManager.Instance.QuakeSoft();
            // The celebration plays only when the dropped count reaches
            // GlobalController.CheerDroppedOrPopped.
            if (_droppingCount >= GlobalController.CheerDroppedOrPopped)
            {
                EnvironmentManager.Instance.PlayCelebration();
            }
        }

        _droppingThisRound = false;
        _droppingCount = 0;
        phase = 7;
        GamePhaseController(_GamePhases.TriggerSpecialDrop);
    }

    /// <summary>
    /// Records the result and tells the end menu, then moves to Finish, which leaves nothing
    /// scheduled.
    /// </summary>
    public void EndGame(bool _win)
    {
        // called from moments in chains script, either when all bubbles and popped, or the bubble limit is reached.
        //init bools and logic for phase and general logic script to swap screen to Victory State.

        _didFinish = true;
        win = _win;
        if (_win)
        {
            Debug.Log("[Gameplay Manager] You Win!");
            EndLevelMenuScript.Instance.GameWon();
            _didWin = true;
        }

        else
        {
            Debug.Log("[Gameplay Manager] You Lost!");
            EndLevelMenuScript.Instance.GameLost();
            _didWin = false;
        }
        GamePhaseController(_GamePhases.Finish);
    }

    public int GetRemainingBubbles()
    {
        return bubblesRemaining;
    }

    public void DecreaseRemainingBubble()
    {
        bubblesRemaining--;
    }


    /// <summary>
    /// Restores shots to GlobalController.bubblesRespawn and re-runs CheckStatus, so the status
    /// check runs again with fresh shots before the turn goes on to the boss turn and the reset.
    /// </summary>
    public void ContinueGame()
    {
        // needs to undo the "lose" state and reset back to a playing state.
        // called from the 'no bubbles remaining' state and the endgame displayed moment in the UI
        bubblesRemaining = GlobalController.bubblesRespawn;
        hasContinued = true;
        SpawnScript.Instance.Continue();
        if (general.GameModeType == GeneralScript.GameMode.Foam)
        {
            FoamScript.Instance.Continue();
        }
        SelnorioSad.SetActive(false);
        SelnorioInGame.SetActive(true);
        InGameGrid.Instance.CheckLowestPosition();
        GamePhaseController(_GamePhases.CheckStatus);
    }

    public void AddToRelocate(Vector2 loc)
    {
        RelocatingBubbles.Add(loc);
    }

    /// <summary>
    /// Example with BaseScore 10, consecutivePops 2, ChainLengthModifier 5 and scoreIncrements 3:
    /// 10 + 20 + 15 = 45.
    /// </summary>
    public void AddScore()
    {
        // score = base + {base * consecutive popped} + {modifier * {modifier used from how many"cut bubbles" poped in a row in phase 1}}

        int _scoreToAdd = GlobalController.BaseScore;
        _scoreToAdd += GlobalController.BaseScore * Instance.consecutivePops;
        _scoreToAdd += GlobalController.ChainLengthModifier * Instance.scoreIncrements;
        GeneralScript.Instance.AddScore(_scoreToAdd, this.gameObject);
    }

    /// <summary>
    /// Starts the same victory sequence that CheckStatus uses, without any win test.
    /// </summary>
    public void WinLevelOverride()
    {
        // debug call from End Menu button
        Debug.Log("Forced win");
        gun.canShoot = false;
        if (co_victoryEffect != null) { StopCoroutine(co_victoryEffect); co_victoryEffect = null; }
        co_victoryEffect = StartCoroutine(Phase_VictoryEffect());
        SelnorioCelebrate.SetActive(true);
        SelnorioInGame.SetActive(false);
    }

    /// <summary>
    /// ScenePrep is 0 and so is the default value of GamePhase; GamePhaseNext defines the turn
    /// order from TriggerSurroundingSpecial to WaitForBoss.
    /// </summary>
    public enum _GamePhases
    {
        ScenePrep = 0,
        GunIdle,
        BubbleTravelling,
        BubbleStuck,
        WaitForSpecial,
        TriggerSurroundingSpecial,
        TriggerSurroundingNormal,
        TriggerExternalSpecial,
        TriggerChainSpecial,
        TriggerSpecialDrop,
        CheckSpecialCycle,
        CheckStatus,
        WaitForBoss,
        Reset,
        Finish
    }
}
