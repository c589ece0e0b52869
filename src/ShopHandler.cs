/*
 * Holds the shop's configurable item list and a static Instance so other code can reach it. It
 * also forwards two power-up actions: StartFreeze passes its amount to FoamScript's Freeze, and
 * AddBubbles raises the gameplay manager's remaining bubble count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopHandler : MonoBehaviour
{
    [Serializable]
    public class ShopItem
    {
        public string name;
        public int id;
        public Image icon;
        public int gummyPrice;
        public bool buyMultiple;

        public void Purchase()
        {

        }
    }

    public static ShopHandler Instance;

    public List<ShopItem> shopItems = new List<ShopItem>();

    void Start()
    {
        // The first instance to start becomes Instance. Any later one destroys its own component.
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);

    }

    void Update()
    {
    }

    void BuyGummyItem(int _id, int amount)
    {

    }

    void failPurchase(int reason)
    {
        // Reason 0 is the only code handled; any other value does nothing.
        switch (reason)
        {
            case 0:
                Debug.Log("Not Enough Gummies");
                break;

            default:
                break;

        }
    }

    public void StartFreeze(int _amount)
    {
        FoamScript.Instance.Freeze(_amount);
    }

    // Add some bubbles
    public void AddBubbles()
    {
        // Each call adds exactly 10, so 3 remaining bubbles become 13.
        GameplayManager.Instance.bubblesRemaining += 10;
    }

}
