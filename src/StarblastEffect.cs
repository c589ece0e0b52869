using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Multi-cell power-up: charges up, then pops the given grid cells and destroys itself.
/// </summary>
public class StarblastEffect : MonoBehaviour {
	public GameObject beforeExploding;

	// Must contain exactly; ground smoke, early projectile, final projectile, and tentap explosion (in order)	
	public List<ParticleSystem> effects = new List<ParticleSystem>();
	
	// Must contain exactly; the five explosion blast lines.
	public List<ParticleSystem> blasts = new List<ParticleSystem>();
	
	// Camera 'shock distortion effect' thats pretty cool
	private CameraFilterPack_Distortion_ShockWaveManual shock;
	
	public GameObject _orb;
	public GameObject _afterDust;
	
	public AudioClip _sfx;
		
	void Awake() {
		// Stop all the particle systems upon awake.
		foreach(var i in effects) {
			i.Stop();
		}
		
		foreach(var i in blasts) {
			i.Stop();
		}
		
		shock = Camera.main.transform.GetComponent<CameraFilterPack_Distortion_ShockWaveManual>();
		
	}
	
	/// <summary>
	/// Each Vector2 is (column, row); each cell must hold an object or this throws before the
	/// effect starts.
	/// </summary>
	public void PlayEffect(List<Vector2> affected) {
		
		var bubbles = new List<Transform>();
		
		foreach(var i in affected) {
			bubbles.Add( InGameGrid.Instance.gridList[ (int)i.y ][ (int)i.x ].obj.transform );
		}
		
		StartCoroutine( Effect(bubbles) );
		
	}
	
	IEnumerator Effect(List<Transform> _bubbles) {
		// Play special SFX
		float _r = Random.Range(0.9f, 1.1f);
		AudioManager.Instance.PlaySFX(_sfx, 1, _r);
		
		
		effects[0].Play();
		
		yield return new WaitForSeconds(0.01f);
		
		effects[1].Play();
		
		yield return new WaitForSeconds(0.8f);
		
		effects[2].Play();
		effects[3].Play();
		
		foreach(var i in blasts) {
			i.Play();
		}
		
		
		var _rings = new List<GameObject>();
		
		// All 'popped' balloons must be able to:
			// A) Shrink into zero scale
			// B) Spawn an 'apres particle effect'
			// C) Spawn a 'grow ring effect'
		
		var ballFactor = 0.15f;
		
		foreach(var a in _bubbles) {
			
			if(a.transform.GetComponent<BubbleBaseScript>()) {
				var _script = a.transform.GetComponent<BubbleBaseScript>();
				
				
				// Clown and balloon specials keep their scale and are left to their own pop
				// handling.
				if(_script.Special != GeneralScript.Specials.Clown && _script.Special != GeneralScript.Specials.Balloon) {
					iTween.ScaleTo(a.gameObject, Vector3.zero, 0.5f);
				}
			}
			
			
			
			var aftermath = Instantiate(_afterDust);
			aftermath.transform.position = a.transform.position;
			aftermath.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			
			var orb = Instantiate(_orb);
			orb.transform.position = a.transform.position;
			
			orb.transform.localScale = new Vector3(ballFactor, ballFactor, ballFactor);
			_rings.Add(orb);
			
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// Only bubbles not already popping are popped, so none is popped twice.
		foreach(var a in _bubbles) {
			var _script = a.GetComponent<BubbleBaseScript>();
			if(!_script.popping) {
				_script.PopBubbleViaPowerup();
			}
		}
		
		// Signals the end before the cleanup shrink, so play resumes while the effect fades.
		SpawnScript.Instance.OnCallback_FinishedFireSpecial();
		
		yield return new WaitForSeconds(0.5f);
		iTween.ScaleTo( this.gameObject, new Vector3(.02f, .02f, .02f), 0.8f );
		
		foreach(var b in _rings) {
			iTween.ScaleTo(b, Vector3.zero, 1f);
		}
		
		
		// Replaces the earlier 0.02 scale tween on the same object before destroying it.
		iTween.ScaleTo( this.gameObject, Vector3.zero, 0.5f );
		
		yield return new WaitForSeconds(0.5f);
		
		Destroy(this.gameObject);
		
	}
	
}
