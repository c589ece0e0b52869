/*
 * Only stores a target transform and two ranges, each defaulting to -1 to 1.
 */
using UnityEngine;

public class EyeController : MonoBehaviour
{
    public Transform _target;

    public Vector2 _verticalThreshold = new Vector2(-1f, 1f);
    public Vector2 _horizontalThreshold = new Vector2(-1f, 1f);
}
