/*
 * A duck drifts left across the screen with a small vertical wobble until it is hooked or passes
 * the left bound, where it destroys itself. When the hook touches it, Hooked moves it so its
 * HookPoint child sits on the hook, switches off its circle colliders and stops the drift.
 * Unhooked clears the manager's hooked flag and destroys the hook's duckConnection joint.
 */
using System.Collections.Generic;
using UnityEngine;

public class Duck : MonoBehaviour
{
    float yLoc;
    float speed = 1.3f;
    Vector3 topRight;

    bool moving;
    bool isHooked;

    public Transform hookPoint;
    public HingeJoint2D hookedJoint;
    public List<ParticleSystem> popParticles = new List<ParticleSystem>();
    public GameObject DuckSprite;

    public List<CircleCollider2D> colliders = new List<CircleCollider2D>();

    // Start is called before the first frame update
    void Start()
    {
        moving = true;
        Input.gyro.enabled = true;
        topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
    }

    // Update is called once per frame
    void Update()
    {
        if (moving)
        {
            // The vertical step depends on position, not time: each frame y shifts by Mathf.Sin(x
            // * 5) * 0.015, so the wobble follows the duck's x as it moves.
            transform.position += new Vector3(-speed * Time.deltaTime, Mathf.Sin(transform.position.x * 5f) * .015f) ;

            // The bound is the negated x of the viewport's top-right corner, less 2 more units, so
            // the duck is removed only after it has gone past that point.
            if (transform.position.x < -topRight.x - 2)
            {
                Destroy(gameObject);
            }
        }
        if (isHooked)
        {
        }
    }

    public void Hooked()
    {
        isHooked = true;
        // Shifting by the gap between the hook and the HookPoint child puts that child exactly on
        // the hook's position.
        transform.position += Hook.Instance.transform.position - transform.Find("HookPoint").position;
        foreach(CircleCollider2D col in colliders)
        {
            col.enabled = false;
        }
        moving = false;
    }

    public void Unhooked()
    {
        Debug.Log("Unhooked");
        HookADuckGameManager.Instance.hooked = false;
        Destroy(Hook.Instance.duckConnection);
    }
   
}
