using UnityEngine;
using Xunit;

/// <summary>
/// Chapter 0 level 9: a clown boss on the boss cells at row 1 x 8 and x 0, each an A under a pair of A's.
/// It fires two bubbles each turn it is not hurt, and dies after two hits. The shots come B, A, A.
/// </summary>
public class BossTests {
	[Fact]
	public void TheBossDiesAfterItsHitsAndTheLevelIsWon() {
		Start.Level(0, 9);
		Engine.Run(3);

		Start.Shoot(540, 1400);
		Engine.Run(4);
		Start.Shoot(982, 1633);
		Engine.Run(4);
		Start.Shoot(196, 1633);
		Engine.Run(6);

		Assert.Equal(2, BossController.Instance.GetHealth());
		Assert.True(BossController.Instance.IsDead());
		Assert.True(GameplayManager.Instance.win);
	}
}

public class BossTurnRuleTests {
	static int Bubbles() {
		int count = 0;
		foreach(var row in InGameGrid.Instance.gridList) foreach(GridItem cell in row) if(cell.colour != GeneralScript.Groups.None) count++;
		return count;
	}

	[Fact]
	public void AnUnhurtTurnFiresTheWeaponAndAHitMovesTheBossToTheNextBossCell() {
		Start.Level(0, 9);
		Engine.Run(3);
		Assert.Equal(new Vector2(8, 1), BossController.Instance._bubble.positionInGrid);
		int before = Bubbles();

		// A B shot that pops nothing: the boss's turn adds two bubbles.
		Start.Shoot(540, 1400);
		Engine.Run(4);
		Assert.Equal(before + 1 + 2, Bubbles());

		// An A shot pops the boss's cell: hurt, it moves to the other boss cell.
		Start.Shoot(982, 1633);
		Engine.Run(4);
		Assert.Equal(1, BossController.Instance.GetHealth());
		Assert.Equal(new Vector2(0, 1), BossController.Instance._bubble.positionInGrid);
		Assert.Equal(GeneralScript.Positional.BossLocation, BossController.Instance._bubble.positional);
	}
}
