/*
 * Runs a level-editor bubble that holds a group colour, a special and a positional value, and
 * shows them through a sprite and a text label. Awake finds the Grid tagged GridSetup, the
 * LevelManager and the child renderers, and Start then paints the bubble. Each Cycle method steps
 * one setting forward and repaints through CheckColour. CheckColour maps the group to the Grid's
 * library colour and hands it to UpdateBubbleColour, which writes the bubble's settings into the
 * Grid's gridList and picks the sprite and label. CycleColour also writes the new colour into the
 * LevelManager's level data.
 */
using UnityEngine;

/// <summary>
/// Makes Awake and Start run in the editor as well, so bubbles are found and painted while a level
/// is edited outside play mode.
/// </summary>
[ExecuteInEditMode] 
public class BubbleScript : MonoBehaviour {
	public GeneralScript.Groups colour;
	public GeneralScript.Specials special = GeneralScript.Specials.None;
	public GeneralScript.Positional positional;
	public SpriteRenderer sprite;
	public bool isStuck;
	public LevelManager level;
	public Vector2 positionInGrid;
	public TextMesh txt;
	Grid gridScript;
	public Sprite _null;

	/// <summary>
	/// Set by UpdateBubbleColour when the bubble's group has no library colour. OnDrawGizmos reads
	/// it to draw an error icon.
	/// </summary>
	bool _error = false;
	void Awake()
	{
		// If a tagged or named object or a child is missing, the lookup returns null and the
		// chained GetComponent call throws here.
		gridScript = GameObject.FindGameObjectWithTag("GridSetup").GetComponent<Grid>();
		level = GameObject.Find("LevelManager").GetComponent<LevelManager>();
		sprite = transform.Find("Bubble").GetComponent<SpriteRenderer>();
		txt = transform.Find("Spec").GetComponent<TextMesh>();
		txt.transform.GetComponent<MeshRenderer>().sortingLayerName = "Default";
		txt.transform.GetComponent<MeshRenderer>().sortingOrder = 1;
	}

	void Start()
	{
		CheckColour();
	}

	public void CycleColour()
	{
		if(gridScript == null)
		{
			gridScript = GameObject.FindGameObjectWithTag("GridSetup").GetComponent<Grid>();
		}

		// Rows at or past numberOfRows are blocked and can't be changed. For example, with 10 rows
		// a bubble at y = 10 returns at once.
		if(positionInGrid.y >= gridScript.numberOfRows) 
			return;

	// How to cycle
		if(colour == GeneralScript.Groups.None)
		{
			// The order is None, A, B up to G, Random, then back to None. Each step checks the
			// next group's library colour, and if that is NONE it jumps straight to Random. For
			// example, if C has no colour, B goes to Random and C to G are skipped.
			colour = GeneralScript.Groups.A;
		}
		else if(colour == GeneralScript.Groups.A)
		{
			if(gridScript.groupColours.groupBColour == Common.LibraryColours.NONE) colour = GeneralScript.Groups.Random;
			else colour = GeneralScript.Groups.B;
		}
		else if(colour == GeneralScript.Groups.B)
		{
			if(gridScript.groupColours.groupCColour == Common.LibraryColours.NONE) colour = GeneralScript.Groups.Random;
			else colour = GeneralScript.Groups.C;
		}
		else if(colour == GeneralScript.Groups.C)
		{
			if(gridScript.groupColours.groupDColour == Common.LibraryColours.NONE) colour = GeneralScript.Groups.Random;
			else colour = GeneralScript.Groups.D;
		}
		else if(colour == GeneralScript.Groups.D)
		{
			if(gridScript.groupColours.groupEColour == Common.LibraryColours.NONE) colour = GeneralScript.Groups.Random;
			else colour = GeneralScript.Groups.E;
		}
		else if(colour == GeneralScript.Groups.E)
		{
			if(gridScript.groupColours.groupFColour == Common.LibraryColours.NONE) colour = GeneralScript.Groups.Random;
			else colour = GeneralScript.Groups.F;
		}
		else if(colour == GeneralScript.Groups.F)
		{
			if(gridScript.groupColours.groupGColour == Common.LibraryColours.NONE) colour = GeneralScript.Groups.Random;
			else colour = GeneralScript.Groups.G;
		}	
		else if(colour == GeneralScript.Groups.G)
		{
			colour = GeneralScript.Groups.Random;
		}
		else if(colour == GeneralScript.Groups.Random)
		{
			colour = GeneralScript.Groups.None;
		}
	
		// (-1,-1) marks a bubble that isn't placed in the grid. Only placed bubbles write into the
		// level data, which is indexed [row][column], so y comes first.
		if(positionInGrid != new Vector2(-1, -1))
		{
			int _y = (int) positionInGrid.y;
			int _x = (int) positionInGrid.x;
			level._Level.bubbles[_y].row[_x].gridItem.colour = colour;
		}

	// update the visual (for editor mode)
		if(colour == GeneralScript.Groups.A || colour == GeneralScript.Groups.None)
			UpdateBubbleColour(gridScript.groupColours.groupAColour);
		if(colour == GeneralScript.Groups.B)
			UpdateBubbleColour(gridScript.groupColours.groupBColour);
		if(colour == GeneralScript.Groups.C)
			UpdateBubbleColour(gridScript.groupColours.groupCColour);
		if(colour == GeneralScript.Groups.D)
			UpdateBubbleColour(gridScript.groupColours.groupDColour);
		if(colour == GeneralScript.Groups.E)
			UpdateBubbleColour(gridScript.groupColours.groupEColour);
		if(colour == GeneralScript.Groups.F)
			UpdateBubbleColour(gridScript.groupColours.groupFColour);
		if(colour == GeneralScript.Groups.G)
			UpdateBubbleColour(gridScript.groupColours.groupGColour);
		if(colour == GeneralScript.Groups.Random)
			UpdateBubbleColour(gridScript.groupColours.groupRandomColour);
	}

