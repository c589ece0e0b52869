using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves a dropped special bubble to the slot set by DefineNewLocation instead of letting it fall.
/// While moving it sits in the gameplay waiting queue and is removed on every exit path.
/// </summary>
public class RelocateBubble : MonoBehaviour
{
	public bool Relocating = false;
	public bool movingToLoc = false;
	BubbleBaseScript _base;
	Vector3 goTo;

	public UnityEvent forAnchor;

	GameObject relocatePrefab;

	#region Creature references
	bool hasCreature = true;
	GameObject creature;
	Transform lineFrom;
	Transform lineTo;
	LineRenderer line;
	ParticleSystem splat;
	#endregion	

	// hold the new _location
	public Vector2 _new_location;
	public List<Vector3> _path = new List<Vector3>();
	/// <summary>
	/// Static, so it is shared by all relocating bubbles; only the first to start plays the roam
	/// sound, and the one that lands clears the flag.
	/// </summary>
	public static bool _audioPlaying = false;
	public AudioClip[] _sfxRoam;
	public AudioClip _sfxLocated;

	// Use this for initialization
	void Start ()
	{
		relocatePrefab = Resources.Load<GameObject>("Prefabs/SpecialBubbles/RelocatePrefab");
		_base = GetComponent<BubbleBaseScript>();

		// Start replaces every Dropped listener on the base script, so any listener added before
		// this is lost.
		SetListener();

		// For boss stage, the bubbles will literally disappear. 
		if(!GetComponent<PopContained>())
		{
			// Boss-stage bubbles (those with PopContained) get no creature, so line, lineFrom and
			// lineTo stay null and FixedUpdate must check hasCreature first.
			CreateCreature();
		}
		else// Just set the components to not enabled
		{
			hasCreature = false;
		}

		if(hasCreature)
		{
			lineFrom = creature.transform.Find("lineFrom");
			lineTo = creature.transform.Find("lineTo");
			line = creature.GetComponent<LineRenderer>();
			line.enabled = false;
		}
	}

	void FixedUpdate()
	{
		if(hasCreature)
		if(line.enabled)
		{
			// The line endpoints follow moving transforms, so they are reset every physics step
			// while the line is shown.
			line.SetPositions(new Vector3[]{ 
					lineFrom.position, 
					lineTo.position
				});
		}
	}

	/// <summary>
	/// This will create a creature on top of the bubble, for visual flair
	/// </summary>
	private void CreateCreature()
	{
		creature = Instantiate(relocatePrefab);
		creature.transform.position = transform.position; 
		// Parented before the scale is reset, so the creature takes the bubble's scale rather than
		// its prefab scale.
		creature.transform.SetParent(transform);
		creature.transform.localScale = Vector3.one;

		splat = creature.transform.Find("Splat").GetComponent<ParticleSystem>();

		_base.Popped.AddListener(KillCreature);
	}

	/// <summary>
	/// Remove the little creature/minion from the bubble.
	/// </summary>
	void KillCreature()
	{
		creature.transform.Find("Graphic").gameObject.SetActive(false);
		splat.Play();
	}

	/// <summary>
	/// This is used to set a listener to actually call the "Bubble Dropped" function 
	/// </summary>
	public void SetListener()
	{
	// remove any set listeners (incase)
		GetComponent<BubbleBaseScript>().Dropped.RemoveAllListeners();

	// set the relocation routine on drop
		GetComponent<BubbleBaseScript>().Dropped.AddListener(FindNewLocation);
	}


	/// <summary>
	/// A user inputs the new location, if none is set then kill the bubble.
	/// </summary>
	/// <param name="_loc">New Location if possible, if not -1,-1</param>
	public void DefineNewLocation(Vector2 _loc)
	{
		// A valid location has been found
		_new_location = _loc;

		// No valid slot has been found
		if(_loc == new Vector2(-1,-1))
		{
			Debug.LogError("[Relocate Bubble] No possible locations found = Kill");
		}
	}


	/// <summary>
	/// Runs on Dropped. The movingToLoc guard makes repeat drop events during a move do nothing.
	/// </summary>
	public void FindNewLocation()
	{
	// another bubble has jumped here first
		if(movingToLoc)
			return;

		movingToLoc = true;
		// stop this bubble being used
		_base.canPopThisRound = false;


		forAnchor?.Invoke();
		// Must be paired with RemoveSpecialFromWaitingQueue on every exit path, or the queue keeps
		// waiting on this bubble.
		GameplayManager.Instance.AddSpecialToWaitingQueue(_base);

		// An anchored bubble loses its anchor once it relocates, so it is retagged and treated as
		// a plain bubble.
		if(_base.positional == GeneralScript.Positional.Anchored)
		{
			gameObject.tag = "Bubble";
			_base.positional = GeneralScript.Positional.None;
		}

		if(hasCreature)
			StartCoroutine(RelocateCreature());
		else
			StartCoroutine(RelocateFox());
	}

