/*
 * Slides this UI element toward the waypoint whose world x is nearest the center marker. It picks
 * again every frame, so the target follows the waypoints as they scroll.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMenuScript : MonoBehaviour {

    RectTransform pos;
    public RectTransform center;
    public RectTransform target;
    public List<RectTransform> waypoints = new List<RectTransform>();
    public float speed = 300;

    // Use this for initialization
    void Start () {
        pos = GetComponent<RectTransform>();
        GetClosestWaypoint();
    }

    // Update is called once per frame
    void Update() {


        if (transform.localPosition != target.localPosition)
        {
            // Moves at most speed units per second, so it settles on the target without
            // overshooting.
            pos.localPosition = Vector3.MoveTowards(pos.localPosition, target.localPosition, speed * Time.deltaTime);
            Debug.Log("Moving");
        }

        GetClosestWaypoint();

    }

    void GetClosestWaypoint()
    {

        target = waypoints[0];

        foreach(RectTransform wp in waypoints)
        {

            float distanceToCenter        = Mathf.Abs(center.position.x - wp.position.x);
            float distanceClosestToCenter = Mathf.Abs(center.position.x - target.position.x);

            // The strict comparison keeps the earlier waypoint on a tie; waypoints must hold at
            // least one entry.
            if (distanceToCenter < distanceClosestToCenter)
                target = wp;

        }

    }

}
