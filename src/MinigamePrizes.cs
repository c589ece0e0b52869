/*
 * A singleton that adds minigame prizes to the player's stored consumables. GetPrize, called
 * during the hook-a-duck reveal, picks a random prizeList entry and sets itemWon and itemWonSprite
 * for display. It then dispatches on the entry's type to an Award method, and those methods save
 * player data afterwards. The spinner calls Award methods by name through SendMessage.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinigamePrizes : MonoBehaviour
{
    [System.Serializable]
    public class Prizes { public string name; public MinigamePrizes.PrizeType type; public Sprite icon; public string singular; public string plural; }

    public static MinigamePrizes Instance;
    
    /// <summary>
    /// first and last are aliases for Gummy and UnicornBlast.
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
        PlayerManager.Instance.IncreaseUserConsumables(GlobalController.Consumables.Token, _amount);
        PlayerManager.Instance.SavePlayerData();
    }

    public void AwardGummies(int _amount)
    {
        PlayerManager.Instance.IncreaseUserConsumables(GlobalController.Consumables.Gummies, _amount);
        PlayerManager.Instance.SavePlayerData();
    }

    public void AwardUnlimitedLives(int _hours, int _minutes)
    {
    }

    public void AwardLifeRefill()
    {
        LivesManager.Instance.RefillLives();
        PlayerManager.Instance.SavePlayerData();
    }

    /// <summary>
    /// powerup is 0 to 3 for A (Strawberry) to D (Unicorn).
    /// </summary>
    public void AwardPowerups(int powerup, int amount)
    {
        // The consumable is PowerupA offset by powerup, so 2 gives PowerupA + 2.
        PlayerManager.Instance.IncreaseUserConsumables(GlobalController.Consumables.PowerupA + powerup, amount);
        PlayerManager.Instance.SavePlayerData();
    }

    /// <summary>
    /// Picks a prize from prizeList and an amount from one to three, names it with the prize's
    /// singular or plural word, and awards it.
    /// </summary>
    public void GetPrize()
    {
        Prizes _prize = prizeList[Random.Range(0, prizeList.Count)];
        // The int overload excludes the upper bound, so the amount is 1, 2 or 3.
        int _amount = Random.Range(1, 4);

        // For example, amount 1 gives "1 " + singular, and amount 3 gives "3 " + plural.
        itemWon = _amount + " " + (_amount == 1 ? _prize.singular : _prize.plural);
        itemWonSprite = _prize.icon;

        switch (_prize.type)
        {
            case PrizeType.Gummy:
                AwardGummies(_amount);
                break;
            case PrizeType.Token:
                AwardTokens(_amount);
                break;
            case PrizeType.Lives:
                // A refill shows the prize name alone, since lives are refilled rather than
                // counted.
                itemWon = _prize.name;
                AwardLifeRefill();
                break;
            case PrizeType.StrawberryBlast:
                AwardPowerups(0, _amount);
                break;
            case PrizeType.StarBlast:
                AwardPowerups(1, _amount);
                break;
            case PrizeType.LineBlast:
                AwardPowerups(2, _amount);
                break;
            case PrizeType.UnicornBlast:
                AwardPowerups(3, _amount);
                break;
        }
    }

}
