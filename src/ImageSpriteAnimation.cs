using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds an image and sprite frames assigned in the editor.
/// </summary>
public class ImageSpriteAnimation : MonoBehaviour
{
    /// <summary>
    /// Target image; can be null if left unassigned.
    /// </summary>
    public Image _image;
    public Sprite[] _sprite;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
