/*
 * Tweens its object, over a random one to two seconds, to a random point from the left or right
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathMove : MonoBehaviour
{
    public List<Vector3> _leftSide = new List<Vector3>();		// Actual Locations for movement
    public List<Vector3> _rightSide = new List<Vector3>();      // Actual Locations for movement
    public bool _onLeft = true;

    void OnEnable()
    {
        
    }

    private void MoveLeft()
    {
        // The int overload of Random.Range excludes its maximum, so the index stays inside the
        // list; an empty list fails at the lookup.
        int _index = Random.Range(0, _leftSide.Count);
        float _time = Random.Range(1f, 2f);
        // islocal treats the target as a position relative to the parent.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", _leftSide[_index],
                                                    "time", _time, "islocal", true));
    }

    private void MoveRight()
    {
        int _index = Random.Range(0, _rightSide.Count);
        float _time = Random.Range(1f, 2f);
        iTween.MoveTo(this.gameObject, iTween.Hash("position", _rightSide[_index],
                                                    "time", _time, "islocal", true));
    }
}
