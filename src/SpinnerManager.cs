/*
 * Drives a six-slot prize wheel. ChoosePrizesToShow fills prizesToShow and the matching points
 * images from three prize tiers and decides the landing slot in advance. Spin rotates Spinner
 * until that slot comes to rest at the top and then awards it, while Nudge turns the wheel back
 * one slot for a gummy price. Prizes are awarded through MinigamePrizes, using the method name and
 * amount each entry carries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class SpinnerPrizes
{
    public string name;
    public int amount;
    public Sprite icon;
    /// <summary>
    /// The name of a MinigamePrizes method, which SendMessage calls with amount as its one
    /// argument.
    /// </summary>
    public string awardMethod;
}
public class SpinnerManager : MonoBehaviour
{
    public Transform Spinner;

    public List<SpinnerPrizes> tierOnePrizes = new List<SpinnerPrizes>();
    public List<SpinnerPrizes> tierTwoPrizes = new List<SpinnerPrizes>();
    public List<SpinnerPrizes> tierThreePrizes = new List<SpinnerPrizes>();

    public SpinnerPrizes[] prizesToShow = new SpinnerPrizes[6];

    public enum SpinnerType { basic, premium}

    public List<Image> points = new List<Image>();

    /// <summary>
    /// The slot whose prize is won, chosen before the wheel turns.
    /// </summary>
    public int indexToLandOn;
    public int nudgeGummyPrice;

    private SpinnerPrizes won;
    private Coroutine spinning;

    private void Start()
    {
        ChoosePrizesToShow(SpinnerType.basic);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void LoadBasicSpinner()
    {
        ChoosePrizesToShow(SpinnerType.basic);
    }

    public void LoadPremiumSpinner()
    {
        ChoosePrizesToShow(SpinnerType.premium);
    }

    public void Spin()
    {
        // A press while the wheel is still spinning is ignored.
        if (spinning != null)
            return;
        spinning = StartCoroutine(SpinSpinner());
    }

    public void Nudge()
    {
        if (PlayerManager.Instance != null)
        {
            // The price is deducted directly from the save data when a PlayerManager exists; the
            // nudge runs either way.
            PlayerManager.Instance._PlayerSaveData.gummies -= nudgeGummyPrice;
        }

        // Turns the wheel -1/6 of a full turn, which is -60 degrees or one slot, over 2.5 seconds,
        // then calls AwardWon on this object.
        iTween.RotateBy(Spinner.gameObject, iTween.Hash(
            "z", -1f/6f,
            "time", 2.5f,
            "easetype", iTween.EaseType.easeInOutSine,
            "oncompletetarget", gameObject,
            "oncomplete", "AwardWon"
            ));

        // A nudge turns the wheel back one slot, so the landing index and its prize shift to the
        // previous index, wrapping 0 to 5.
        if(indexToLandOn > 0)
        {
            indexToLandOn--;
        }
        else
        {
            indexToLandOn = 5;
        }
        won = prizesToShow[indexToLandOn];
    }
    
    void ChoosePrizesToShow(SpinnerType _type)
    {
        // Every slot is chosen anew, so switching wheels leaves none of the other wheel's prizes.
        for (int i = 0; i < prizesToShow.Length; i++)
        {
            prizesToShow[i] = new SpinnerPrizes { name = string.Empty };
        }

        // decider ranges from 0 to 100. Above 10 (90 of the 101 values), the landing slot gets a
        // tier-one prize; otherwise it gets tier two.
        int decider = UnityEngine.Random.Range(0, 101);
        indexToLandOn = UnityEngine.Random.Range(0, 6);

        List<int> prizeTiers = new List<int>();

        if(_type == SpinnerType.basic)
        {
            // Tiers for the four filler slots, each used once: a basic wheel gets two tier-one and
            // two tier-two fillers.
            prizeTiers = new List<int> { 1, 1, 2, 2 };
        }
        else if(_type == SpinnerType.premium)
        {
            prizeTiers = new List<int> { 2, 2, 3, 3 };
        }

        Debug.Log("Index " + indexToLandOn);
        
        //Get Prize Index
        if(decider > 10)
        {
            prizesToShow[indexToLandOn] = tierOnePrizes[UnityEngine.Random.Range(0, tierOnePrizes.Count)];
        }
        else
        {
            prizesToShow[indexToLandOn] = tierTwoPrizes[UnityEngine.Random.Range(0, tierTwoPrizes.Count)];
        }
        
        // The slot before the landing slot holds the higher-tier prize that a nudge moves onto,
        // for example slot 2 when landing on 3, or slot 5 when landing on 0.
        if (indexToLandOn > 0)
        {
            if (_type == SpinnerType.basic)
            {
                prizesToShow[indexToLandOn-1] = GetRandomFromTier(2);
            }
            else
            {
                prizesToShow[indexToLandOn-1] = GetRandomFromTier(3);
            }
            points[indexToLandOn - 1].sprite = prizesToShow[indexToLandOn-1].icon;
        }
        else
        {
            if (_type == SpinnerType.basic)
            {
                prizesToShow[5] = GetRandomFromTier(2);
            }
            else
            {
                prizesToShow[5] = GetRandomFromTier(3);
            }
            points[5].sprite = prizesToShow[5].icon;
        }

        // Empty slots draw a tier without replacement. Six slots minus the landing slot and its
        // neighbour leaves four, matching the four list entries.
        for(int i = 0; i < 6; i++)
        {
            if(prizesToShow[i].name == string.Empty)
            {
                int tierIndex = UnityEngine.Random.Range(0, prizeTiers.Count);
                prizesToShow[i] = GetRandomFromTier(prizeTiers[tierIndex]);
                prizeTiers.RemoveAt(tierIndex);
                points[i].sprite = prizesToShow[i].icon;
            }
        }

        // The landing slot's icon is set here because the steps above did not set it.
        points[indexToLandOn].sprite = prizesToShow[indexToLandOn].icon;
    }

    SpinnerPrizes GetRandomFromTier(int _tier)
    {
        switch (_tier)
        {
            case 1:
                return tierOnePrizes[UnityEngine.Random.Range(0, tierOnePrizes.Count)];
            case 2:
                return tierTwoPrizes[UnityEngine.Random.Range(0, tierTwoPrizes.Count)];
            case 3:
                return tierThreePrizes[UnityEngine.Random.Range(0, tierThreePrizes.Count)];
        }

        // Any tier other than 1 to 3 falls back to the first tier-one prize.
        return tierOnePrizes[0];
    }

    IEnumerator SpinSpinner()
    {
        Debug.Log(points[indexToLandOn].transform.up);
        yield return null;
        // Int arguments make this 2 or 3 seconds.
        float secondsToSpin = UnityEngine.Random.Range(2, 4);
        Debug.Log(secondsToSpin);
        // The clockwise angle that brings the landing point to the top, then three whole turns.
        float angleRemaining = Vector3.SignedAngle(new Vector3(0, 1, 0), points[indexToLandOn].transform.up, new Vector3(0, 0, 1));
        // Normalized to 0–360 degrees, then three full turns are added: a SignedAngle of -90
        // becomes 270 + 1080 = 1350.
        angleRemaining = (angleRemaining + 360) % 360 + 1080;
        // Each step turns by angleRemaining / secondsToSpin * deltaTime and subtracts the same
        // amount, so the wheel slows as it nears the target. The spin stops within 15 degrees.
        while ( angleRemaining > 15)
        {
            Spinner.Rotate(new Vector3(0, 0, -1), (angleRemaining/secondsToSpin)*Time.deltaTime);
            angleRemaining -= (angleRemaining / secondsToSpin) * Time.deltaTime;  
            yield return new WaitForFixedUpdate();
        }

        won = prizesToShow[indexToLandOn];
        // Cleared before the award so that Spin can start again.
        spinning = null;
        AwardWon();
    }

    /// <summary>
    /// The wheel has come to rest on won: its prize is awarded through the MinigamePrizes method it
    /// names.
    /// </summary>
    void AwardWon()
    {
        MinigamePrizes.Instance.SendMessage(won.awardMethod, won.amount);
    }
}
