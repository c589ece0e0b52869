/*
 * Answers queries about, and places bubbles in, the offset hexagonal grid stored in
 * InGameGrid.Instance.gridList, indexed [row][column] and addressed by Vector2 with x as column
 * and y as row. GetBubblesAroundPoint is the core neighbour table that most searches build on:
 * radius rings, same-colour flood fill, shared neighbours, empty attach slots and relocation
 * targets. FilterList narrows any slot list by whether the slot's colour is None. Many scans walk
 * upward from InGameGrid.Instance.lowestY through GeneralScript.Instance.RowsOnScreen further
 * rows, clamped at row 0, as the visible window. AddBubble and AddBubbleGameObject write slot data
 * and then create and configure the bubble object, so every method relies on those singletons
 * already being set up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member that does work is static and reads the InGameGrid, GeneralScript and
/// GameplayManager singletons, so a scene instance of this component is not needed to call them.
/// </summary>
public class GridHelpers : MonoBehaviour
{
	/// <summary>
	/// Empty means a slot whose colour is GeneralScript.Groups.None, Filled means any other colour,
	/// and All applies no test.
	/// </summary>
	public enum BubblesToGet { All, Empty, Filled }
	/// <summary>
	/// Result of GetPositionType; the Even and Odd variants follow the row parity, because odd rows
	/// are offset and end one column earlier.
	/// </summary>
	public enum PositionType { LeftCorner, RightCorner, LeftSideEven, RightSideEven, LeftSideOdd, RightSideOdd, MiddleEven, MiddleOdd, TopSide }
	/// <summary>
	/// Used by GetBubblesInRadiusFiltered: Empty and Full test slot colour, while Specials,
	/// Positionals and SpecialsAndPositionals keep only filled bubbles whose Special, positional or
	/// both are None.
	/// </summary>
	public enum FilterType { Specials, Empty, Full, Positionals, SpecialsAndPositionals}
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Classifies a slot in the order corner, side, top, middle, so a side test wins over the top
	/// test. Worked cases with BubblesPerRow 8: (0,0) is LeftCorner, (7,0) is RightCorner, (3,0) is
	/// TopSide, (0,4) is LeftSideEven, (6,3) is RightSideOdd because an odd row's last column is 8
	/// - 2 = 6.
	/// </summary>
	public static PositionType GetPositionType(Vector2 _loc)
	{
		// Casting truncates toward zero, so a fractional coordinate such as 2.9 is treated as row
		// 2.
		int row = (int)_loc.y;
		int column = (int)_loc.x;
		// for even numbered rows


		if (row % 2 == 0)
		{


			if (column == 0 && row == 0)
			{
				return PositionType.LeftCorner;
			}
			else if (column == GeneralScript.Instance.BubblesPerRow - 1 && row == 0)
			{
				return PositionType.RightCorner;
			}
			else if (column == 0)
			{
				return PositionType.LeftSideEven;
			}
			else if (column == GeneralScript.Instance.BubblesPerRow - 1)
			{
				return PositionType.RightSideEven;
			}
			else if (row == 0)
			{
				return PositionType.TopSide;
			}
			else
			{
				return PositionType.MiddleEven;
			}
		}
		else // for odd numbered rows
		{
			if (column == 0 && row == 0)
			{
				return PositionType.LeftCorner;
			}
			else if (column == GeneralScript.Instance.BubblesPerRow - 2 && row == 0)
			{
				return PositionType.RightCorner;
			}
			else if (column == 0)
			{
				return PositionType.LeftSideOdd;
			}
			else if (column == GeneralScript.Instance.BubblesPerRow - 2)
			{
				return PositionType.RightSideOdd;
			}
			else if (row == 0)
			{
				return PositionType.TopSide;
			}
			else
			{
				return PositionType.MiddleOdd;
			}
		}




	}
	/// <summary>
	/// Out-of-range coordinates make the List indexer throw, so callers test with IsInsideGrid
	/// first where the location may be outside the grid.
	/// </summary>
	public static bool IsEmpty(Vector2 _loc)
	{
		int column = (int)_loc.x;
		int row = (int)_loc.y;
		if (InGameGrid.Instance.gridList[row][column].colour == GeneralScript.Groups.None)
			return true;
		return false;
	}

    /// <summary>
    /// Builds rings by expanding every entry of the previous ring through GetBubblesAroundPoint,
    /// with no removal of repeats. For a middle slot and radius 2, ring one has 6 entries and ring
    /// two has 36, so the list holds 1 + 6 + 36 = 43 entries, including the centre several times. A
    /// radius of 0 or less skips the loop and gives the centre plus its neighbours.
    /// </summary>
    public static List<Vector2> GetBubblesInRadius(Vector2 _loc, int _radius, BubblesToGet _toGet)
    {
        List<List<Vector2>> _bubbleStorage = new List<List<Vector2>>();
        _bubbleStorage.Add(GetBubblesAroundPoint(_loc, BubblesToGet.All));

        // On this path the result is the neighbour list alone, without _loc, and the _toGet filter
        // is not applied.
        if (_radius == 1)
            return _bubbleStorage[0];

        // Ring i is made only from ring i - 1, so its size grows by roughly a factor of six per
        // step.
        for (int i = 1; i < _radius; i++)
        {
            _bubbleStorage.Add(new List<Vector2>());

            foreach(Vector2 _newLoc in _bubbleStorage[i-1])
            {
                foreach(Vector2 _returnValue in GetBubblesAroundPoint(_newLoc, BubblesToGet.All))
                {
                    _bubbleStorage[i].Add(_returnValue);
                }
            }
           


        }

        List<Vector2> _returnList = new List<Vector2>();
        // The centre always comes first, followed by the rings in order of distance.
        _returnList.Add(_loc);
        foreach (List<Vector2> _list in _bubbleStorage)
        {
            foreach (Vector2 _value in _list)
            {
                _returnList.Add(_value);
            }
        }

        if (_toGet == BubblesToGet.All)
            return _returnList;
        else
        {
            return FilterList(_returnList, _toGet);
        }



    }

    /// <summary>
    /// Duplicates from GetBubblesInRadius carry through, so the same slot can appear more than once
    /// in the result.
    /// </summary>
    public static List<Vector2> GetBubblesInRadiusFiltered(Vector2 _loc, int _radius, FilterType _filter)
    {
        List<Vector2> _bubbles = GetBubblesInRadius(_loc, _radius, BubblesToGet.All);
        List<Vector2> _returnList = new List<Vector2>();
        // Empty and Full return early through FilterList, and the _returnList built below is not
        // used for them.
        if (_filter == FilterType.Empty)
            return FilterList(_bubbles, BubblesToGet.Empty);
        else if (_filter == FilterType.Full)
            return FilterList(_bubbles, BubblesToGet.Filled);
        else
        {

            foreach (Vector2 _bubbleLoc in _bubbles)
            {
                // The three remaining filters only ever keep filled bubbles, since GetBubbleScript
                // is read only after the slot is known to hold a colour.
                if (!IsEmpty(_bubbleLoc))
                {

                    if (_filter == FilterType.Positionals)
                    {
                        if (GetBubbleScript(_bubbleLoc).positional == GeneralScript.Positional.None)
                            _returnList.Add(_bubbleLoc);
                    }
                    else if (_filter == FilterType.Specials)
                    {
                        if (GetBubbleScript(_bubbleLoc).Special == GeneralScript.Specials.None)
                            _returnList.Add(_bubbleLoc);
                    }
                    else if (_filter == FilterType.SpecialsAndPositionals)
                    {
                        if (GetBubbleScript(_bubbleLoc).Special == GeneralScript.Specials.None && GetBubbleScript(_bubbleLoc).positional == GeneralScript.Positional.None)
                            _returnList.Add(_bubbleLoc);
                    }
                }
            }

        }
        return _returnList;
    }

    /// <summary>
    /// Gathers each distinct colour of bubbles in the visible window that are not popping, use
    /// their colour and can be matched, then picks one.
    /// </summary>
    public static GeneralScript.Groups GetRandomGroupOnScreen()
    {

        // Window top is lowestY - RowsOnScreen clamped at 0; with lowestY 12 and RowsOnScreen 10
        // the scan covers rows 12 down to 2 inclusive, eleven rows, and with lowestY 5 it covers
        // rows 5 to 0.
        int _lowestY = (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen)) < 0 ? 0 : (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen));
        List<GeneralScript.Groups> _groups = new List<GeneralScript.Groups>();
        for (int j = InGameGrid.Instance.lowestY; j >= _lowestY; j--)
        {

            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {

                GridItem _item = InGameGrid.Instance.gridList[j][i];
                GeneralScript.Groups _col = _item.colour;

                // A filled slot is expected to have its script set, because the tests below read
                // it without a null check.
                if (_col != GeneralScript.Groups.None)
                { 
                if (_item.script.useColour == false)
                    continue;
                    if (_item.script.popping || !_item.script.useColour || !_item.script.CanBeMatched)
                        continue;

                    if (!_groups.Contains(_col))
                        _groups.Add(_col);

                }

            }
        }

        // With no eligible bubble on screen, the choice falls to
        // Common.Instance.GenerateRandomGroup instead of returning None.
        if (_groups.Count == 0)
            return Common.Instance.GenerateRandomGroup();

        // Each distinct colour has the same chance regardless of how many bubbles carry it.
        return _groups[RandomIndexFromList(_groups.Count)];
    }

    /// <summary>
    /// Same scan and eligibility tests as GetRandomGroupOnScreen, returning every distinct colour
    /// in the order first met from the lowest row upward; the list is empty when none qualify.
    /// </summary>
    public static List<GeneralScript.Groups> GetAllGroupsOnScreen()
    {

        int _lowestY = (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen)) < 0 ? 0 : (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen));
        List<GeneralScript.Groups> _groups = new List<GeneralScript.Groups>();
        for (int j = InGameGrid.Instance.lowestY; j >= _lowestY; j--)
        {

            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {

                GridItem _item = InGameGrid.Instance.gridList[j][i];
                GeneralScript.Groups _col = _item.colour;

                if (_col != GeneralScript.Groups.None)
                {
                    if (_item.script.popping || !_item.script.useColour || !_item.script.CanBeMatched)
                        continue;

                    if (!_groups.Contains(_col))
                        _groups.Add(_col);

                }

            }
        }
        return _groups;
    }
    /// <summary>
    /// Flood fill that gathers every slot connected to _loc through neighbours of the same colour
    /// that are not popping and use their colour. The start bubble's own popping and useColour
    /// flags are not checked, and an empty start gives an empty list.
    /// </summary>
    public static List<Vector2> ChainFromLoc(Vector2 _loc)
    {
        if (IsEmpty(_loc))
            return new List<Vector2>();

        // The chain colour comes from the start bubble's script, while neighbours are compared by
        // their slot colour through GetLocColour.
        GeneralScript.Groups _group = GetBubbleScript(_loc).colour;
        List<Vector2> _returnVal = new List<Vector2>();
        _returnVal.Add(_loc);
        foreach (Vector2 _tempLoc in GetBubblesAroundPoint(_loc, BubblesToGet.All))
        {

            // The immediate neighbours are distinct and never include _loc, so no Contains check
            // is needed in this first pass.
            if (GetLocColour(_tempLoc) == _group && !GetBubbleScript(_tempLoc).popping && GetBubbleScript(_tempLoc).useColour)
            {
                _returnVal.Add(_tempLoc);
            }

        }
        // Index 0 is the start, already expanded above; Count is re-read on every pass, so entries
        // appended during the loop are expanded as well and the fill ends only when no new slot is
        // added.
        for (int _i = 1; _i < _returnVal.Count; _i++)
        {
            foreach (Vector2 _tempLoc in GetBubblesAroundPoint(_returnVal[_i], BubblesToGet.All))
            {

                // The Contains test keeps each slot once and stops the fill from cycling back
                // through slots it has already reached.
                if (!_returnVal.Contains(_tempLoc) && GetLocColour(_tempLoc) == _group && !GetBubbleScript(_tempLoc).popping && GetBubbleScript(_tempLoc).useColour)
                {
                    _returnVal.Add(_tempLoc);
                }

            }
        }
        return _returnVal;
    }
    /// <summary>
    /// Reads the stored colour of a slot without bounds checks.
    /// </summary>
    public static GeneralScript.Groups GetLocColour(Vector2 _loc)
    {

        return InGameGrid.Instance.gridList[(int)_loc.y][(int)_loc.x].colour;
    }

    /// <summary>
    /// Returns the neighbours of a slot from a fixed table per position type. Even rows touch
    /// columns c - 1 and c in the rows above and below; odd rows touch c and c + 1. The order
    /// starts in the row above, then the right side, the row below and the left side, and
    /// FindNextEmptySlot relies on that order. Out-of-range input logs an error and gives an empty
    /// list.
    /// </summary>
    public static List<Vector2> GetBubblesAroundPoint(Vector2 positionInGrid, BubblesToGet _toGet)

    {
        // check if position is correct
        if (positionInGrid.x < 0 || positionInGrid.y < 0 || positionInGrid.y > InGameGrid.Instance.gridList.Count - 1 || positionInGrid.x > GeneralScript.Instance.BubblesPerRow - 1)
        {
            // The bound uses BubblesPerRow - 1 for both parities, so it does not reject the column
            // past the end of an odd row.
            Debug.LogError("Position does not exist in grid");
            return new List<Vector2>();

        }
        List<Vector2> locations = new List<Vector2>();
        locations.Clear();
        // Truncating casts, as in GetPositionType, so the table is chosen from whole row and
        // column numbers.
        int row = (int)positionInGrid.y;
        int column = (int)positionInGrid.x;

        // if row is even
        if (row % 2 == 0)
        {
            // if left corner
            if (column == 0 && row == 0)
			{
				// Top-left slot has only a right neighbour and the slot below it.
				locations.Add(new Vector2(column + 1, row));
				locations.Add(new Vector2(column, row + 1));
			}
			// if right corner
			else if (column == GeneralScript.Instance.BubblesPerRow - 1 && row == 0)
			{
				// Top-right slot of an even row: its only neighbours are at column - 1, in its own
				// row and the row below.
				locations.Add(new Vector2(column - 1, row + 1));
				locations.Add(new Vector2(column - 1, row));
			}
			// if it's on the left side of grid
			else if (column == 0)
			{
				// Column 0 of an even row has no column - 1, so only the slots above, to the right
				// and below remain.
				locations.Add(new Vector2(column, row - 1));
				locations.Add(new Vector2(column + 1, row));
				locations.Add(new Vector2(column, row + 1));
			}
			// if it's on the right side of grid
			else if (column == GeneralScript.Instance.BubblesPerRow - 1)
			{
				// Even row, last column c = BubblesPerRow - 1; odd rows end at BubblesPerRow - 2 =
				// c - 1, so every neighbour is at column c - 1.
				locations.Add(new Vector2(column - 1, row + 1));
				locations.Add(new Vector2(column - 1, row));
				locations.Add(new Vector2(column - 1, row - 1));
			}
			// if it's in the top of the grid
			else if (row == 0)
			{
				// Row 0 has no row above, leaving four neighbours.
				locations.Add(new Vector2(column + 1, row));
				locations.Add(new Vector2(column, row + 1));
				locations.Add(new Vector2(column - 1, row + 1));
				locations.Add(new Vector2(column - 1, row));
			}
			// we know that the other option is that it's in the middle so treat it as so
			else
			{
				// Full set of six for an even row: the row above and below each contribute columns
				// c and c - 1.
				locations.Add(new Vector2(column, row - 1));
				locations.Add(new Vector2(column + 1, row));
				locations.Add(new Vector2(column, row + 1));
				locations.Add(new Vector2(column - 1, row + 1));
				locations.Add(new Vector2(column - 1, row));
				locations.Add(new Vector2(column - 1, row - 1));
			}
        }

        // if row is odd
        else
        {
            // if left corner
            if (column == 0 && row == 0)
			{
				locations.Add(new Vector2(column + 1, row));
				locations.Add(new Vector2(column + 1, row + 1));
				locations.Add(new Vector2(column, row + 1));
			}
			// if right corner
			else if (column == GeneralScript.Instance.BubblesPerRow - 2 && row == 0)
			{
				locations.Add(new Vector2(column + 1, row + 1));
				locations.Add(new Vector2(column, row + 1));
				locations.Add(new Vector2(column - 1, row));

			}
			// if left side
			else if (column == 0)
			{
				// Odd rows are shifted, so column 0 still touches columns 0 and 1 in the rows
				// above and below; only the left neighbour is missing, giving five.
				locations.Add(new Vector2(column + 1, row - 1));
				locations.Add(new Vector2(column + 1, row));
				locations.Add(new Vector2(column + 1, row + 1));
				locations.Add(new Vector2(column, row + 1));
				locations.Add(new Vector2(column, row - 1));
			}
			// if right side
			else if (column == GeneralScript.Instance.BubblesPerRow - 2)
			{
				// Odd row at its last column, BubblesPerRow - 2: column + 1 still exists in the
				// even rows above and below but not in its own row, giving five neighbours.
				locations.Add(new Vector2(column + 1, row - 1));
				locations.Add(new Vector2(column + 1, row + 1));
				locations.Add(new Vector2(column, row + 1));
				locations.Add(new Vector2(column - 1, row));
				locations.Add(new Vector2(column, row - 1));
			}
			// if top
			else if (row == 0)
			{
				locations.Add(new Vector2(column + 1, row));
				locations.Add(new Vector2(column + 1, row + 1));
				locations.Add(new Vector2(column, row + 1));
				locations.Add(new Vector2(column - 1, row));

			}
			// if middle
			else
			{
				// Full set of six for an odd row: the row above and below each contribute columns
				// c and c + 1.
				locations.Add(new Vector2(column + 1, row - 1));
				locations.Add(new Vector2(column + 1, row));
				locations.Add(new Vector2(column + 1, row + 1));
				locations.Add(new Vector2(column, row + 1));
				locations.Add(new Vector2(column - 1, row));
				locations.Add(new Vector2(column, row - 1));

			}
        }


        // All returns the table unfiltered; Empty and Filled look up each slot's colour through
        // FilterList.
        if (_toGet == BubblesToGet.All)
			return locations;
		else
		{
			return FilterList(locations, _toGet);
		}

	}

    /// <summary>
    /// Same six offsets as the middle cases, with no edge handling or bounds check, so the result
    /// may hold negative columns, row -1 or positions past the end of a row; callers must test each
    /// entry with IsInsideGrid before indexing the grid.
    /// </summary>
    public static List<Vector2> GetBubblesAroundPointUnfiltered(Vector2 positionInGrid)
    {
        int row = (int)positionInGrid.y;
        int column = (int)positionInGrid.x;
        List<Vector2> nearbyLocations = new List<Vector2>();

        if (row % 2 == 0)
        {
            nearbyLocations.Add(new Vector2(column, row - 1));
            nearbyLocations.Add(new Vector2(column + 1, row));
            nearbyLocations.Add(new Vector2(column, row + 1));
            nearbyLocations.Add(new Vector2(column - 1, row + 1));
            nearbyLocations.Add(new Vector2(column - 1, row));
            nearbyLocations.Add(new Vector2(column - 1, row - 1));

        }
        else
        {
            nearbyLocations.Add(new Vector2(column + 1, row - 1));
            nearbyLocations.Add(new Vector2(column + 1, row));
            nearbyLocations.Add(new Vector2(column + 1, row + 1));
            nearbyLocations.Add(new Vector2(column, row + 1));
            nearbyLocations.Add(new Vector2(column - 1, row));
            nearbyLocations.Add(new Vector2(column, row - 1));
        }


        return nearbyLocations;

    }

    // returns random bubble that meets needed requirements, returns -1,-1 if no bubbles meet requirements
    public static Vector2 GetRandomBubble(BubblesToGet _toGet)
    {
        List<Vector2> _returnList = new List<Vector2>();
        // Same clamped visible window as GetRandomGroupOnScreen.
        int _lowestY = (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen)) < 0 ? 0 : (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen));
        for (int j = InGameGrid.Instance.lowestY; j >= _lowestY; j--)
        {

            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {
                // Colour None decides emptiness; All takes every slot of the window, including
                // empty ones.
                if (_toGet == BubblesToGet.Filled)
                {
                    if (InGameGrid.Instance.gridList[j][i].colour != GeneralScript.Groups.None)
                        _returnList.Add(new Vector2(i, j));
                }
                else if (_toGet == BubblesToGet.All)
                {
                    _returnList.Add(new Vector2(i, j));
                }
                else if (_toGet == BubblesToGet.Empty)
                {
                    if (InGameGrid.Instance.gridList[j][i].colour == GeneralScript.Groups.None)
                        _returnList.Add(new Vector2(i, j));
                }
            }
        }

        // The (-1,-1) result lies outside the grid, so callers can tell it apart from any real
        // slot.
        if (_returnList.Count == 0)
        {
            Debug.LogError("There are no bubbles to get");
            return new Vector2(-1, -1);
        }
        else
        {
            // The integer form of Random.Range excludes its upper bound, so the index lies in 0 to
            // Count - 1.
            return _returnList[Random.Range(0, _returnList.Count)];

        }
    }

    // returns the given amount of distinct random bubbles that meet needed requirements, or all of them if there are fewer
    public static List<Vector2> GetRandomBubble(BubblesToGet _toGet, int amount)
    {
        List<Vector2> _returnList = new List<Vector2>();
        // Candidate collection is identical to the single-result overload above.
        int _lowestY = (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen)) < 0 ? 0 : (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen));
        for (int j = InGameGrid.Instance.lowestY; j >= _lowestY; j--)
        {

            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {
                if (_toGet == BubblesToGet.Filled)
                {
                    if (InGameGrid.Instance.gridList[j][i].colour != GeneralScript.Groups.None)
                        _returnList.Add(new Vector2(i, j));
                }
                else if (_toGet == BubblesToGet.All)
                {
                    _returnList.Add(new Vector2(i, j));
                }
                else if (_toGet == BubblesToGet.Empty)
                {
                    if (InGameGrid.Instance.gridList[j][i].colour == GeneralScript.Groups.None)
                        _returnList.Add(new Vector2(i, j));
                }
            }
        }


        // With fewer candidates than requested, every candidate is returned in scan order rather
        // than shuffled.
        if (_returnList.Count < amount)
        {
            return _returnList;
        }

        List<Vector2> _returnVal = new List<Vector2>();
        // Draws with rejection of repeats; this ends because the candidates are distinct slots and
        // amount does not exceed their count here, though picks near the end may need many
        // retries. An amount of 0 or less gives an empty list.
        for (int i = 0; i < amount; i++)
        {
            Vector2 _loc = _returnList[Random.Range(0, _returnList.Count)];

            while (_returnVal.Contains(_loc))
            {
                _loc = _returnList[Random.Range(0, _returnList.Count)];
            }
            _returnVal.Add(_loc);
        }


        return _returnVal;

    }

    // gets location where a boss monster can be spawned
    public static Vector2 GetBossReplaceLoc(int belowY)
    {
        // Looks for filled slots with no positional and no special in rows lowestY down to belowY
        // inclusive, using slot data rather than the bubble scripts. If belowY is greater than
        // lowestY the loop never runs, and the fallback picks an empty attach slot through
        // GetRandomEmptySlotBelow.
        List<Vector2> _returnList = new List<Vector2>();
        for (int j = InGameGrid.Instance.lowestY; j >= belowY; j--)
        {

            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {

                if (InGameGrid.Instance.gridList[j][i].colour != GeneralScript.Groups.None && InGameGrid.Instance.gridList[j][i].positional == GeneralScript.Positional.None && InGameGrid.Instance.gridList[j][i].special == GeneralScript.Specials.None)
                {
                    _returnList.Add(new Vector2(i, j));
                }
            }



        }
        if (_returnList.Count == 0)
        {

            return GetRandomEmptySlotBelow(belowY);
        }
        return _returnList[Random.Range(0, _returnList.Count)];
    }
    /// <summary>
    /// Returns the slots in the next row down that touch _loc. Examples: (3,2) in an even row gives
    /// (2,3) and (3,3); (0,2) gives only (0,3); (3,1) in an odd row gives (3,2) and (4,2). The row
    /// below is not checked to exist.
    /// </summary>
    public static List<Vector2> GetAdjacentBubblesBelow(Vector2 _loc)
    {
        List<Vector2> _returnList = new List<Vector2>();
        if (_loc.x < 0 || _loc.y < 0 || _loc.y > InGameGrid.Instance.gridList.Count - 1 || _loc.x > GeneralScript.Instance.BubblesPerRow - 1)
        {
            Debug.LogError("Position does not exist in grid");
            return new List<Vector2>();

        }
        // Float modulo works here because grid coordinates are whole numbers.
        if (_loc.y % 2 == 0)
        {
            if (_loc.x == 0)
            {
                _returnList.Add(new Vector2(_loc.x, _loc.y + 1));
            }
            else if (_loc.x == InGameGrid.Instance.gridList[(int)_loc.y].Count - 1)
            {
                _returnList.Add(new Vector2(_loc.x - 1, _loc.y + 1));
            }
            else
            {
                _returnList.Add(new Vector2(_loc.x - 1, _loc.y + 1));
                _returnList.Add(new Vector2(_loc.x, _loc.y + 1));
            }
        }
        else
        {
            _returnList.Add(new Vector2(_loc.x, _loc.y + 1));
            _returnList.Add(new Vector2(_loc.x + 1, _loc.y + 1));


        }
        return _returnList;
    }
    /// <summary>
    /// The outer loop always runs over every row and the break leaves only the inner loop, so _y
    /// ends as the highest row index that holds any filled slot, or 0 if none do. It then returns
    /// the below-neighbours of every filled slot in that row without checking whether they are
    /// empty.
    /// </summary>
    public static List<Vector2> GetLowestEmptyLayer()
    {
        int _y = 0;
        for (int j = 0; j < InGameGrid.Instance.gridList.Count; j++)
        {

            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {
                if (InGameGrid.Instance.gridList[j][i].colour != GeneralScript.Groups.None)
                {
                    _y = j; break;
                }
            }
        }
        Debug.Log("LowestY " + _y);
        List<Vector2> _bubbles = new List<Vector2>();
        for (int i = 0; i < InGameGrid.Instance.gridList[_y].Count; i++)
        {
            if (InGameGrid.Instance.gridList[_y][i].colour != GeneralScript.Groups.None)
            {
                _bubbles.Add(new Vector2(i, _y));
            }
        }

        List<Vector2> locs = new List<Vector2>();
        // Below-neighbours are not de-duplicated: in even row 4, bubbles at columns 2 and 3 give
        // (1,5), (2,5), (2,5), (3,5).
        foreach (Vector2 _loc in _bubbles)
        {
            foreach (Vector2 newloc in GetAdjacentBubblesBelow(_loc))
            {
                locs.Add(newloc);
            }
        }
        return locs;
    }
    // gets all empty slots adjacent to at least one bubble slot
    public static List<Vector2> GetAllEmptySlots()
    {
        // Collects empty slots in the visible window that have at least one filled neighbour, that
        // is, the slots where a bubble could attach.
        int _lowestY = (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen)) < 0 ? 0 : (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen));
        List<Vector2> _returnList = new List<Vector2>();
        for (int j = InGameGrid.Instance.lowestY; j >= _lowestY; j--)
        {

            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {
                if (InGameGrid.Instance.gridList[j][i].colour == GeneralScript.Groups.None)
                {
                    if (GetBubblesAroundPoint(new Vector2(i, j), BubblesToGet.Filled).Count == 0)
                        continue;
                    _returnList.Add(new Vector2(i, j));
                }
            }
        }
        return _returnList;


    }
    // gets all empty slots adjacent to at least one bubble slot
    public static List<Vector2> GetAllEmptySlotsBelow(int _highest)
    {
        // Same attach-slot test, but starting one row past lowestY and going up to _highest
        // inclusive; the IsInsideGrid check runs only after the slot and its neighbours have
        // already been read.
        List<Vector2> _returnList = new List<Vector2>();
        for (int j = InGameGrid.Instance.lowestY+1; j >= _highest; j--)
        {

            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {
                if (InGameGrid.Instance.gridList[j][i].colour == GeneralScript.Groups.None)
                {
                    if (GetBubblesAroundPoint(new Vector2(i, j), BubblesToGet.Filled).Count == 0)
                        continue;
                    if (IsInsideGrid(new Vector2(i, j)))
                        _returnList.Add(new Vector2(i, j));
                }
            }
        }

        // Fallback scan of row lowestY alone; it can only find new slots when _highest is greater
        // than lowestY, since otherwise the first loop already covered that row with the same
        // test.
        int y = InGameGrid.Instance.lowestY;
        if (_returnList.Count == 0)
        {
            for (int i = 0; i < InGameGrid.Instance.gridList[y].Count; i++)
            {
                if (InGameGrid.Instance.gridList[y][i].colour == GeneralScript.Groups.None)
                {
                    if (GetBubblesAroundPoint(new Vector2(i, y), BubblesToGet.Filled).Count == 0)
                        continue;
                    _returnList.Add(new Vector2(i, y));
                }
            }
        }

        return _returnList;



    }

    /// <summary>
    /// Returns Vector2.zero when there is no attach slot in the window, unlike the (-1,-1) used by
    /// the other random pickers.
    /// </summary>
    public static Vector2 GetRandomEmptySlot()
    {
        List<Vector2> _allEmptySlots = GetAllEmptySlots();
        if (_allEmptySlots.Count == 0)
            return Vector2.zero;
        return _allEmptySlots[Random.Range(0, _allEmptySlots.Count)];
    }
    public static Vector2 GetRandomEmptySlotBelow(int y)
    {

        // When the first search is empty, the upper limit _y is lowered by one and the whole
        // search repeats. For example, y = 8 with nothing found tries 7, then 6, each call
        // scanning from lowestY + 1 up to the new limit.
        List<Vector2> _allEmptySlots = GetAllEmptySlotsBelow(y);
        if (_allEmptySlots.Count == 0)
        {

            Debug.LogError("No empty slots below");
            int _y = y;
            // Raises the upper limit one row at a time until a candidate appears. It gives (-1,-1)
            // when row 0 has been searched and held none.
            while (_allEmptySlots.Count == 0)
            {
                if (_y == 0)
                    return new Vector2(-1, -1);
                _y -= 1;
                _allEmptySlots = GetAllEmptySlotsBelow(_y);
            }
        }

          
            // Uniform choice among the candidates that were found.
            return _allEmptySlots[RandomIndexFromList(_allEmptySlots.Count)];

        
    }


    /// <summary>
    /// Returns the slots that are neighbours of both locations, in the order of _locOne's neighbour
    /// list. Both neighbour lists are already filtered by _toGet, so the second FilterList call
    /// keeps the same entries.
    /// </summary>
    public static List<Vector2> FindMutualLocations(Vector2 _locOne, Vector2 _locTwo, BubblesToGet _toGet)
    {
        List<Vector2> _locOneSurround = GridHelpers.GetBubblesAroundPoint(_locOne, _toGet);
        List<Vector2> _locTwoSurround = GridHelpers.GetBubblesAroundPoint(_locTwo, _toGet);
        List<Vector2> _returnList = new List<Vector2>();
        foreach (Vector2 _vector in _locOneSurround)
        {
            if (_locTwoSurround.Contains(_vector))
            {
                _returnList.Add(_vector);
            }
        }

        if (_toGet == BubblesToGet.All)
            return _returnList;
        else
        {
            return FilterList(_returnList, _toGet);
        }


    }
    /// <summary>
    /// For All the input list itself is returned, not a copy, so changes by the caller reach the
    /// original list. Other modes build a new list that keeps input order and any duplicates;
    /// coordinates must be inside the grid or the lookup throws.
    /// </summary>
    public static List<Vector2> FilterList(List<Vector2> _list, BubblesToGet _toGet)
    {
        List<Vector2> _returnList = new List<Vector2>();
        if (_toGet == BubblesToGet.All)
            return _list;
        if (_toGet == BubblesToGet.Empty)
        {
            foreach (Vector2 _loc in _list)
            {
                if (InGameGrid.Instance.gridList[(int)_loc.y][(int)_loc.x].colour == GeneralScript.Groups.None)
                {
                    _returnList.Add(_loc);
                }
            }
        }
        else if (_toGet == BubblesToGet.Filled)
        {
            foreach (Vector2 _loc in _list)
            {
                if (InGameGrid.Instance.gridList[(int)_loc.y][(int)_loc.x].colour != GeneralScript.Groups.None)
                {
                    _returnList.Add(_loc);
                }
            }
        }
        return _returnList;

    }
    /// <summary>
    /// Returns the first in-grid empty neighbour of _loc, scanning the neighbour table forward for
    /// direction 1 and backward for -1, or (-1,-1) if none is empty.
    /// </summary>
    public static Vector2 FindNextEmptySlot(Vector2 _loc, int direction)
    {
        // Any other value is forced to a sign: 5 becomes 1, while 0 and -3 become -1.
        if (direction != 1 && direction != -1)
        {
            direction = direction > 1 ? 1 : -1;
        }

        // GetBubblesAroundPoint's fixed order means forward and backward pick from opposite ends
        // of the same list, starting in the row above or on the left side respectively.
        List<Vector2> _aroundBubbles = GetBubblesAroundPoint(_loc, BubblesToGet.All);

        if (direction == 1)
        {
            for (int i = 0; i < _aroundBubbles.Count; i++)
            {

                // The row below a bottom slot can lie past the last row, so each entry is checked
                // before IsEmpty reads the grid.
                if (!IsInsideGrid(_aroundBubbles[i]))
                    continue;
                if (IsEmpty(_aroundBubbles[i]))
                {
                    
                    return _aroundBubbles[i];
                }
            }
        }
        else
        {
            for (int i = _aroundBubbles.Count - 1; i >= 0; i--)
            {
                if (!IsInsideGrid(_aroundBubbles[i]))
                    continue;
                if (IsEmpty(_aroundBubbles[i]))
                {
                    
                    return _aroundBubbles[i];

                }
            }


        }
       
        return new Vector2(-1, -1);


    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound, so the value ranges from 0 to _count - 1.
    /// </summary>
    public static int RandomIndexFromList(int _count)
    {
        return Random.Range(0, _count);

    }

    /// <summary>
    /// Writes colour, positional and special into the slot, and, when _addGameObject is true,
    /// creates the bubble object for it. The object gets the configured scale, the slot's world
    /// position and the grid as parent, and is stored in the slot. Its script then receives the
    /// grid position and slot data before Stick(false), CheckColour and GetSurroundingBubbles run,
    /// so those calls see the new values.
    /// </summary>
    public static void AddBubble(Vector2 _loc, GeneralScript.Groups _colour, GeneralScript.Positional _positional, GeneralScript.Specials _special, bool _addGameObject)
    {

        int _column = (int)_loc.x;
        int _row = (int)_loc.y;
        InGameGrid.Instance.gridList[_row][_column].colour = _colour;
        InGameGrid.Instance.gridList[_row][_column].positional = _positional;
        InGameGrid.Instance.gridList[_row][_column].special = _special;
        // Without _addGameObject only the slot data changes; AddBubbleGameObject can create the
        // object from that data later.
        if (!_addGameObject)
            return;
        else
        {
            GameObject _obj;
            if (_special != GeneralScript.Specials.None)
                _obj = GameObject.Instantiate(GeneralScript.Instance.specialBubbles[(int)_special]);
            else
                _obj = Instantiate(InGameGrid.Instance.emptyBubblePrefab);

            _obj.transform.localScale = new Vector3(GeneralScript.Instance.bubbleScale, GeneralScript.Instance.bubbleScale, GeneralScript.Instance.bubbleScale);


            _obj.transform.position = InGameGrid.Instance.gridList[_row][_column].location;



            // SetParent keeps the world position by default, so setting the position before
            // parenting still leaves the bubble on its slot.
            _obj.transform.SetParent(InGameGrid.Instance.transform);
            InGameGrid.Instance.gridList[_row][_column].obj = _obj;
            // The slot keeps both the object and its BubbleBaseScript, which GetBubbleScript and
            // the scans above read later.
            InGameGrid.Instance.gridList[_row][_column].script = _obj.GetComponent<BubbleBaseScript>();

            _obj.GetComponent<BubbleBaseScript>().positionInGrid = new Vector2(_column, _row);
            _obj.GetComponent<BubbleBaseScript>().colour = InGameGrid.Instance.gridList[_row][_column].colour;
            _obj.GetComponent<BubbleBaseScript>().Special = InGameGrid.Instance.gridList[_row][_column].special;
            _obj.GetComponent<BubbleBaseScript>().positional = InGameGrid.Instance.gridList[_row][_column].positional;
            _obj.GetComponent<BubbleBaseScript>().Stick(false);
            _obj.GetComponent<BubbleBaseScript>().CheckColour();

            _obj.GetComponent<BubbleBaseScript>().GetSurroundingBubbles();

        }


    }
    /// <summary>
    /// Shorthand for a plain bubble with no positional and no special.
    /// </summary>
    public static void AddBubble(Vector2 _loc, GeneralScript.Groups _colour, bool _addGameObject)
    {
        AddBubble(_loc, _colour, GeneralScript.Positional.None, GeneralScript.Specials.None, _addGameObject);

    }
    /// <summary>
    /// Adds game object to bubble based off currently set colour, special etc.
    /// </summary>
    /// <param name="_loc">where to add gameobject</param>
    public static void AddBubbleGameObject(Vector2 _loc)
    {
        // Creates the bubble object from data already written into the slot, with the same prefab
        // choice, scale, position and parenting as AddBubble.
        int _column = (int)_loc.x;
        int _row = (int)_loc.y;
        GameObject _obj;

        GridItem _gridItem = InGameGrid.Instance.gridList[_row][_column];

        if (_gridItem.special != GeneralScript.Specials.None)
            _obj = GameObject.Instantiate(GeneralScript.Instance.specialBubbles[(int)_gridItem.special]);
        else
            _obj = Instantiate(InGameGrid.Instance.emptyBubblePrefab);

        _obj.transform.localScale = new Vector3(GeneralScript.Instance.bubbleScale, GeneralScript.Instance.bubbleScale, GeneralScript.Instance.bubbleScale);


        _obj.transform.position = InGameGrid.Instance.gridList[_row][_column].location;



        _obj.transform.SetParent(InGameGrid.Instance.transform);
        // SetObj registers the object with the slot in place of the direct obj and script
        // assignments used by AddBubble.
        InGameGrid.Instance.gridList[_row][_column].SetObj(_obj);
        // Unlike AddBubble, Stick(false) runs here before the grid position, colour, special and
        // positional are copied into the script.
        _obj.GetComponent<BubbleBaseScript>().Stick(false);

        _obj.GetComponent<BubbleBaseScript>().positionInGrid = new Vector2(_column, _row);
        _obj.GetComponent<BubbleBaseScript>().colour = InGameGrid.Instance.gridList[_row][_column].colour;
        _obj.GetComponent<BubbleBaseScript>().Special = InGameGrid.Instance.gridList[_row][_column].special;
        _obj.GetComponent<BubbleBaseScript>().positional = InGameGrid.Instance.gridList[_row][_column].positional;
        _obj.GetComponent<BubbleBaseScript>().CheckColour();

        _obj.GetComponent<BubbleBaseScript>().GetSurroundingBubbles();

    }


    /// <summary>
    /// The &amp;&amp; chain reads gridList[(int)y] only once the row index is known to be in range,
    /// and it uses that row's own Count, so the shorter odd rows are bounded correctly.
    /// </summary>
    public static bool IsInsideGrid(Vector2 _loc)
    {
        if (_loc.x >= 0 && _loc.y >= 0 && _loc.y < InGameGrid.Instance.gridList.Count && _loc.x < InGameGrid.Instance.gridList[(int)_loc.y].Count)
            return true;
        else
            return false;
    }

    /// <summary>
    /// World position stored for the slot, used to place new bubbles and as the ray origin in
    /// GetBubblesInStar.
    /// </summary>
    public static Vector3 GetSlotWorldLoc(Vector2 _loc)
    {
        return InGameGrid.Instance.gridList[(int)_loc.y][(int)_loc.x].location;
    }
    /// <summary>
    /// Returns the slot's stored script with no bounds or null check; empty slots may give null,
    /// which callers test before use.
    /// </summary>
    public static BubbleBaseScript GetBubbleScript(Vector2 _loc)
    {

        return InGameGrid.Instance.gridList[(int)_loc.y][(int)_loc.x].script;
    }


    public static GameObject GetBubbleObj(Vector2 _loc)
    {
        if (InGameGrid.Instance.gridList[(int)_loc.y][(int)_loc.x].obj != null)
            return InGameGrid.Instance.gridList[(int)_loc.y][(int)_loc.x].obj;
        else
            return null;
    }
    /// <summary>
    /// Casts four rays of length 100 from the slot's world position, 30 degrees either side of
    /// straight up and straight down, and collects the grid position of every hit bubble inside the
    /// visible window. Every slot in the centre's row that holds an object is added as well.
    /// Repeats are not removed, so a slot can appear more than once.
    /// </summary>
    public static List<Vector2> GetBubblesInStar(Vector2 _centerLoc)
    {
        List<Vector2> _returnList = new List<Vector2>();
        RaycastHit2D[] hitBubbles;
        // The mask sets bits 8 and 2 and is then inverted, so the rays hit every layer except
        // those two.
        int layer = (1 << 8) | (1 << 2);
        layer = ~layer;
        // RotateVector((0,1), -30) gives (0.5, 0.866), leaning right; +30 gives (-0.5, 0.866),
        // leaning left.
        Vector2 _topRightArrowVector = RotateVector(new Vector2(0, 1), -30);
        Vector2 _topLeftArrowVector = RotateVector(new Vector2(0, 1), 30);
        Vector2 _bottomRightVector = RotateVector(new Vector2(0, -1), -30);
        Vector2 _bottomLeftVector = RotateVector(new Vector2(0, -1), 30);

        /// TopRight
        hitBubbles = Physics2D.RaycastAll(GetSlotWorldLoc(_centerLoc), _topRightArrowVector, 100, layer);


        foreach (RaycastHit2D _hit in hitBubbles)
        {
            // Hits without a BubbleBaseScript are skipped.
            if (_hit.transform.GetComponent<BubbleBaseScript>())
            {
                BubbleBaseScript _script = _hit.transform.GetComponent<BubbleBaseScript>();
                // Grid y values are whole numbers, so y > lowestY - RowsOnScreen - 1 means y >=
                // lowestY - RowsOnScreen; with lowestY 12 and RowsOnScreen 10, rows 2 and below
                // qualify.
                if (_script.positionInGrid.y > InGameGrid.Instance.lowestY - GeneralScript.Instance.RowsOnScreen - 1)
                    _returnList.Add(_script.positionInGrid);
            }
        }

        /// TopLeft
        hitBubbles = Physics2D.RaycastAll(GetSlotWorldLoc(_centerLoc), _topLeftArrowVector, 100, layer);
        foreach (RaycastHit2D _hit in hitBubbles)
        {
            if (_hit.transform.GetComponent<BubbleBaseScript>())
            {
                BubbleBaseScript _script = _hit.transform.GetComponent<BubbleBaseScript>();
                if (_script.positionInGrid.y > InGameGrid.Instance.lowestY - GeneralScript.Instance.RowsOnScreen - 1)
                    _returnList.Add(_script.positionInGrid);

            }
        }
        /// BottomRight
        hitBubbles = Physics2D.RaycastAll(GetSlotWorldLoc(_centerLoc), _bottomRightVector, 100, layer);
        foreach (RaycastHit2D _hit in hitBubbles)
        {
            if (_hit.transform.GetComponent<BubbleBaseScript>())
            {
                BubbleBaseScript _script = _hit.transform.GetComponent<BubbleBaseScript>();
                if (_script.positionInGrid.y > InGameGrid.Instance.lowestY - GeneralScript.Instance.RowsOnScreen - 1)
                    _returnList.Add(_script.positionInGrid);
            }
        }
        /// BottomLeft
        hitBubbles = Physics2D.RaycastAll(GetSlotWorldLoc(_centerLoc), _bottomLeftVector, 100, layer);
        foreach (RaycastHit2D _hit in hitBubbles)
        {
            if (_hit.transform.GetComponent<BubbleBaseScript>())
            {
                BubbleBaseScript _script = _hit.transform.GetComponent<BubbleBaseScript>();
                if (_script.positionInGrid.y > InGameGrid.Instance.lowestY - GeneralScript.Instance.RowsOnScreen - 1)
                    _returnList.Add(_script.positionInGrid);
            }
        }
        // The full row of the centre is added, which covers the horizontal line that the four
        // diagonal rays leave out.
        for (int i = 0; i < InGameGrid.Instance.gridList[(int)_centerLoc.y].Count; i++)
        {
            if (InGameGrid.Instance.gridList[(int)_centerLoc.y][i].obj)
                _returnList.Add(new Vector2(i, (int)_centerLoc.y));
        }

        return _returnList;


    }
    /// <summary>
    /// Rotates vector by given angle in degrees.
    /// </summary>
    /// <param name="original">Vector to rotate</param>
    /// <param name="angle">Angle in degrees</param>
    /// <returns></returns>
    public static Vector2 RotateVector(Vector2 original, float angle)
    {

        // Standard 2D rotation with the angle converted from degrees to radians, so positive
        // angles turn counterclockwise.
        float rotatedX = original.x * Mathf.Cos(angle * Mathf.PI / 180) - original.y * Mathf.Sin(angle * Mathf.PI / 180);
        float rotatedY = original.x * Mathf.Sin(angle * Mathf.PI / 180) + original.y * Mathf.Cos(angle * Mathf.PI / 180);
        return new Vector2(rotatedX, rotatedY);
    }
    /// <summary>
    /// Forwards straight to GetBubblesInUnicornOrdered.
    /// </summary>
    public static List<Vector2> GetBubblesInUnicorn(Vector2 _centerLoc)
    {
        return GetBubblesInUnicornOrdered(_centerLoc);
    }
    
    /// <summary>
    /// Walks from _loc.y toward row 0, stopping at the window top, lowestY - RowsOnScreen, or at 0,
    /// taking one slot in rows at even distance and two slots in rows at odd distance. It then
    /// keeps only the filled ones, including _loc itself when filled.
    /// </summary>
    public static List<Vector2> GetBubblesInUnicornOrdered(Vector2 _loc)
    {
        int _currY = (int)_loc.y;
        List<Vector2> _returnList = new List<Vector2>();
        bool _alternate = false;
        while (_currY >= (InGameGrid.Instance.lowestY - GeneralScript.Instance.RowsOnScreen) && _currY >= 0)
        {
            // Parity comes from the start row, which with the alternate flag selects the
            // neighbouring pair: even starts use columns x - 1 and x, odd starts use x and x + 1.
            // Starting at (4,6) gives (4,6), (3,5), (4,5), (4,4), (3,3), (4,3), and so on.
            if (_loc.y % 2 == 0)
            {
                if (!_alternate)
                {
                    if (IsInsideGrid(new Vector2(_loc.x, _currY)))
                        _returnList.Add(new Vector2(_loc.x, _currY));
                }
                else
                {
                    if (IsInsideGrid(new Vector2(_loc.x - 1, _currY)))
                        _returnList.Add(new Vector2(_loc.x - 1, _currY));

                    if (IsInsideGrid(new Vector2(_loc.x, _currY)))
                        _returnList.Add(new Vector2(_loc.x, _currY));
                }
                _currY = _currY - 1;
                _alternate = !_alternate;

            }
            else
            {
                if (!_alternate)
                {
                    if (IsInsideGrid(new Vector2(_loc.x, _currY)))
                        _returnList.Add(new Vector2(_loc.x, _currY));
                }
                else
                {
                    if (IsInsideGrid(new Vector2(_loc.x, _currY)))
                        _returnList.Add(new Vector2(_loc.x, _currY));
                    if (IsInsideGrid(new Vector2(_loc.x + 1, _currY)))
                        _returnList.Add(new Vector2(_loc.x + 1, _currY));
                }
                _currY = _currY - 1;
                _alternate = !_alternate;

            }
        }

        List<Vector2> _finalList = new List<Vector2>();
        foreach (Vector2 _v in _returnList)
        {
            if (!GridHelpers.IsEmpty(_v))
            {
                _finalList.Add(_v);
            }
        }

        return _finalList;

    }

    public static void ReplaceWithSpecial(GeneralScript.Specials _special)
    {

    }

    /// <summary>
    /// Picks empty slots where a bubble can be relocated, anchored on filled, non-popping bubbles
    /// listed in GameplayManager.Instance.dropped, other than _base's own slot. Empty neighbours of
    /// same-colour anchors come first, then those of other-colour anchors, and finally empty
    /// neighbours of the _toExclude slots themselves. Slots in _toExclude are never returned, and
    /// the result may be empty.
    /// </summary>
    public static List<Vector2> ReturnPossibleRelocatePoints(BubbleBaseScript _base, List<Vector2> _toExclude)
    {
        List<Vector2> _returnList = new List<Vector2>();
        List<Vector2> _sameColour = new List<Vector2>();
        List<Vector2> _diffColour = new List<Vector2>();
        int _lowestY = (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen)) < 0 ? 0 : (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen));

        // First pass scans from one row past lowestY up to the clamped window top.
        for (int j = (InGameGrid.Instance.lowestY + 1); j >= _lowestY; j--)
        {
            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {
                // Only filled slots listed in dropped count as anchors, and the popping check
                // reads the script after the slot is known to be filled.
                if (!IsEmpty(new Vector2(i, j)))
                {
                    if (GameplayManager.Instance.dropped.Contains(new Vector2(i, j)))
                    {
                        if (!GetBubbleScript(new Vector2(i, j)).popping && _base.positionInGrid != new Vector2(i, j))
                        {
                            if (GetBubbleScript(new Vector2(i, j)).colour == _base.colour)
                            {
                                if (!_sameColour.Contains(new Vector2(i, j)))
                                    _sameColour.Add(new Vector2(i, j));
                            }
                            else
                            {
                                if (!_diffColour.Contains(new Vector2(i, j)))
                                    _diffColour.Add(new Vector2(i, j));
                            }
                        }
                    }
                }


            }

        }


        Debug.LogWarning("Same " + _sameColour.Count + " Diff " + _diffColour.Count);
        if (_sameColour.Count == 0 && _diffColour.Count == 0)
        {

            // Widens the search upward toward row 0; the loop condition is re-read each row, so it
            // stops after the first row that yields any anchor. Its first two rows repeat rows of
            // the first pass, so new anchors can only appear from _lowestY - 1 upward.
            for (int j = (_lowestY + 1); _sameColour.Count == 0 && _diffColour.Count == 0 && j >= 0; j--)
            {
                for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
                {
                    if (!IsEmpty(new Vector2(i, j)))
                    {
                        if (GameplayManager.Instance.dropped.Contains(new Vector2(i, j)))
                        {
                            if (!GetBubbleScript(new Vector2(i, j)).popping && _base.positionInGrid != new Vector2(i, j))
                            {
                                if (GetBubbleScript(new Vector2(i, j)).colour == _base.colour)
                                {
                                    if (!_sameColour.Contains(new Vector2(i, j)))
                                        _sameColour.Add(new Vector2(i, j));
                                }
                                else
                                {
                                    if (!_diffColour.Contains(new Vector2(i, j)))
                                        _diffColour.Add(new Vector2(i, j));
                                }
                            }
                        }

                    }
                }
            }
        }

        // No anchor anywhere in the grid gives an empty result.
        if (_sameColour.Count == 0 && _diffColour.Count == 0)
        {
            // No bubbles on screen, Panic!?
            return new List<Vector2>();
        }

        // Same-colour anchors are tried first and their slots are returned on their own when any
        // exist.
        if (_sameColour.Count > 0)
        {
            foreach (Vector2 _loc in _sameColour)
            {
                if (GetBubblesAroundPoint(_loc, BubblesToGet.Empty).Count > 0)
                {
                    foreach (Vector2 _vect in GetBubblesAroundPoint(_loc, BubblesToGet.Empty))
                    {
                        if (!_toExclude.Contains(_vect))
                        {
                            if (!_returnList.Contains(_vect))
                                _returnList.Add(_vect);
                        }
                    }
                }
            }
            if (_returnList.Count > 0)
                return _returnList;

        }
        // Reached with _returnList still empty, because a non-empty same-colour result has already
        // returned.
        if (_diffColour.Count > 0)
        {
            foreach (Vector2 _loc in _diffColour)
            {
                if (GetBubblesAroundPoint(_loc, BubblesToGet.Empty).Count > 0)
                {
                    foreach (Vector2 _vect in GetBubblesAroundPoint(_loc, BubblesToGet.Empty))
                    {
                        if (!_toExclude.Contains(_vect))
                        {
                            if (!_returnList.Contains(_vect))
                                _returnList.Add(_vect);
                        }
                    }
                }
            }

        }
        if (_returnList.Count > 0)
            return _returnList;

        // Last resort: empty neighbours of the excluded slots, so a slot next to one of them can
        // still be offered.
        foreach (Vector2 _loc in _toExclude)
        {
            foreach (Vector2 _vect in GetBubblesAroundPoint(_loc, BubblesToGet.Empty))
            {
                if (!_toExclude.Contains(_vect))
                {
                    if (!_returnList.Contains(_vect))
                        _returnList.Add(_vect);
                }
            }
        }
        return _returnList;

    }
	/// <summary>
	/// returns the y of the row at the cannon (top of screen)
	/// </summary>
	public static int TopOfScreenY
    {
        get
        {
            // Same clamped expression that the scans above compute inline: lowestY 12 and
            // RowsOnScreen 10 give 2, while lowestY 5 gives 0.
            return (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen)) < 0 ? 0 : (InGameGrid.Instance.lowestY - (GeneralScript.Instance.RowsOnScreen));
        }


    }

    /// <summary>
    /// Calls Drop on every slot holding a script in rows 0 through lowestY + 2 inclusive, which
    /// requires gridList to have at least lowestY + 3 rows.
    /// </summary>
    public static void DropAllBubbles()
    {
        for (int j = 0; j < InGameGrid.Instance.lowestY + 3; j++)
        {
            for (int i = 0; i < InGameGrid.Instance.gridList[j].Count; i++)
            {
                // Unity's bool conversion of a component is false for null and for destroyed
                // objects, so empty slots are skipped.
                if (GetBubbleScript(new Vector2(i, j)))
                {
                    GetBubbleScript(new Vector2(i, j)).Drop();
                }
            }
        }
    }
}
