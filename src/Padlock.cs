/*
 * Turns a bubble into a padlock that chains neighbouring chain cells. On Start it spawns the
 * padlock graphic and follows chain-marked grid cells outward from the padlock. It marks those
 * cells chained and unmatchable and places link objects between consecutive cells. Each ChainObj
 * holds one path that starts at the padlock, where link i joins cell i to cell i+1. Popping the
 * padlock (PadlockBroken) frees every affected bubble, breaks all links and plays the break
 * animation while the bubble sits in the gameplay waiting queue. Popping a chained cell runs
 * CheckForChainBreaks, which frees a path from its first missing or popping cell onward.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public class Padlock : MonoBehaviour
{
  public bool broken;
  SkeletonAnimation padlockAnim;
  BubbleBaseScript _base;
  GameObject graphic;
  public GameObject chain;
  public GameObject padlock;
  public AudioClip _sfxUnlock;

  [System.Serializable]
  public class ChainObj
  {
    public List<Vector2> chainLocs = new List<Vector2>();
    public List<GameObject> chainLocObjs = new List<GameObject>();
  }

  public List<ChainObj> chains = new List<ChainObj>();
  public List<Vector2> affectedBubbles = new List<Vector2>();
  public List<GameObject> chainLinkObjs = new List<GameObject>();

  void Start()
  {
    chain = Common.Instance.chainLink;
    padlock = Common.Instance.padlock;
    _base = GetComponent<BubbleBaseScript>();
    graphic = Instantiate(padlock);
    graphic.transform.position = transform.position;
    graphic.transform.SetParent(transform.Find("BubbleGraphic"));
    graphic.transform.localScale = Vector3.one;
    padlockAnim = graphic.transform.Find("PadlockGraphic").GetComponent<SkeletonAnimation>();
    padlockAnim.AnimationState.SetAnimation(0, "static", true);
    _base.Popped.AddListener(PadlockBroken);
    GetAffected();
  }

  void Update()
  {
  }

  void GetAffected()
  {
    // Starts a separate path for each neighbour of the padlock whose grid cell is marked chain, so
    // a padlock touching two chain cells gets two paths.
    foreach (Vector2 chainLoc in _base.surroundingBubbles)
    {
      if (InGameGrid.Instance.gridList[(int)chainLoc.y][(int)chainLoc.x].positional == GeneralScript.Positional.chain)
      {
        chains.Add(new ChainObj());
        chains[chains.Count - 1].chainLocs.Add(_base.positionInGrid);
        chains[chains.Count - 1].chainLocs.Add(chainLoc);
        affectedBubbles.Add(chainLoc);
      }
    }
    foreach (ChainObj chain in chains)
    {
      // The bound is re-read on every pass, so cells appended here are expanded in turn, walking
      // the whole connected run; affectedBubbles is shared across paths, so a cell joins only the
      // first path that reaches it.
      for (int i = 0; i != chain.chainLocs.Count; i++)
      {
        foreach (Vector2 chainBubble in GridHelpers.GetBubbleScript(chain.chainLocs[i]).surroundingBubbles)
        {
          if (InGameGrid.Instance.gridList[(int)chainBubble.y][(int)chainBubble.x].positional == GeneralScript.Positional.chain && !affectedBubbles.Contains(chainBubble))
          {
            affectedBubbles.Add(chainBubble);
            chain.chainLocs.Add(chainBubble);
          }
        }
      }
    }
    _base.SetChained();
    foreach (Vector2 affectedBubble in affectedBubbles)
    {
      GridHelpers.GetBubbleScript(affectedBubble).CanBeMatched = false;
      GridHelpers.GetBubbleScript(affectedBubble).SetChained();
    }
    foreach (ChainObj chain in chains)
    {
      for (int b = 0; b < chain.chainLocs.Count; b++)
      {
        // A path of n cells gets n - 1 links; link b points from cell b toward cell b+1, sits on
        // cell b and is parented to that bubble's object.
        if (b < chain.chainLocs.Count - 1)
        {
          GameObject link = Instantiate(this.chain);
          link.transform.up = (GridHelpers.GetSlotWorldLoc(chain.chainLocs[b + 1]) -
            GridHelpers.GetSlotWorldLoc(chain.chainLocs[b])).normalized;
          link.transform.position = GridHelpers.GetSlotWorldLoc(chain.chainLocs[b]);
          link.transform.SetParent(GridHelpers.GetBubbleObj(chain.chainLocs[b]).transform);
          link.transform.localScale = Vector3.one;
          chain.chainLocObjs.Add(link);
          chainLinkObjs.Add(link);
        }
        // Every cell on a path, the padlock included, rechecks all paths when it pops.
        GridHelpers.GetBubbleScript(chain.chainLocs[b]).Popped.AddListener(CheckForChainBreaks);
      }
    }
  }

  public void PadlockBroken()
  {

    // Runs once; later calls return at once.
    if (broken) return;
    broken = true;
    GameplayManager.Instance.AddSpecialToWaitingQueue(_base);
    _base.StuckNextTo.RemoveListener(PadlockBroken);
    _base.Popped.RemoveListener(PadlockBroken);
    foreach (Vector2 affectedBubble in affectedBubbles)
    {
      // Skips cells whose bubble no longer exists.
      if (GridHelpers.GetBubbleScript(affectedBubble) != null)
      {
        GridHelpers.GetBubbleScript(affectedBubble).CanBeMatched = true;
        GridHelpers.GetBubbleScript(affectedBubble).chained = false;
      }
    }
    _base.CanBeMatched = true;
    _base.chained = false;
    // Clears the chain marking both on the bubble and in its grid cell.
    _base.positional = GeneralScript.Positional.None;
    InGameGrid.Instance.gridList[(int)_base.positionInGrid.y][(int)_base.positionInGrid.x].positional = GeneralScript.Positional.None;
    foreach (GameObject chainLinkObj in chainLinkObjs)
    {
      if (chainLinkObj)
      {
        chainLinkObj.GetComponent<ChainLink>().BreakChain();
      }
    }
    StartCoroutine(BreakLock());

  }

  IEnumerator BreakLock()
  {
    graphic.transform.Find("Cover").gameObject.SetActive(false);
    Spine.TrackEntry track = padlockAnim.AnimationState.SetAnimation(0, "break", false);
    AudioManager.Instance.PlaySFX(AudioManager.Instance._unlock, 1f, 1f);
    // Keeps the bubble in the waiting queue until the break animation completes, then removes the
    // graphic.
    while (!track.IsComplete)
    {
      yield return null;
    }
    GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
    Destroy(graphic);

  }

  void CheckForChainBreaks()
  {
		Debug.LogWarning("Checking for breaks");

    // Example: path [P, A, B, C] with B popping gives firstBroken 2; B and C become matchable
    // again, links 1 (A to B) and 2 (B to C) get BreakChain, and P and A stay chained.
    for (int chainIndex = 0; chainIndex < chains.Count; chainIndex++)
    {
      List<Vector2> toCheck = chains[chainIndex].chainLocs;
      bool broke = false;
      int firstBroken = 0;
      for (int i = 0; i < toCheck.Count; i++)
      {
        if (!broke)
        {
          // A cell counts as broken if its grid colour is None, its bubble is gone or its bubble
          // is popping; only the first such cell matters.
          if (InGameGrid.Instance.gridList[(int)toCheck[i].y][(int)toCheck[i].x].colour == GeneralScript.Groups.None ||
            GridHelpers.GetBubbleScript(toCheck[i]) == null ||
            GridHelpers.GetBubbleScript(toCheck[i]).popping)
          {
            broke = true;
            if (i > 0)
            {
              firstBroken = i;
            }
            else
            {
              firstBroken = 0;
            }

          }
        }
      }
      if (broke)
      {
        for (int i = firstBroken; i < toCheck.Count; i++)
        {
            Vector2 loc = chains[chainIndex].chainLocs[i];
            if (GridHelpers.GetBubbleScript(loc))
            {
              GridHelpers.GetBubbleScript(loc).chained = false;
              GridHelpers.GetBubbleScript(loc).CanBeMatched = true;
            }

            // Link i - 1 joins the previous cell to this one; the lower bound skips i = 0, which
            // has no incoming link.
            if (i - 1 < chains[chainIndex].chainLocObjs.Count &&
                i - 1 >= 0 && chains[chainIndex].chainLocObjs[i - 1])
            {
              chains[chainIndex].chainLocObjs[i - 1].GetComponent<ChainLink>().BreakChain();
            }
            // Every path has at least two cells, so it always has a last link to index here.
            if (i == toCheck.Count - 1 && chains[chainIndex].chainLocObjs[chains[chainIndex].chainLocObjs.Count - 1])
            {
              chains[chainIndex].chainLocObjs[chains[chainIndex].chainLocObjs.Count - 1].GetComponent<ChainLink>().BreakChain();
            }
        }
      }
    }
  }
}
