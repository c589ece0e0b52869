using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class Lightning : MonoBehaviour {

    public Transform target;

    ParticleSystem.Particle[] _particles;
    ParticleSystem _ps;

    void Update()
    {
        // Compute the angle.
        float angle = Vector3.Angle(Vector3.left, target.localPosition.normalized);
        // Make sure the angle is correct regarding to objects vertical position.
        if (target.localPosition.y > 0)
        {
            // Vector3.Angle is unsigned (0 to 180), so the sign from height makes targets above
            // and below turn opposite ways.
            angle *= -1;
        }

        // Apply angle rotation to current object.
        transform.eulerAngles = new Vector3(0, 0, angle);

        // Compute distance and scale object accordingly.
        float scale = target.localPosition.magnitude;
        // Scale equals the target distance, e.g. a target at (-3, 4, 0) gives scale 5.
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