	/// <summary>
	/// This has had all of the animations taken off - simply moves bubble to slot
	/// </summary>
	/// <returns>The fox.</returns>
	IEnumerator RelocateFox()
	{
		// No Location found (bubble popped)
		if(_new_location == new Vector2(-1,-1))
		{
			// Only this path reduces trappedLeft; the creature path drops without changing it.
			GeneralScript.Instance.trappedLeft--;
		// drop the bubble like normal
			_base.Drop(true);
			movingToLoc = false;

			GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
			yield break;
		}

// audio (only one audio per)
		if(!_audioPlaying)
		{
			float p = Random.Range(0.9f, 1.1f);
			int c = Random.Range(0, _sfxRoam.Length);

			AudioManager.Instance.PlaySFX(_sfxRoam[c], 0.7f, p);
			_audioPlaying = true;
		}

		movingToLoc = true;
		Vector3 _start = this.transform.position;
		Vector3 _end = GridHelpers.GetSlotWorldLoc(_new_location);

		// add randomness to path to make it more fun!
		_path = GetLerpCoordinates(_start, _end);

		float current = 0;
		// The speed scales Time.deltaTime, so 30..45 / 80 gives about 0.375..0.56 path units per
		// second, roughly 1.8 to 2.7 seconds for the whole path.
		float step = (Random.Range(30f, 45f) / 80f);

		// This path assumes a PopContained component, which Start guarantees whenever hasCreature
		// is false.
		GetComponent<PopContained>().graphic.GetComponent<MeshRenderer>().sortingOrder = 10;
		SpriteRenderer _sprite = _base.sprite;
		_sprite.sortingOrder = 4;	
		iTween.ScaleTo(_sprite.gameObject, Vector3.one * 1.5f, 0.5f);

		while(current <= 1)
		{
			iTween.PutOnPath(this.gameObject, _path.ToArray(), current);
			current += Time.deltaTime * step;
			yield return new WaitForFixedUpdate();
		}
	// snap to end location
		this.transform.position = _path[_path.Count-1];

		iTween.ScaleTo(_sprite.gameObject, Vector3.one, 0.5f);
		
		_sprite.sortingOrder = 2;
		GetComponent<PopContained>().graphic.GetComponent<MeshRenderer>().sortingOrder = 2;

		// Sound effect
		if(_audioPlaying)
		{
			float pitch = Random.Range(0.9f,1.1f);
			AudioManager.Instance.PlaySFX(_sfxLocated, 0.7f, pitch);
			_audioPlaying = false;
		}

	// wait for visible delay
		yield return new WaitForSeconds(0.25f);

	// Update list system to accommodate new location
		UpdateGridSystem(_new_location);	

	// visual wait for list to update
		yield return new WaitForSeconds(0.25f);
		_base.popping = false;
		movingToLoc = false;

		GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
	}


	/// <summary>
	/// Generate points in-between _start and _finish.
	/// </summary>
	/// <param name="_start">Start position</param>
	/// <param name="_finish">Finish Position</param>
	/// <returns>A list of Vector3 coordinates</returns>
	List<Vector3> GetLerpCoordinates(Vector3 _start, Vector3 _finish)
	{
		List<Vector3> plottedPoints = new List<Vector3>();
		plottedPoints.Add(_start);

		int numberOfPlots = 4;

		// get a random point along the screenview
		Vector2 ScreenView = (Vector2)Camera.main.ViewportToWorldPoint(new Vector3(1,1));

		// Starts at 1, so numberOfPlots = 4 adds three random points, not four.
		for(int i = 1; i < numberOfPlots; i++)
		{
		// The y axis pushes from the top to the middle
			plottedPoints.Add(Random.insideUnitCircle * (ScreenView.x * 0.8f) + new Vector2(0, (ScreenView.y/2)));
		}
		plottedPoints.Add(_finish);

		return plottedPoints;
	}

