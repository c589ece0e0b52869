using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds a gummy count for a shop entry.
/// </summary>
public class ShopItem : MonoBehaviour
{

    public int numberOfGummies = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
