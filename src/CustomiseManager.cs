/*
 * Cycles the face and hat sprites through their arrays on each button press, with each index
 * wrapping back to zero after the last entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomiseManager : MonoBehaviour
{
    public Sprite[] _glasses;
    public int _glassesIndex;
    public SpriteRenderer _face;

    public Sprite[] _hats;
    public int _hatsIndex;
    public SpriteRenderer _hat;

    public void Button_OnFace()
    {
        // Shows the sprite at the current index before advancing, so with three glasses the
        // presses show 0, 1, 2, 0.
        _face.sprite = _glasses[_glassesIndex];
        _glassesIndex++;
        if (_glassesIndex >= _glasses.Length)
        {
            _glassesIndex = 0;
        }
    }

    public void Button_OnHead()
    {
        _hat.sprite = _hats[_hatsIndex];
        _hatsIndex++;
        if (_hatsIndex >= _hats.Length)
        {
            _hatsIndex = 0;
        }
    }
}
