using System.Collections.Generic;
using UnityEngine;

public class MinigamePrizes : MonoBehaviour
{
    [System.Serializable]
    public class Prizes { public string name; public MinigamePrizes.PrizeType type; public Sprite icon; public string singular; public string plural; }

    public static MinigamePrizes Instance;
    
    /// <summary>
    /// first and last alias the range ends for iteration over prize types.
    /// </summary>
    public enum PrizeType { Gummy, Token, Lives, LineBlast, StarBlast, StrawberryBlast, UnicornBlast, first = Gummy, last = UnicornBlast };
    
    public List<Prizes> prizeList = new List<Prizes>();

    public string itemWon;
    public Sprite itemWonSprite;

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

    public void AwardTokens(int _amount)
    {
    }

    public void AwardGummies(int _amount)
    {
    }

    public void AwardUnlimitedLives(int _hours, int _minutes)
    {
    }

    public void AwardLifeRefill()
    {
    }

    public void AwardPowerups(int powerup, int amount)
    {
    }

    public void GetPrize()
    {
    }

}