	/// <summary>
	/// Grid points are stored as (column, row) in x,y and gridList is indexed [row][column]. The old
	/// slot is cleared before the new one is filled, so moving to the same slot still leaves it filled.
	/// </summary>
	void UpdateGridSystem(Vector2 _new_location)
	{
	// First remove from prev_location if needed
		int prev_col = (int)_base.positionInGrid.x;
		int prev_row = (int)_base.positionInGrid.y;

		InGameGrid.Instance.gridList[prev_row][prev_col].colour = GeneralScript.Groups.None;
		InGameGrid.Instance.gridList[prev_row][prev_col].special = GeneralScript.Specials.None;
		InGameGrid.Instance.gridList[prev_row][prev_col].positional = GeneralScript.Positional.None;
		InGameGrid.Instance.gridList[prev_row][prev_col].script = null;
		InGameGrid.Instance.gridList[prev_row][prev_col].obj = null;

	// Add to the new location
		int new_col = (int)_new_location.x;
		int new_row = (int)_new_location.y;
		InGameGrid.Instance.gridList[new_row][new_col].colour = _base.colour;
		InGameGrid.Instance.gridList[new_row][new_col].special = _base.Special;
		InGameGrid.Instance.gridList[new_row][new_col].positional = _base.positional;
		InGameGrid.Instance.gridList[new_row][new_col].script = _base;
		InGameGrid.Instance.gridList[new_row][new_col].obj = _base.gameObject;
		_base.popping = false;

	// update script based info
		_base.positionInGrid = _new_location;
		// Uses the new positionInGrid, so it must come after that assignment.
		_base.GetSurroundingBubbles();
		
		_base.popping = false;
	}



	/// <summary>
	/// Take the creature along for the journey!
	/// </summary>
	/// <returns>The creature.</returns>
	IEnumerator RelocateCreature()
	{
		// No Location found (bubble popped)
		if(_new_location == new Vector2(-1,-1))
		{
		// drop the bubble like normal
			_base.Drop(true);
			movingToLoc = false;

			GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
			yield break;
		}

		movingToLoc = true;
		Vector3 _start = this.transform.position;
		Vector3 _end = GridHelpers.GetSlotWorldLoc(_new_location);

// add randomness to path to make it more fun!
		_path = GetLerpCoordinates(_start, _end);

		float current = 0;
		float step = (Random.Range(30f, 45f) / 100f);
		SpriteRenderer _sprite = _base.sprite;
		_sprite.sortingOrder = 4;

	// Change physics mode
		Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
		rb.mass = 0.5f;
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		gameObject.GetComponent<CircleCollider2D>().enabled = false;
		Transform bubbleGraphic = transform.Find("BubbleGraphic");
		if(bubbleGraphic && bubbleGraphic.GetComponent<SphereCollider>()) bubbleGraphic.GetComponent<SphereCollider>().enabled = false;
		
		// ensure rigidbody is applied
		yield return null;
		rb.AddForce(new Vector2(Random.Range(-20, 20), 100));

	// check until we've hit a certain y location
		float activateY = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.4f)).y;
		// Waits while the bubble is above 40% of the screen height. If the upward push keeps it
		// above that point, this loop never ends.
		while(transform.position.y > activateY)
		{
		// do nothing yet
			yield return null;
		}
		
	// Activate the line!
		line.enabled = true;
		// lineTo is unparented so it can move ahead to the slot on its own, and it is parented
		// again once the bubble lands.
		lineTo.SetParent(null);

		iTween.MoveTo(lineTo.gameObject, iTween.Hash(
		    "position", _end,
		    "time", 0.3f
		));
		yield return new WaitForSeconds(0.3f);

	// Freeze the body so it seems like it's floating.
		rb.constraints = RigidbodyConstraints2D.FreezeAll;
	// fly to the target
		iTween.MoveTo(gameObject, iTween.Hash(
		    "position", _end,
		    "time", 0.8f,
			"easetype", iTween.EaseType.easeOutBounce
		));
		// patiently wait to provide the animation time we need
		yield return new WaitForSeconds(0.8f);

		line.enabled = false;
		Destroy(rb);
		lineTo.SetParent(transform);
		gameObject.GetComponent<CircleCollider2D>().enabled = true;
		if(bubbleGraphic && bubbleGraphic.GetComponent<SphereCollider>()) bubbleGraphic.GetComponent<SphereCollider>().enabled = true;

	// wait for visible delay
		yield return new WaitForSeconds(0.1f);

		_sprite.sortingOrder = 2;

	// wait for visible delay
		yield return new WaitForSeconds(0.25f);

	// Update list system to accommodate new location
		UpdateGridSystem(_new_location);	

	// visual wait for list to update
		yield return new WaitForSeconds(0.25f);
		_base.popping = false;
		movingToLoc = false;

		GameplayManager.Instance.RemoveSpecialFromWaitingQueue(_base);
	}

	

}
