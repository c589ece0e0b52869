/*
 * Starts and stops this object's particle system to match a line renderer's enabled state. On
 * switching on, it first tints the particles with the line material's color.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ConnectParticlesToLineRenderer : MonoBehaviour {

    public LineRenderer line;

    ParticleSystem _ps;
    Material _mat;

    /// <summary>
    /// Records the line state last acted on, so Play, Stop and the tint run only when the state
    /// changes, not every frame.
    /// </summary>
    bool _previousState;

    // Use this for initialization
    void Start () {

        _ps = GetComponent<ParticleSystem>();
        // This is the shared material, so the tint also reaches every other renderer that uses it.
        _mat = this.gameObject.GetComponent<Renderer>().sharedMaterial;
        _previousState = false;
        _ps.Stop();
    }

    void Update()
    {
        if (line.enabled && !_previousState )
        {
            _mat.SetColor("_TintColor", line.sharedMaterial.color);
            _ps.Play();

            _previousState = true;
        }
        else if (!line.enabled && _previousState)
        {
            _ps.Stop();
            _previousState = false;
        }
    }
}
