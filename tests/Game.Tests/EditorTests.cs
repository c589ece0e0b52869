/*
 * Opens the Editor scene in edit mode through the example scene builder and presses a cell's
 * colour cycle. It checks that the change reaches both the LevelManager's level data and the
 * Grid's cell list, and that nothing changes for a row past the grid's row count.
 */
using UnityEngine;
using Xunit;
using static GeneralScript.Groups;

public class EditorTests {
	/// <summary>The editor scene, opened in edit mode on chapter 0 level 0.</summary>
	static Grid OpenEditor() {
		TestHost.Fresh();
		GlobalController.activeChapter = -1;
		GlobalController.activeLvl = -1;
		Engine.EditMode = true;
		Engine.SceneBuilder = Example.Scenes.Build;
		Engine.LoadSceneNow("Editor");
		Engine.Step();
		return Object.FindObjectOfType<Grid>();
	}

	static BubbleScript Cell(int y, int x) { return GameObject.Find("Cell_" + y + "_" + x).GetComponent<BubbleScript>(); }
	static GridItem Data(int y, int x) { return GameObject.Find("LevelManager").GetComponent<LevelManager>()._Level.bubbles[y].row[x].gridItem; }

	[Fact]
	public void CyclingACellsColourChangesTheLevelData() {
		Grid grid = OpenEditor();
		Assert.Equal(None, Data(1, 3).colour);

		// The test expects two presses from None to land on B.
		Cell(1, 3).CycleColour();
		Cell(1, 3).CycleColour();

		Assert.Equal(B, Data(1, 3).colour);
		Assert.Equal(B, grid.gridList[1][3].colour);
	}

	[Fact]
	public void ARowPastTheLevelsRowsIsNotEdited() {
		Grid grid = OpenEditor();
		// With one row, row 1 lies past the level's rows, so the press must leave the level data
		// at None.
		grid.numberOfRows = 1;

		Cell(1, 3).CycleColour();

		Assert.Equal(None, Data(1, 3).colour);
	}
}