	/// <summary>
	/// None is painted with group A's colour, but UpdateBubbleColour returns early for None with a
	/// faded empty sprite, so that colour is never shown.
	/// </summary>
	public void CheckColour()
	{
	// update the visual (for editor mode)
		if(colour == GeneralScript.Groups.A || colour == GeneralScript.Groups.None)
			UpdateBubbleColour(gridScript.groupColours.groupAColour);
		if(colour == GeneralScript.Groups.B)
			UpdateBubbleColour(gridScript.groupColours.groupBColour);
		if(colour == GeneralScript.Groups.C)
			UpdateBubbleColour(gridScript.groupColours.groupCColour);
		if(colour == GeneralScript.Groups.D)
			UpdateBubbleColour(gridScript.groupColours.groupDColour);
		if(colour == GeneralScript.Groups.E)
			UpdateBubbleColour(gridScript.groupColours.groupEColour);
		if(colour == GeneralScript.Groups.F)
			UpdateBubbleColour(gridScript.groupColours.groupFColour);
		if(colour == GeneralScript.Groups.G)
			UpdateBubbleColour(gridScript.groupColours.groupGColour);
		if(colour == GeneralScript.Groups.Random)
			UpdateBubbleColour(gridScript.groupColours.groupRandomColour);
	}

	/// <summary>
	/// Steps the special by its enum integer and wraps from Arrow back to None, then repaints.
	/// </summary>
	public void CycleSpecial()
	{
		print("SPECIAL SELECTED");
	// How to cycle
		// Arrow is treated as the last special. Adding specials after it in the enum keeps them
		// out of the cycle.
		if(special == GeneralScript.Specials.Arrow) 
			special = GeneralScript.Specials.None;
		else
			special = (GeneralScript.Specials)((int)special+1);

	// don't allow for a no-colour bubble to have specials		
		if(colour == GeneralScript.Groups.None && gameObject.name != "Predef")
		{
			// Objects named Predef are exempt and may keep the None colour along with a special.
			colour = GeneralScript.Groups.A;
		}
		CheckColour();
	}

	/// <summary>
	/// Repainting after the reset also writes the cleared values into the Grid's gridList.
	/// </summary>
	public void ClearBubble()
	{
		colour = GeneralScript.Groups.None;
		special = GeneralScript.Specials.None;
		positional = GeneralScript.Positional.None;
		CheckColour();
	}

