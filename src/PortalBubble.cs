/*
 * Declares a bubble component whose OnStuck handler performs no action.
 */
using UnityEngine;

public class PortalBubble : MonoBehaviour
{

    public void OnStuck()
    {
    }


}
