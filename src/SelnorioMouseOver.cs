/*
 * Reports mouse hover over this object to the SpawnScript singleton, setting its mouseOverSelnorio
 * flag on enter and clearing it on exit. OnClicked forwards to SwitchPressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelnorioMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnMouseOver()
    {
        SpawnScript.Instance.mouseOverSelnorio = true;
    }

    void OnMouseExit()
    {
        SpawnScript.Instance.mouseOverSelnorio = false;
    }

    void OnClicked()
    {
        SpawnScript.Instance.SwitchPressed();
    }

    public void OnPointerEnter(PointerEventData data)
    {
    }

    public void OnPointerExit(PointerEventData data)
    {
    }
}
