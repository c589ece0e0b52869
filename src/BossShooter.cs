/*
 * Animates the boss's shots on the grid. Each frame Update eases _target toward _curTarget and
 * turns the bone to face it, so a sequence aims the weapon by setting _curTarget. ShootAdditionals
 * hides the given bubbles and flies them in one by one from _fireFrom. ShootCluster flies the
 * target bubble in with a new colour, then pulls the surrounding bubbles toward it and recolours
 * them. Both sequences end by aiming back at _infront and calling
 * BossController.Instance.Callback_ShootoutComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossShooter : MonoBehaviour
{
    public Transform _bone;

    public Transform _target;

    public Transform _curTarget;
    public float _offset;

    public Transform _fireFrom;

    [Header("Weapon")]
    public AudioClip _additonalSfx;
    public Spine.Unity.SkeletonAnimation _additionalWeapon;
    public Spine.Unity.SkeletonAnimation _clusterWeapon;

    public Transform _infront;

    private void Update()
    {
        // The up axis is set pointing from the target to the bone, then z minus x of the resulting
        // angles, plus _offset, is kept as the only rotation, so the bone turns in the 2D plane.
        _bone.transform.up = (_bone.position - _target.position).normalized;
        float offset = _bone.transform.localEulerAngles.z - _bone.transform.localEulerAngles.x;
        _bone.transform.localEulerAngles = new Vector3(0, 0, offset + _offset);


        if (_curTarget == null)
        {
            return;
        }

        // MoveUpdate eases _target toward _curTarget over 0.5 s, so the aim swings instead of
        // snapping.
        iTween.MoveUpdate(_target.gameObject, iTween.Hash("position", _curTarget.position, "time", .5f, "islocal", false));
    }

    public void ShootAdditionals(List<Vector2> _locations)
    {
        // Fire from boss to last location, hide.
        _curTarget = _infront;
        List<GameObject> _bubbles = new List<GameObject> ();
        for (int i = 0; i < _locations.Count; i++)
        {
            // Every location must already hold a bubble object; each is hidden until its turn to
            // be fired.
            GameObject _bubble = InGameGrid.Instance.gridList[(int)_locations[i].y][(int)_locations[i].x].obj;
            _bubbles.Add(_bubble);
            _bubble.SetActive(false);
        }

        StartCoroutine(Additional_WaitAndFire(_bubbles));
    }

    IEnumerator Additional_WaitAndFire(List<GameObject> _bubbles)
    {
        for (int i = 0; i < _bubbles.Count; i++)
        {
            _curTarget = _bubbles[i].transform;
            yield return new WaitForSeconds(.075f);
            var _fire = _additionalWeapon.AnimationState.SetAnimation(0, "animation", false);
            _fire.TimeScale = 2f;

            float _r = Random.Range(.9f, 1.1f);
            AudioManager.Instance.PlaySFX(_additonalSfx, 1f, _r);
            GameObject _bubble = _bubbles[i];
            Vector3 c_pos = _bubble.transform.position;
            // The bubble's grid position is saved, the bubble is moved to the muzzle, and it
            // tweens back at speed 20 so it appears to be fired.
            _bubble.transform.position = _fireFrom.position;
            _bubble.SetActive(true);
            iTween.MoveTo(_bubble, iTween.Hash("position", c_pos, "speed", 20, "islocal", false, "easetype", iTween.EaseType.easeInSine));
        }
        // The loop does not wait for the tweens, so the callback comes right after the last
        // launch.
        _curTarget = _infront;
        BossController.Instance.Callback_ShootoutComplete();
    }

    public void ShootCluster(Vector2 _location, List<Vector2> _toChange)
    {
        StartCoroutine(Cluster_WaitAndFire(_location, _toChange));
    }

    /// <summary>
    /// Set by the iTween completion message and polled by Cluster_WaitAndFire; a second cluster
    /// started meanwhile would reset it.
    /// </summary>
    bool _tween_complete = false;

    IEnumerator Cluster_WaitAndFire(Vector2 _location, List<Vector2> _toChange)
    {
        _tween_complete = false;
        GeneralScript.Groups _colour = Common.Instance.GenerateRandomGroup();

        GameObject _bubble = InGameGrid.Instance.gridList[(int)_location.y][(int)_location.x].obj;
        _curTarget = _bubble.transform;
        yield return new WaitForSeconds(.2f);

        var _fire = _clusterWeapon.AnimationState.SetAnimation(0, "animation", false);
        _fire.TimeScale = 2f;

        float randpitch = Random.Range(.9f, 1.1f);
        AudioManager.Instance.PlaySFX(_additonalSfx, 1f, randpitch);

        // A copy without BubbleBaseScript stays visible at the slot while the real bubble flies,
        // and is destroyed after it lands.
        GameObject _clone = Instantiate(_bubble);
        _clone.transform.position = _bubble.transform.position;
        Destroy(_clone.GetComponent<BubbleBaseScript>());

        Vector3 c_pos = _bubble.transform.position;
        _bubble.transform.position = _fireFrom.position;
        _bubble.SetActive(true);
        // Last sibling position plus sorting order +2 on the first child draw the bubble above its
        // neighbours in flight; the order is restored after landing.
        _bubble.transform.SetSiblingIndex(10000);
        GridItem _item = InGameGrid.Instance.gridList[(int)_location.y][(int)_location.x];
        _item.colour = _colour;
        _item.script.colour = _colour;
        _item.script.CheckColour();

        int _c_layer = _bubble.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder;
        _bubble.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = _c_layer + 2;

        iTween.MoveTo(_bubble, iTween.Hash("position", c_pos, "speed", 20, "islocal", false, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "iTween_OnComplete_ShootCluster"));

        // Waits until iTween_OnComplete_ShootCluster reports that the bubble has arrived.
        while(!_tween_complete)
        {
            yield return null;
        }

        yield return new WaitForSeconds(.1f);
        Destroy(_clone);

        _bubble.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = _c_layer;
        _curTarget = _infront;


        for (int i = 0; i < _toChange.Count; i++)
        {
            GridItem _gridItem = InGameGrid.Instance.gridList[(int)_toChange[i].y][(int)_toChange[i].x];
            // Empty slots and empty cells are skipped, so they keep their colour. ClusterColourMulti
            // draws a new colour for each bubble.
            if (_gridItem.obj == null || _gridItem.colour == GeneralScript.Groups.None)
            {
                continue;
            }
            if (BossController.Instance._weaponSelected == BossController.BossWeaponType.ClusterColourMulti)
            {
                _colour = Common.Instance.GenerateRandomGroup();

            }
            _gridItem.colour = _colour;
            _gridItem.script.colour = _colour;
            // Each bubble tweens to the target over 0.5 s, then back to its position as read now,
            // after a 0.6 s delay.
            iTween.MoveTo(_gridItem.obj, iTween.Hash("position", _bubble.transform.position, "time", .5f, "easetype", iTween.EaseType.easeOutCubic));
            iTween.MoveTo(_gridItem.obj, iTween.Hash("position", _gridItem.obj.transform.position, "time", .5f, "delay", .6f, "easetype", iTween.EaseType.easeOutElastic));
        }

        // CheckColour runs once the bubbles have gathered at the target, so their new colours show
        // before they spring back.
        yield return new WaitForSeconds(.6f);
        for (int i = 0; i < _toChange.Count; i++)
        {
            GridItem _gridItem = InGameGrid.Instance.gridList[(int)_toChange[i].y][(int)_toChange[i].x];
            if (_gridItem.obj == null || _gridItem.colour == GeneralScript.Groups.None)
            {
                continue;
            }

            InGameGrid.Instance.gridList[(int)_toChange[i].y][(int)_toChange[i].x].script.CheckColour();
        }

        BossController.Instance.Callback_ShootoutComplete();
    }

    public void iTween_OnComplete_ShootCluster()
    {
        _tween_complete = true;
    }
}
