/*
 * Steers live particles toward a point on the world y-axis at the height of a named scene object,
 * and kills any that come within killDistance. A timer starts when the system goes from no
 * particles to some. Over steerDuration seconds, each particle's heading blends toward the target
 * direction.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAttractor : MonoBehaviour {

    ParticleSystem.Particle[] _particles;
    ParticleSystem _ps;

    Vector3 _targetVector;
    Vector3 _targetPos;
    GameObject _targetGoX;
    GameObject _targetGoY;
    bool initialized;
    float startTime;

    public float steerDuration = 3.0f;

    public string targetNameY = "SelnorioHoldThrow";

    public float killDistance = 0.1f;

    // Use this for initialization
    void Awake () 
    {
        initialized = false;

        // Looked up by name only once. If nothing is found, Update still runs the timer but moves
        // no particles.
        _targetGoY = GameObject.Find(targetNameY);
    }

    void InitializeIfNeeded()
    {
        if (_ps == null)
            _ps = GetComponent<ParticleSystem>();

        // Grows the buffer to maxParticles so GetParticles can copy every live particle; the
        // buffer never shrinks.
        if (_particles == null || _particles.Length < _ps.main.maxParticles)
            _particles = new ParticleSystem.Particle[_ps.main.maxParticles];
    }

    void Update()
    {
        InitializeIfNeeded();

        // The timer restarts only when the count goes from zero to some, so particles emitted
        // later share the earlier start time.
        if (_ps.particleCount > 0 && initialized == false)
        {
            initialized = true;
            startTime = Time.time;

        }
        else if (_ps.particleCount == 0)
        {
            initialized = false;
        }

        if (_targetGoY == null)
            return;
        
        // Only the target's height is used; x and z are fixed at zero.
        _targetPos = new Vector3(0.0f, _targetGoY.transform.position.y, 0.0f);

        int count = _ps.GetParticles(_particles);

        for (int i = 0; i < count; i++)
        {
            _targetVector = _targetPos - _particles[i].position;

            if (_targetVector.magnitude < killDistance)
            {
                // Zero remaining lifetime makes the system remove the particle once it is written
                // back.
                _particles[i].remainingLifetime = 0.0f;
            }
            else
            {
                // Lerp clamps its blend factor to 1, and Max avoids dividing by zero. With
                // steerDuration 3, after 1.5 s the heading is halfway to the target direction.
                // From 3 s on, it points straight at the target, scaled by the start speed
                // multiplier.
                _particles[i].velocity = _ps.main.startSpeedMultiplier
                                 * Vector3.Lerp(
                                    _particles[i].velocity.normalized,
                                    _targetVector.normalized,
                                    (Time.time - startTime) / (Mathf.Max(steerDuration, 0.001f)));
            }
            

            
        }

        // GetParticles hands out copies, so without writing them back every change above is lost.
        _ps.SetParticles(_particles, count);
    }
}