	/// <summary>
	/// Fixes the colour first, with the same Predef exemption, then steps the positional by its
	/// enum integer and wraps from chain back to None.
	/// </summary>
	public void CyclePositional()
	{
		// don't allow for a no-colour bubble to have specials		
		if(colour == GeneralScript.Groups.None && gameObject.name != "Predef")
		{
			colour = GeneralScript.Groups.A;
		}

		if(positional == GeneralScript.Positional.chain)
			positional = GeneralScript.Positional.None;
		else
			positional = (GeneralScript.Positional)((int)positional+1);

		CheckColour();
	}

	
	public void UpdateBubbleColour(Common.LibraryColours _colour)
	{
		// Looks up the asset pair for the library colour. The sprite is used in live preview and
		// the flat colour is used otherwise.
		Common commonLib = level.gameObject.GetComponent<Common>();
		Sprite _Bubble = commonLib.GetAssetsFromColour(_colour)._bubble;
		Color _Colour = commonLib.GetAssetsFromColour(_colour)._colour;

		// In flat mode the Random colour is drawn as black.
		if(_colour == Common.LibraryColours.Random)
		{
			_Colour = Color.black;
		}

			// Writes back only when the position lies within gridList's row count and that row's
			// length. Predef bubbles are never written.
			if(gameObject.name != "Predef" && positionInGrid.y < gridScript.gridList.Count && positionInGrid.x < gridScript.gridList[(int)positionInGrid.y].Count)
			{
				gridScript.gridList[(int)positionInGrid.y][(int)positionInGrid.x].colour = colour;
				gridScript.gridList[(int)positionInGrid.y][(int)positionInGrid.x].positional = positional;
				gridScript.gridList[(int)positionInGrid.y][(int)positionInGrid.x].special = special;
			}

		// Block bubbles (non-accessible)
		if(positionInGrid.y > gridScript.numberOfRows-1)
		{
			// Blocked rows are drawn dark and translucent with no label, and the rest of the
			// method is skipped.
			sprite.color = new Color(0,0,0,0.3f);
			txt.text = "";
			return;
		}
		// NO ids disable
		else if(colour == GeneralScript.Groups.None)
		{
			// A bubble with no colour is drawn almost invisible with the empty sprite and no
			// label.
			sprite.color = new Color(1f,1f,1f,0.1f);
			sprite.sprite = _null;
			txt.text = "";
			return;
		}

	// if this colour group has not yet been selected
		if(colour == GeneralScript.Groups.A && gridScript.groupColours.groupAColour == Common.LibraryColours.NONE) _error = true;
		else if(colour == GeneralScript.Groups.B && gridScript.groupColours.groupBColour == Common.LibraryColours.NONE) _error = true;
		else if(colour == GeneralScript.Groups.C && gridScript.groupColours.groupCColour == Common.LibraryColours.NONE) _error = true;
		else if(colour == GeneralScript.Groups.D && gridScript.groupColours.groupDColour == Common.LibraryColours.NONE) _error = true;
		else if(colour == GeneralScript.Groups.E && gridScript.groupColours.groupEColour == Common.LibraryColours.NONE) _error = true;
		else if(colour == GeneralScript.Groups.F && gridScript.groupColours.groupFColour == Common.LibraryColours.NONE) _error = true;
		else if(colour == GeneralScript.Groups.G && gridScript.groupColours.groupGColour == Common.LibraryColours.NONE) _error = true;
		else _error = false;

		// When the group has no colour, the sprite and label keep their last look, and only the
		// gizmo icon marks the problem.
		if(_error) return;


		// Live preview shows the full bubble sprite untinted. Otherwise the empty sprite is tinted
		// with the flat colour.
		if(gridScript.showLivePreview)
		{
			sprite.sprite = _Bubble;
			sprite.color = Color.white;
		}
		else
		{
			sprite.color = _Colour;
			sprite.sprite = _null;
		}
		
		
		// The label is the special's integer, followed by ":" and the positional's integer. For
		// example, special 2 with positional 1 gives "2:1", and a positional alone gives ":1".
		txt.text = "";
		if(special != GeneralScript.Specials.None)
		{
			txt.text = ((int)special).ToString();
		}
		else
		{
			txt.text = "";
		}

		if(positional != GeneralScript.Positional.None)
		{
			txt.text += ":" + ((int)positional).ToString();
		}
	}

	public void OnMouseHover()
	{
		print("hover");
	}

	void OnDrawGizmos()
	{
		// In live preview no gizmo is drawn. Otherwise a ring of radius 0.21 outlines the bubble,
		// plus the error icon when _error is set.
		if(gridScript.showLivePreview) return;
		Gizmos.color = new Color(0,0,0, 0.5f);
		Gizmos.DrawWireSphere(transform.position, 0.21f);

		if(_error) Gizmos.DrawIcon(transform.position, "error.png", true);
	}
}
