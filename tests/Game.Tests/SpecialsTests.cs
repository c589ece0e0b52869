using UnityEngine;
using Xunit;
using static GeneralScript.Groups;

/// <summary>
/// Chapter 1's levels 0 to 7 hold row 0 A A B B C C D D A A B and two specials in row 1, at x 2 and x 7,
/// where a shot at row 1 x 3 (screen 393, 1633) sticks beside the first.
/// </summary>
public class SpecialsTests {
	[Fact]
	public void ALineBubbleSetOffClearsItsRow() {
		Start.Level(1, 0);
		Assert.Equal(GeneralScript.Specials.WholeLine, InGameGrid.Instance.gridList[1][2].special);
		Assert.Equal(GeneralScript.Specials.SurroundingBubbles, InGameGrid.Instance.gridList[1][7].special);

		Start.Shoot(393, 1633);

		foreach(GridItem cell in InGameGrid.Instance.gridList[1]) Assert.Equal(None, cell.colour);
		Assert.Equal(GameplayManager._GamePhases.GunIdle, GameplayManager.Instance.GamePhase);
	}
}

public class SpecialsRuleTests {
	[Fact]
	public void TurnDrivenSpecialsChangeAtEachTurnsEnd() {
		Start.Level(1, 1);
		var switching = InGameGrid.Instance.gridList[1][2].script;
		var locking = InGameGrid.Instance.gridList[1][7].script;
		GeneralScript.Groups colour = switching.colour;
		bool matchable = locking.CanBeMatched;

		Start.Shoot(982, 1633);

		Assert.NotEqual(colour, switching.colour);
		Assert.NotEqual(matchable, locking.CanBeMatched);
	}

	[Fact]
	public void APoppedTurnDrivenSpecialNoLongerAnswersTheTurnsEnd() {
		Start.Level(1, 1);
		InGameGrid.Instance.gridList[1][7].script.PopBubble(GeneralScript.Specials.None, true, 1f);
		Engine.Run(2);

		Start.Shoot(982, 1633);

		Assert.Equal(GameplayManager._GamePhases.GunIdle, GameplayManager.Instance.GamePhase);
	}

	[Fact]
	public void CrackedIceMatchesAsABubbleOfItsColour() {
		// Chapter 1 level 6: an ice A at row 1 x 0 under the A pair; shots B, C, D, A.
		Start.Level(1, 6);
		Start.Shoot(196, 1633);
		Assert.Equal(A, Start.Cell(1, 0));
		Start.Shoot(491, 1633);
		Start.Shoot(687, 1633);

		Start.Shoot(49, 1550);

		Assert.Equal(None, Start.Cell(1, 0));
		Assert.Equal(None, Start.Cell(0, 0));
	}

	[Fact]
	public void AnAnchoredBubbleKeepsOneAnchorWhenItsColourIsCheckedAgain() {
		// Chapter 1 level 10: an anchored C at row 1 x 8.
		Start.Level(1, 10);
		InGameGrid.Instance.gridList[1][8].script.CheckColour();
		Engine.Step();

		Assert.Single(Object.FindObjectsOfType<AnchorGraphic>());
	}

	[Fact]
	public void APopDrivenSpecialHoldsTheTurnUntilItsEffectIsDone() {
		Start.Level(1, 0);
		Input.mousePosition = new Vector3(393, 1633);
		Input.SetButton(true);
		Engine.Step();
		Input.SetButton(false);

		bool held = false;
		for(int i = 0; i < 240 && !held; i++) {
			Engine.Step();
			held = GameplayManager.Instance._waitingBubblesQueue.Count > 0 && GameplayManager.Instance.GamePhase != GameplayManager._GamePhases.GunIdle;
		}
		Assert.True(held);

		Engine.Run(4);
		Assert.Empty(GameplayManager.Instance._waitingBubblesQueue);
		Assert.Equal(GameplayManager._GamePhases.GunIdle, GameplayManager.Instance.GamePhase);
	}
}
