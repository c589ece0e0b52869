/*
 * Holds the bubble palette as static opaque Unity colours built from 0–255 channel values, which
 * GeneralScript.ColourList draws from.
 */
using UnityEngine;

public class BubbleColour : MonoBehaviour
{
    public BubbleColour() {
        
    }
    #region colours
    /// <summary>
    /// Must stay above the colours, because static initialisers run in textual order; set first, it
    /// turns 238 into 238 / 255 ≈ 0.933.
    /// </summary>
    private static float _f = 255.0f;
    public static Color red = new Color(238 / _f, 28 / _f, 37 / _f, 1);
    public static Color orange = new Color(238 / _f, 140 / _f, 34 / _f, 1);
    public static Color yellow = new Color(250 / _f, 217 / _f, 32 / _f, 1);
    public static Color green = new Color(113 / _f, 190 / _f, 90 / _f, 1);
    public static Color blue = new Color(49 / _f, 196 / _f, 230 / _f, 1);
    public static Color pink = new Color(230 / _f, 56 / _f, 150 / _f, 1);
    public static Color purple = new Color(130 / _f, 67 / _f, 153 / _f, 1);    
    #endregion
}
