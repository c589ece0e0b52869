/*
 * A singleton hook keeps its up axis pointing along world up every frame and reports trigger
 * contacts to the game manager. A collider tagged Obstacle counts as a failed pickup, and one
 * tagged Duck counts as a catch of that collider's parent object.
 */
using UnityEngine;

public class Hook : MonoBehaviour
{
    public static Hook Instance;
    public HingeJoint2D duckConnection; 
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second Hook removes only this component, and Instance keeps pointing to the first.
            Destroy(this);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.up = new Vector3(0, 1);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.CompareTag("Obstacle"))
        {
           HookADuckGameManager.Instance.FailedToPickUp();
        }
        else if (collision.transform.CompareTag("Duck"))
        {
            // The Duck-tagged collider is on a child, so its parent is the object handed over.
            HookADuckGameManager.Instance.CaughtDuck(collision.transform.parent.gameObject);
        }
    }
}
