/*
 * Drives whole levels through the Start helpers and checks mode rules. Freeing every trapped fox
 * wins a level, and the rising foam holds during a freeze. Past the lowest row the foam ends the
 * level at the continue prompt, a paid continue sets it rising again, and the shop's extra shots
 * add ten.
 */
using UnityEngine;
using Xunit;

public class ModeTests {
	[Fact]
	public void ATrappedLevelIsWonByFreeingEveryFoxAndTheBarCountsThem() {
		// Chapter 2 level 2: a trapped A fox under the first pair, a trapped D fox under the D pair.
		Start.Level(2, 2);
		Assert.Equal(GeneralScript.GameMode.ReleaseAllTrapped, LevelManager.Instance.GameModeType);
		Assert.Equal(2, GeneralScript.Instance.TrappedBubbles.Count);

		Start.Shoot(196, 1633);
		Engine.Run(3);
		// The bar reads freed over total, so after the first shot frees the A fox it shows one of
		// the two foxes that TrappedBubbles counted.
		Assert.Equal("1/2", GameMenuUI.Instance._barReleaseText.text);
		Assert.False(GameplayManager.Instance.win);

		Start.Shoot(785, 1633);
		Engine.Run(4);
		Assert.True(GameplayManager.Instance.win);
	}
}

public class ModeRuleTests {
	[Fact]
	public void TheFoamRisesHoldsWhileFrozenAndEndsTheLevelPastTheLowestRow() {
		// Chapter 2 level 1: foam mode, twenty seconds to reach the top.
		Start.Level(2, 1);
		Transform foam = FoamScript.Instance.transform;
		float before = foam.position.y;
		Engine.Run(2);
		Assert.True(foam.position.y > before);

		Object.FindObjectOfType<ShopHandler>().StartFreeze(3);
		float frozen = foam.position.y;
		Engine.Run(2);
		Assert.Equal(frozen, foam.position.y, 3);

		// Twenty-five more seconds outlast both the three-second freeze and the level's twenty
		// seconds, so the foam has passed the lowest row.
		Engine.Run(25);
		Assert.False(GameplayManager.Instance.win);
		Assert.True(CommonUI.Instance._respawnPrompt.activeSelf);
	}

	[Fact]
	public void AContinueAfterTheFoamBringsItBack() {
		Start.Level(2, 1);
		Engine.Run(25);
		// Gummies are given only after the level is lost, just before the continue is confirmed.
		PlayerManager.Instance.Gummies = 20;

		CommonUI.Instance.OnCallback_ShowRespawnPrompt_Confirm();
		Engine.Run(1);
		float after = FoamScript.Instance.transform.position.y;
		Engine.Run(2);

		Assert.True(FoamScript.Instance.transform.position.y > after);
		// Twenty more seconds let the returned foam run its course again and reopen the prompt.
		Engine.Run(20);
		Assert.True(CommonUI.Instance._respawnPrompt.activeSelf);
	}

	[Fact]
	public void TheShopsExtraShotsAddTen() {
		Start.Level(0, 0);
		Object.FindObjectOfType<ShopHandler>().AddBubbles();
		// Chapter 0 level 0 starts with 25 shots, as PlayTests checks, so 35 means exactly ten
		// were added.
		Assert.Equal(35, GameplayManager.Instance.GetRemainingBubbles());
	}
}
