using UnityEngine;
using UnityEngine.UI;

public class ParallaxBorder : MonoBehaviour {
	
	public ScrollRect _scroller;

	public void Update(){
		
		float _height = 300; // The real height of image
		float _sizeDelta = 1200; // The parent height of image

		// Scrolls opposite to the scroller: at the top (normalized 1) the value is -300, and at
		// the bottom it is 900. It is then shifted by -1200.
		float _pos = ((1 - _scroller.verticalNormalizedPosition) * _sizeDelta) - _height;

		transform.localPosition = new Vector3(0, _pos - _sizeDelta, 0);

	}
	
}
