using UnityEngine;

/// <summary>
/// One link of a padlock's chain (the Common.chainLink prefab). Breaking it shrinks it away and
/// removes it; Padlock may break the same link twice, and the second call does nothing.
/// </summary>
public class ChainLink : MonoBehaviour {
	
	bool _broken = false;
	
	public void BreakChain() {
		if(_broken) {
			return;
		}
		_broken = true;
		
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f));
		Destroy(gameObject, 0.3f);
	}
}
