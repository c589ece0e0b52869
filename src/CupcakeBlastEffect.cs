/*
 * Plays a row-clearing powerup animation. PlayEffect starts a timed coroutine that punches this
 * object, then squashes and shakes the cupcake group. It then spawns orbs over the coloured
 * bubbles in the target row, working outward from the impact column on each side. After a
 * one-second wait it pops the bubbles in that row that are not already popping, hides the
 * cupcakes, turns the orbs into dust and reports completion to SpawnScript. _gridLocation is
 * shared with the side helpers and _orbs with the orb coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CupcakeBlastEffect : MonoBehaviour {

	public GameObject allCupcakes;
	
	public List<ParticleSystem> lasers = new List<ParticleSystem>();
	
	public ParticleSystem gatherPower;
	public ParticleSystem boom;
	
	public GameObject _orb;
	public GameObject _afterDust;
	
	public AudioClip _sfx;
	
	private Vector2 _gridLocation;
	
	public Color _baseColour;
	
	/// <summary>
	/// Filled by Effect_GrowOrbs and read by Effect to shrink each orb and leave dust behind;
	/// nothing in this class removes entries.
	/// </summary>
	private List<GameObject> _orbs = new List<GameObject>();
	
	
	/// <summary>
	/// Particle systems are stopped at start so gatherPower and boom only appear when something
	/// calls Play on them.
	/// </summary>
	void Start() {
		
		foreach(var i in lasers) {
			i.Stop();
		}
		gatherPower.Stop();
		boom.Stop();
		
	}
	
	public void PlayEffect(Vector2 _loc) {
		
		StartCoroutine( Effect(_loc) );
		
	}
	
	IEnumerator Effect(Vector2 _loc) {
		
		
		_gridLocation = _loc;
		
		// Pitch is randomised between 0.9 and 1.1 so repeated blasts do not sound identical.
		var _r = Random.Range(0.9f, 1.1f);
	
		
		AudioManager.Instance.PlaySFX(_sfx, 1, _r);
		
		iTween.PunchScale(this.gameObject, new Vector3(.9f, .9f, .9f) * GeneralScript.Instance.bubbleScale, 0.4f);
		yield return new WaitForSeconds(0.2f);
		
		iTween.ShakePosition(allCupcakes, iTween.Hash("x", 0.1f, "time", 0.7f));
		iTween.ScaleTo(allCupcakes, iTween.Hash("x", 0.78f, 
												"y", 1.22f,
												"time", 0.8f, 
												"easetype", iTween.EaseType.easeOutQuad
												));
		gatherPower.Play();
		
		yield return new WaitForSeconds(0.4f);
		
		iTween.ScaleTo(allCupcakes, iTween.Hash("x", 1f, 
												"y", 1f,
												"time", 0.8f,
												"easetype", iTween.EaseType.easeOutElastic
												));
		
		// Orbs go only on cells with an object and a colour other than None, while the pop pass
		// below takes every cell with an object, so colourless objects are popped without an orb.
		var bubblesAffected = new List<Transform>();
		
		foreach(var a in InGameGrid.Instance.gridList[ (int)_loc.y ]) {
			if(a.obj && a.colour != GeneralScript.Groups.None) {
				bubblesAffected.Add(a.obj.transform);
			}
		}
		
		// Both side helpers compare against _gridLocation.x, which is why it is assigned at the
		// top of Effect before this point.
		var _left = EffectLeftSide(bubblesAffected);
		var _right = EffectRightSide(bubblesAffected);
		
		// Each side spawns one orb every 0.1 s in parallel with this coroutine, e.g. a side of
		// five bubbles finishes spawning after 0.5 s, inside the 1 s wait below.
		StartCoroutine(Effect_GrowOrbs(_left));
		StartCoroutine(Effect_GrowOrbs(_right));
		
		
		
		
		yield return new WaitForSeconds(1f);
		
		// Find all bubbles in grid!
		var _bubbles = new List<Transform>();
		foreach(var a in InGameGrid.Instance.gridList[ (int)_loc.y ]) {
			if(a.obj) {
				_bubbles.Add(a.obj.transform);
			}
		}
		
		
		foreach(var b in _bubbles) {
			var _script = b.GetComponent<BubbleBaseScript>();
			
			// Bubbles already popping are skipped so PopBubbleViaPowerup is not called twice on
			// the same bubble.
			if(!_script.popping) {
				_script.PopBubbleViaPowerup();
			}
			
		}
		
		EffectsManager.Instance.QuakeHard();
		
		allCupcakes.SetActive(false);
		
		EffectsManager.Instance.GradientLineBlast(this.transform, _baseColour);
		
		foreach(var a in _orbs) {
			iTween.ScaleTo(a, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "islocal", true));
			
			var aftermath = Instantiate(_afterDust);
			aftermath.transform.position = a.transform.position;
			aftermath.transform.localScale = Vector3.one;
		}
		
		
		
		yield return new WaitForSeconds(0.1f);
		
		SpawnScript.Instance.OnCallback_FinishedFireSpecial();
		
	}
	
	/// <summary>
	/// Keeps bubbles whose grid column is strictly less than the impact column, then reverses them;
	/// if the row is stored left to right, impact at x 4 with bubbles at 0..3 gives 3,2,1,0, so
	/// orbs spread outward. The impact column itself goes to neither side.
	/// </summary>
	List<Transform> EffectLeftSide(List<Transform> bubblesAffected) {
		
		var side = new List<Transform>();
		
		foreach(var i in bubblesAffected) {
			var _script = i.gameObject.GetComponent<BubbleBaseScript>();
			
			var cx = (int)_gridLocation.x;
			
			var ox = (int)_script.positionInGrid.x;
			
			if(ox < cx) {
				side.Add(i);
			}
			
			
		}
		side.Reverse();
		return side;
		
	}
	/// <summary>
	/// Mirror of the left side for columns strictly greater than the impact column, kept in row
	/// order.
	/// </summary>
	List<Transform> EffectRightSide(List<Transform> bubblesAffected) {
		var side = new List<Transform>();
		foreach(var i in bubblesAffected) {
			var _script = i.gameObject.GetComponent<BubbleBaseScript>();
			
			var cx = (int)_gridLocation.x;
			
			var ox = (int)_script.positionInGrid.x;
			
			if(ox > cx) {
				side.Add(i);
			}
			
		}
		return side;
		
	}
	
	/// <summary>
	/// Each orb starts at scale 2 and shrinks to 0.7 over 1 s, one orb per 0.1 s.
	/// </summary>
	IEnumerator Effect_GrowOrbs(List<Transform> bubbles) {
		foreach(var a in bubbles) {
			var orb = Instantiate(_orb);
			orb.transform.localScale = new Vector3(2f, 2f, 2f);
			orb.transform.position = a.transform.position;
			
			_orbs.Add(orb);
			
			iTween.ScaleTo(orb, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "time", 1f, "islocal", true));
			
			yield return new WaitForSeconds(0.1f);
		}
		
	}
}
