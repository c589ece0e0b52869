/*
 * Drives a tutorial hand icon that follows an aimer sideways and plays tap animations with a ring
 * and a ripple. Update maps the aimer's world x to the hand's x every frame. OnEnable hides the
 * hand, ring and ripple by zeroing their scale and alpha. TapDown and TapUp start iTween tweens,
 * and iTween feeds each frame's value back through the three public fade callbacks, which it finds
 * by name on this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandFollowAimer : MonoBehaviour {

	public float _xOffset;
	public Transform _aimer;
	public float _xDivision = 10f;
	public Image _ring;
	public Image _ripple;

    private Image _img;

	// Update is called once per frame
	void Update () 
	{
		// The aimer's x is scaled down before the offset is added; for example, aimer x 30 with
		// _xDivision 10 gives 3. Only x follows the aimer, while y and z keep their current
		// values.
		float _x = _aimer.position.x / _xDivision;
		transform.position = new Vector3(_x + _xOffset, transform.position.y, transform.position.z);
	}

	void OnEnable()
	{
		_ring.transform.localScale = Vector3.zero;
		iTween_OnUpdate_FadeRing(0);

		_ripple.transform.localScale = Vector3.zero;
		iTween_OnUpdate_FadeRipple(0);

		iTween_OnUpdate_FadeHand(0);
	}

	public void TapDown()
	{
		transform.localScale = Vector3.one;
		// Scale is set back to one first so the punch starts from full size, even after TapUp has
		// shrunk the hand to zero.
		iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one, "time", 0.5f));

		// Fades the hand's alpha from 0 to 1 over half a second. The callback is named by a
		// string, so renaming the method stops the fade without any error.
		iTween.ValueTo(_ring.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "iTween_OnUpdate_FadeHand"));

		// Ring
		iTween.ScaleTo(_ring.gameObject, 
			iTween.Hash(
				"scale", Vector3.one, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack)
		);
		iTween.ValueTo(_ring.gameObject, 
			iTween.Hash("from", 0, "to", 0.8f, "time", 0.5f, 
			"onupdatetarget", this.gameObject,
			"onupdate", "iTween_OnUpdate_FadeRing")
		);
			
		// Ripple
		iTween.ScaleTo(_ripple.gameObject, 
			iTween.Hash(
				"scale", Vector3.one * 2, "time", 0.5, "islocal", true)
		);
		iTween.ValueTo(_ring.gameObject, 
			iTween.Hash("from", 0, "to", 0.8f, "time", 0.5f, 
			"onupdatetarget", this.gameObject,
			"onupdate", "iTween_OnUpdate_FadeRipple")
		);
		// Starts after 0.25 s and lasts 0.25 s, so this fade from 0.8 back to 0 ends together with
		// the 0.5 s ripple scale.
		iTween.ValueTo(_ring.gameObject, 
			iTween.Hash("from", 0.8f, "to", 0, "time", 0.25f,   "delay", 0.25f,
				"onupdatetarget", this.gameObject,
				"onupdate", "iTween_OnUpdate_FadeRipple")
		);
	}

	public void TapUp()
	{
		// All three shrink to zero over half a second. TapDown restores the hand's scale before it
		// punches.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5, "islocal", true));
		iTween.ScaleTo(_ring.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5, "islocal", true));
		iTween.ScaleTo(_ripple.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5, "islocal", true));
	}

	public void iTween_OnUpdate_FadeRing(float _value)
	{
		_ring.color = new Color(1,1,1,_value);
	}

	public void iTween_OnUpdate_FadeRipple(float _value)
	{
		_ripple.color = new Color(1,1,1,_value);
	}

	public void iTween_OnUpdate_FadeHand(float _value)
	{
        // The Image is fetched on first use because OnEnable calls this method and nothing caches
        // it earlier.
        if (_img == null)
            _img = GetComponent<Image>();
		_img.color = new Color(1,1,1,_value);
	}
}
