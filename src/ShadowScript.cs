/*
 * Shows or fades a shadow sprite depending on what lies behind it. OnRelocate casts a 10-unit ray
 * along +Z from the object's position. On a hit, SpriteState darkens the sprite and its first
 * child; on a miss, it makes the sprite faint and hides the child.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour
{
    SpriteRenderer sprite;
    MeshRenderer mesh;

    // Use this for initialization
    void Awake()
    {
        // Caches the SpriteRenderer on this object; SpriteState uses it on every call.
        if(sprite == null)
        {
            sprite = this.GetComponent<SpriteRenderer>();
        }
    }


    public void OnRelocate()
    {
        Check();
    }


    void Check()
    {
        RaycastHit _ray;
        if (Physics.Raycast(this.transform.position, Vector3.forward, out _ray, 10))
        {
            Debug.DrawLine(this.transform.position, _ray.point, Color.green);
            SpriteState(true);
        }
        else
        {
            SpriteState(false);
        }
    }

    void SpriteState(bool _on)
    {
        this.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

        var _dark = new Color(0, 0, 0, 0.5f);
        var _light = new Color(1, 1, 1, 0.2f);

        // Needs a first child with a SpriteRenderer. Both scales are reset on every call, so any
        // outside scaling is overwritten.
        SpriteRenderer _child = this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        _child.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
        sprite.enabled = true;

        if(_on)
        {
            sprite.color = _dark;
            _child.color = _dark;
            _child.enabled = true;
        }
        else
        {
            sprite.color = _light;
            _child.color = _light;
            _child.enabled = false;
        }

    }

}
