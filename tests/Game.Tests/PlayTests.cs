using UnityEngine;
using Xunit;
using static GeneralScript.Groups;

/// <summary>
/// Chapter 0 level 0: row 0 is A A B B C C D D A A B, row 1 holds one D under the first pair, and the
/// shots come in the level's starting colours A, B, C, D, A, B, B.
/// </summary>
public class PlayTests {
	[Fact]
	public void AShotCompletingAPairPopsThreeScoresAndIsSpent() {
		Start.Level(0, 0);
		Assert.Equal(25, GameplayManager.Instance.GetRemainingBubbles());

		Start.Shoot(196, 1633);

		Assert.Equal(None, Start.Cell(0, 0));
		Assert.Equal(None, Start.Cell(0, 1));
		Assert.Equal(None, Start.Cell(1, 1));
		Assert.Equal(B, Start.Cell(0, 2));
		// The D under the pair hangs from nothing now, and drops.
		Assert.Equal(None, Start.Cell(1, 0));
		Assert.Equal(3 * GlobalController.BaseScore + GlobalController.DropScore, GeneralScript.Instance.GetScore());
		Assert.Equal(24, GameplayManager.Instance.GetRemainingBubbles());
	}
}

public class PlayRuleTests {
	[Fact]
	public void TwoOfAColourDoNotPop() {
		Start.Level(0, 0);
		Start.Shoot(540, 1400);
		Start.Shoot(982, 1633);

		Assert.Equal(B, Start.Cell(0, 10));
		Assert.Equal(B, Start.Cell(1, 9));
		// A plain shot stays a plain bubble on the board.
		Assert.Equal(GeneralScript.Specials.None, InGameGrid.Instance.gridList[1][9].special);
		Assert.Equal(0, GeneralScript.Instance.GetScore());
	}

	[Fact]
	public void AShotAtTheLeftWallBouncesToTheRightSide() {
		Start.Level(0, 0);
		Start.Shoot(0, 900);

		int landed = -1;
		for(int x = 0; x < InGameGrid.Instance.gridList[1].Count; x++) if(Start.Cell(1, x) == A) landed = x;
		Assert.True(landed >= 5, "the bubble stuck at row 1 x " + landed);
	}

	[Fact]
	public void TheLastShotMissingOpensTheContinuePrompt() {
		Start.LoseFirstLevel();

		Assert.Equal(0, GameplayManager.Instance.GetRemainingBubbles());
		Assert.False(GameplayManager.Instance.win);
		Assert.True(CommonUI.Instance._respawnPrompt.activeSelf);
	}

	[Fact]
	public void TappingTheThrowerSwapsTheActiveAndNextBubbles() {
		Start.Level(0, 0);
		var thrower = GameObject.Find("SelnorioHoldThrow").transform.position;
		Vector3 at = Camera.main.WorldToScreenPoint(thrower);
		Start.Shoot(at.x, at.y);

		Assert.Equal(B, SpawnScript.Instance.activeBubble.GetComponent<BubbleBaseScript>().colour);
		Assert.Equal(A, SpawnScript.Instance.nextBubble.GetComponent<BubbleBaseScript>().colour);
		Assert.Equal(25, GameplayManager.Instance.GetRemainingBubbles());
	}
}
