/*
 * Flips a bubble's matchability at each turn end and shows the lock graphic while it is
 * unmatchable.
 */
using UnityEngine;

public class BubbleCantPopOtherTurn : MonoBehaviour
{
    public Transform lockGraphic;
    // Start is called before the first frame update
    void Start()
    {
        GameObject.FindGameObjectWithTag("Manager").GetComponent<GameplayManager>().endTurn.AddListener(SetPopping);

        lockGraphic.gameObject.SetActive(!transform.GetComponent<BubbleBaseScript>().CanBeMatched);
    }
    void OnDestroy()
    {
        GameplayManager.Instance.endTurn.RemoveListener(SetPopping);
    }
    void Update()
    {
    }
    /// <summary>
    /// A bubble mid-pop is left alone. A locked bubble unlocks only if it is not chained, while an
    /// unlocked one locks again, so turns alternate.
    /// </summary>
    void SetPopping()
    {
        BubbleBaseScript bubbleScript = transform.GetComponent<BubbleBaseScript>();

        if (bubbleScript.popping) return;

        if (!bubbleScript.CanBeMatched)
        {
            if (!bubbleScript.chained)
            {
                bubbleScript.CanBeMatched = true;
            }
        }
        else
        {
            bubbleScript.CanBeMatched = false;
        }

        lockGraphic.gameObject.SetActive(!bubbleScript.CanBeMatched);
    }
}
