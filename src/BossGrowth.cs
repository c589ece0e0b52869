/*
 * Holds growth settings for a boss bubble: InitialiseGrowth caches the bubble script, stores the
 * ring count and growth per turn, sets multiColours only for the GrowthColourMulti weapon type,
 * and records every location within that many rings of the bubble.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossGrowth : MonoBehaviour
{
    // cached
    BubbleBaseScript bubble;

    public bool multiColours;
    /// <summary>
    /// Stays null until InitialiseGrowth runs.
    /// </summary>
    List<Vector2> locationsOfGrowth;

    [Header("Parameters")]
    public int rings = 2;
    public int growthPerTurn = 2;

    void Start()
    {

    }

	void Update ()
    {
		
	}


    public void InitialiseGrowth(int _rings, int _growthPerTurn, BossController.BossWeaponType _type)
    {
        bubble = GetComponent<BubbleBaseScript>();

        rings = _rings;
        growthPerTurn = _growthPerTurn;

        if ( _type == BossController.BossWeaponType.GrowthColourMulti )
        {
            multiColours = true;
        }
        else
        {
            multiColours = false;
        }


        // Centred on the bubble's positionInGrid, so that position must already be set when
        // InitialiseGrowth is called.
        locationsOfGrowth = GridHelpers.GetBubblesInRadius( bubble.positionInGrid, rings, GridHelpers.BubblesToGet.All );
    }


    public void OnEndTurn()
    {
        
    }
}
