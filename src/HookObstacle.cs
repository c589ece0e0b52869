/*
 * An obstacle slides horizontally at speed units per second and is destroyed once it passes x =
 * ±5. At Start it subscribes to the manager's DuckPickedUp event. When a duck is caught, it
 * unsubscribes, plays its particles, hides its first child and is destroyed one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HookObstacle : MonoBehaviour
{
    public float speed = 1;

    // Start is called before the first frame update
    void Start()
    {
        HookADuckGameManager.Instance.DuckPickedUp.AddListener(Ended) ;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += new Vector3(speed * Time.deltaTime, 0);

        if(transform.position.x > 5 || transform.position.x < -5)
        {
            // Unsubscribing before Destroy keeps the event from calling back into a destroyed
            // obstacle.
            HookADuckGameManager.Instance.DuckPickedUp.RemoveListener(Ended);
            Destroy(gameObject);
        }
    }

    void Ended()
    {
        HookADuckGameManager.Instance.DuckPickedUp.RemoveListener(Ended);
        StartCoroutine(Pop());
    }

    IEnumerator Pop()
    {
        GetComponent<ParticleSystem>().Play();
        // Hiding the first child leaves the particles on this object visible while they play.
        transform.GetChild(0).gameObject.SetActive(false);

        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
}
