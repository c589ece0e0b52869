/*
 * Plays a Spine water-jet animation from a bubble toward a target, spawns a blast at the target,
 * then destroys itself. DefineTarget starts it, and Update keeps the jet on the bubble, aimed and
 * stretched. The Complete callback walks Start, idle and end.
 */
using UnityEngine;
using Spine.Unity;

public class WaterJetEffect : MonoBehaviour {

	public Transform _bubble;
	public Transform _target;
	bool _triggered = false;

	public SkeletonAnimation _jet;
	public GameObject _waterBlast;
	float _speed = 2.0f;


	public float _offset = 90f;
	public float _thresh = 7f;

	/// <summary>
	/// Keeps the jet hidden until DefineTarget is called.
	/// </summary>
	private void OnEnable() {
		_jet.gameObject.SetActive(false);
	}

	public void DefineTarget(Transform _from, Transform _to) {
		_bubble = _from;	
		transform.position = _from.position;
		_target = _to;
		_jet.gameObject.SetActive(true);

	// Set up animation listener!
		_jet.AnimationState.TimeScale = _speed;
		// The handler is added on each call, so calling again adds it twice.
		_jet.AnimationState.Complete += Animation_OnComplete;
		_triggered = true;

		// Places and aims the jet at once instead of waiting for the next frame.
		Update();
	}

	void Update() {
		if(!_triggered) return;

		if(_target == null || _bubble == null)
		{
			_triggered = false;
			return;
		}

		transform.position = _bubble.position;
		// Points up away from the target, then turns the jet by _offset degrees.
		_jet.transform.up = (_jet.transform.position - _target.position).normalized;

		var rot = _jet.transform.localEulerAngles.z;
		_jet.transform.localEulerAngles = new Vector3(0,0, rot + _offset);

		var dist = Vector3.Distance(transform.position, _target.position);
		// Length follows the distance, so a distance of 7 with _thresh 7 gives an x scale of 1.
		_jet.transform.localScale = new Vector3(dist / _thresh, 0.5f, 1f);
	}


	public void Animation_OnComplete(Spine.TrackEntry _data) {
// #1. Start -> Idle //
		if(_data.animation.name == "Start")
		{
			_jet.AnimationState.TimeScale = _speed;
			_jet.AnimationState.SetAnimation(0, "idle", false);
		}
// #2. Idle -> End //
		else if(_data.animation.name == "idle")
		{
			_jet.AnimationState.TimeScale = _speed;
			_jet.AnimationState.SetAnimation(0, "end", false);
			Pop();
		}
		else if(_data.animation.name == "end")
		{
		// Destroy after first loop
			GameObject.Destroy(gameObject);
		}
	}

	void Pop() {
		if(_target == null)
			return;

		GameObject _f = Instantiate(_waterBlast);
		_f.transform.position = _target.transform.position;
		_f.transform.localScale = Vector3.one / 4;
	}

}
