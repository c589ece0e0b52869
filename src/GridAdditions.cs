/*
 * Plays a jelly wobble around an impact cell of the bubble grid by punching nearby bubbles'
 * positions with iTween. Effects_JellyImpact runs a six-cell inner ring, then a twelve-cell outer
 * ring, around a (column, row) cell of InGameGrid's gridList, which is indexed [row][column]. Each
 * ring letter maps to a grid offset and a push direction, and odd rows shift one column for
 * neighbours one row away. A cell moves only if it is inside the grid, holds a bubble and is not a
 * Blocker, and an outer cell also needs a valid inner cell between it and the centre. Outer
 * bubbles move half as far as inner ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridAdditions : MonoBehaviour {

    //Jelly
    private static float _jellyAmount = 0.75f;
    /// <summary>
    /// Punch time in seconds for both rings; the inner push is scaled by _jellyAmount (0.75), the
    /// outer by half of it (0.375).
    /// </summary>
    private static float _jellySpeed = 1.2f;

    #region JellyImpact

    /// <summary>
    /// _location is a grid cell, not a world point: x is the column and y the row. Each ring cell
    /// is judged on its own, so order matters only for which tween starts first.
    /// </summary>
    public static void Effects_JellyImpact(Vector2 _location) {
        List<List<GridItem>> _grid = InGameGrid.Instance.gridList;

        FXInnerCircle( _grid, _location, "A");
        FXInnerCircle( _grid, _location, "B");
        FXInnerCircle( _grid, _location, "C");
        FXInnerCircle( _grid, _location, "D");
        FXInnerCircle( _grid, _location, "E");
        FXInnerCircle( _grid, _location, "F");

        FXOuterCircle(_grid, _location, "A");
        FXOuterCircle(_grid, _location, "B");
        FXOuterCircle(_grid, _location, "C");
        FXOuterCircle(_grid, _location, "D");
        FXOuterCircle(_grid, _location, "E");
        FXOuterCircle(_grid, _location, "F");
        FXOuterCircle(_grid, _location, "G");
        FXOuterCircle(_grid, _location, "H");
        FXOuterCircle(_grid, _location, "I");
        FXOuterCircle(_grid, _location, "J");
        FXOuterCircle(_grid, _location, "K");
        FXOuterCircle(_grid, _location, "L");
    }

    /// <summary>
    /// Column and row offsets of the six neighbours for an even row, with negative rows being the
    /// ones pushed upward. Odd rows add 1 to x for A, B, D and E, and an unknown letter gives (0,
    /// 0), the centre itself.
    /// </summary>
    static Vector2 InnerIntoVector(string _bubble) {
        if (_bubble == "A") return new Vector2(-1, -1);
        if (_bubble == "B") return new Vector2(0, -1);
        if (_bubble == "C") return new Vector2(1, 0);
        if (_bubble == "D") return new Vector2(0, 1);
        if (_bubble == "E") return new Vector2(-1, 1);
        if (_bubble == "F") return new Vector2(-1, 0);

        return new Vector2(0, 0);
    }

    /// <summary>
    /// The twelve cells two steps out, again for even rows; only D, F, J and L, one row away, get
    /// the odd-row shift, because rows two apart share parity.
    /// </summary>
    static Vector2 OuterIntoVector(string _bubble) {
        if (_bubble == "A") return new Vector2(-1, -2);
        if (_bubble == "B") return new Vector2(0, -2);
        if (_bubble == "C") return new Vector2(1, -2);
        if (_bubble == "D") return new Vector2(1, -1);
        if (_bubble == "E") return new Vector2(2, 0);
        if (_bubble == "F") return new Vector2(1, 1);
        if (_bubble == "G") return new Vector2(1, 2);
        if (_bubble == "H") return new Vector2(0, 2);
        if (_bubble == "I") return new Vector2(-1, 2);
        if (_bubble == "J") return new Vector2(-2, 1);
        if (_bubble == "K") return new Vector2(-2, 0);
        if (_bubble == "L") return new Vector2(-2, -1);

        return new Vector2(0, 0);
    }

    /// <summary>
    /// True only when the neighbour is inside the grid, holds an object and is not a Blocker;
    /// FXInnerCircle indexes the grid only after this passes.
    /// </summary>
    static bool IsInnerBubbleValid(List<List<GridItem>> _grid, Vector2 _c, string _b) {
        Vector2 _v = InnerIntoVector(_b);
        int _dx = (int)_v.x;
        int _dy = (int)_v.y;

        // A centre in row 0 or lower rejects every neighbour in another row, so only C and F can
        // pass there.
        if (_c.y <= 0 && _dy != 0) {
            return false;
        }

        int _letOdd = 0;
        // Example: centre (3, 5) is an odd row, so A at (-1, -1) becomes column 3 + (-1 + 1) = 3
        // in row 4; from centre (3, 4) it would be column 2 in row 3.
        if (_c.y % 2 != 0) {
            _letOdd = 1;
        }

        if (_dy == 0 || _dy == 2 || _dy == -2) {
            _letOdd = 0;
        }

        int _subX = (int)_c.x + (_dx + _letOdd);
        int _subY = (int)_c.y + _dy;

        if (_subY >= _grid.Count) {
            return false;
        }
        if (_subY < 0) {
            return false;
        }

        // Rows can differ in length, so the column is checked against the target row's own count.
        if (_subX >= _grid[_subY].Count) {
            return false;
        }
        if (_subX < 0) {
            return false;
        }

        if (_grid[_subY][_subX].obj == null) {
            return false;
        }
        GameObject _gridObj = _grid[_subY][_subX].obj;

        if(_gridObj == null) {
            return false;
        }

        if (_gridObj.GetComponent<BubbleBaseScript>().Special == GeneralScript.Specials.Blocker) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same checks as IsInnerBubbleValid minus the Blocker test, which FXOuterCircle applies
    /// itself; with the centre in row 0 or lower only E and K pass.
    /// </summary>
    static bool IsOuterBubbleValid(List<List<GridItem>> _grid, Vector2 _c, string _b) {
        Vector2 _v = OuterIntoVector(_b);
        int _dx = (int)_v.x;
        int _dy = (int)_v.y;

        //Test to verify Y isn't off the top of the grid
        if (_c.y <= 0 && _dy != 0) {
            return false;
        }

        int _letOdd = 0;
        if (_c.y % 2 != 0) {
            _letOdd = 1;
        }

        if (_dy == 0 || _dy == 2 || _dy == -2) {
            _letOdd = 0;
        }

        int _subX = (int)_c.x + (_dx + _letOdd);
        int _subY = (int)_c.y + _dy;

        if (_subY >= _grid.Count) {
            return false;
        }
        if (_subY < 0) {
            return false;
        }

        if (_subX >= _grid[_subY].Count) {
            return false;
        }
        if (_subX < 0) {
            return false;
        }

        if (_grid[_subY][_subX].obj == null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// World push directions matching each letter's grid offset, so bubbles are thrown away from
    /// the impact: A, up and left, gets (-0.33, 0.66). An unknown letter gives Vector3.one, but
    /// Effects_JellyImpact passes only A to F.
    /// </summary>
    static Vector3 InnerToTweenVector(string _b) {
        if (_b == "A")
            return new Vector3(-0.33f, 0.66f, 0);
        if (_b == "B")
            return new Vector3(0.33f, 0.66f, 0);
        if (_b == "C")
            return new Vector3(1f, 0, 0);
        if (_b == "D")
            return new Vector3(0.33f, -0.66f, 0);
        if (_b == "E")
            return new Vector3(-0.33f, -0.66f, 0);
        if (_b == "F")
            return new Vector3(-1f, 0, 0);

        return Vector3.one;
    }

    /// <summary>
    /// The same for the outer ring, where B and H, straight up and down, get pure vertical pushes;
    /// an unknown letter gives zero.
    /// </summary>
    static Vector3 OuterToTweenVector(string _b) {
        if (_b == "A")
            return new Vector3(-0.33f, 0.66f, 0);
        if (_b == "B")
            return new Vector3(0, 1, 0);
        if (_b == "C")
            return new Vector3(0.33f, 0.66f, 0);
        if (_b == "D")
            return new Vector3(0.66f, 0.33f, 0);
        if (_b == "E")
            return new Vector3(1f, 0, 0);
        if (_b == "F")
            return new Vector3(0.66f, -0.33f, 0);
        if (_b == "G")
            return new Vector3(0.33f, -0.66f, 0);
        if (_b == "H")
            return new Vector3(0, -1f, 0);
        if (_b == "I")
            return new Vector3(-0.33f, -0.66f, 0);
        if (_b == "J")
            return new Vector3(-0.66f, -0.33f, 0);
        if (_b == "K")
            return new Vector3(-1f, 0, 0);
        if (_b == "L")
            return new Vector3(-0.66f, 0.33f, 0);

        return Vector3.zero;
    }

    /// <summary>
    /// Works out the neighbour cell but checks it before indexing, so the lookup below stays in
    /// range.
    /// </summary>
    static void FXInnerCircle(List<List<GridItem>> _grid, Vector2 _c, string _b) {
        Vector2 _v = InnerIntoVector(_b);
        int _dx = (int)_v.x;
        int _dy = (int)_v.y;

        int _letOdd = 0;
        if (_c.y % 2 != 0) {
            _letOdd = 1;
        }

        // Inner offsets move at most one row, so zeroing only for dy 0 matches the validator's
        // parity rule.
        if (_dy == 0) {
            _letOdd = 0;
        }

        // Neighbour x,y co-ords
        int _subX = (int)_c.x + (_dx + _letOdd);
        int _subY = (int)_c.y + _dy;
        
        //Check valid
        if (IsInnerBubbleValid(_grid, _c, _b) == false) {
            return;
        }

        GameObject _go = _grid[_subY][_subX].obj;

        // The push is the letter's direction times 0.75, e.g. C gets (0.75, 0, 0) over 1.2
        // seconds.
        iTween.PunchPosition(_go, iTween.Hash("amount", InnerToTweenVector(_b) * _jellyAmount, "time", _jellySpeed, "name", _b));
    }

    static void FXOuterCircle(List<List<GridItem>> _grid, Vector2 _c, string _b) {
        Vector2 _v = OuterIntoVector(_b);
        int _dx = (int)_v.x;
        int _dy = (int)_v.y;

        int _letOdd = 0;
        if (_c.y % 2 != 0) {
            _letOdd = 1;
        }

        if (_dy == 0 || _dy == 2 || _dy == -2) {
            _letOdd = 0;
        }

        // Neighbour x,y co-ords
        int _subX = (int)_c.x + (_dx + _letOdd);
        int _subY = (int)_c.y + _dy;

        //Check valid
        if (IsOuterBubbleValid(_grid, _c, _b) == false) {
            return;
        }

        //Check inners
        if (_b == "A" && IsInnerBubbleValid(_grid, _c, "A") == false) {
            return;
        }
        if (_b == "B" && IsInnerBubbleValid(_grid, _c, "A") == false &&
            IsInnerBubbleValid(_grid, _c, "B") == false) {
            return;
        }
        if (_b == "C" && IsInnerBubbleValid(_grid, _c, "B") == false) {
            return;
        }
        if (_b == "D" && IsInnerBubbleValid(_grid, _c, "B") == false &&
            IsInnerBubbleValid(_grid, _c, "C") == false) {
            return;
        }
        if (_b == "E" && IsInnerBubbleValid(_grid, _c, "C") == false) {
            return;
        }
        if (_b == "F" && IsInnerBubbleValid(_grid, _c, "C") == false &&
            IsInnerBubbleValid(_grid, _c, "D") == false) {
            return;
        }
        if (_b == "G" && IsInnerBubbleValid(_grid, _c, "D") == false) {
            return;
        }
        if (_b == "H" && IsInnerBubbleValid(_grid, _c, "D") == false &&
            IsInnerBubbleValid(_grid, _c, "E") == false) {
            return;
        }
        if (_b == "I" && IsInnerBubbleValid(_grid, _c, "E") == false) {
            return;
        }
        if (_b == "J" && IsInnerBubbleValid(_grid, _c, "E") == false &&
            IsInnerBubbleValid(_grid, _c, "F") == false) {
            return;
        }
        if (_b == "K" && IsInnerBubbleValid(_grid, _c, "F") == false) {
            return;
        }
        if (_b == "L" && IsInnerBubbleValid(_grid, _c, "F") == false &&
            IsInnerBubbleValid(_grid, _c, "A") == false) {
            return;
        }

        GameObject _go = _grid[_subY][_subX].obj;
        if (_go == null) {
            return;
        }

        // Blockers are excluded here because IsOuterBubbleValid does not test for them.
        if (_go.GetComponent<BubbleBaseScript>().Special == GeneralScript.Specials.Blocker) {
            return;
        }

        // Outer push is half the inner one, e.g. E gets (0.375, 0, 0).
        iTween.PunchPosition(_go, iTween.Hash("amount", OuterToTweenVector(_b) * (_jellyAmount / 2), "time", _jellySpeed, "name", _b));
    }
    #endregion
}
