/*
 * Each frame, points _bone at _target with world Z as up, then replaces its local rotation with a
 * pure Z roll plus _offset.
 */
using UnityEngine;

public class AimTargetTest : MonoBehaviour {

    public Transform _bone;
    public Transform _target;

    public float _offset;

    // Update is called once per frame
    void Update () {
		_bone.LookAt(_target, new Vector3(0.0f, 0.0f, 1.0f));

        float roll = _bone.transform.localEulerAngles.z - _bone.transform.localEulerAngles.x;

        _bone.transform.localEulerAngles = new Vector3(0, 0, roll + _offset);
    }
}
