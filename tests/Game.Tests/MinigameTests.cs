/*
 * Covers the two Bedroom minigames. The hook-a-duck stall spends a token on start and credits a
 * prize when a duck is caught. The spinner's landing slot is chosen before it spins. Prizes are
 * checked after reloading the save, so they must have been written and not only held in memory.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DuckTests {
	/// <summary>The stall from the Bedroom, with the given tokens.</summary>
	static void OpenStall(int tokens) {
		Start.Bedroom();
		PlayerManager.Instance.Tokens = tokens;
		// The tokens are saved before the stall scene loads, since the save is read again at each
		// scene load.
		PlayerManager.Instance.SavePlayerData();
		BedroomInput.Instance.Ducks();
		Engine.Run(1);
		Assert.Equal("HookADuck", SceneManager.GetActiveScene().name);
	}

	static int Prizes() {
		var save = PlayerManager.Instance._PlayerSaveData;
		// Most prizes raise this sum of six counters. A lives prize does not, which is why the
		// catch test also accepts full lives.
		return save.gummies + save.tokens + save.strawberryBlasts + save.starBlasts + save.lineBlasts + save.unicornBlasts;
	}

	[Fact]
	public void ACaughtDuckSpendsTheTokenAndCreditsItsPrize() {
		OpenStall(1);
		HookADuckGameManager.Instance.StartGame();
		Assert.Equal(0, PlayerManager.Instance.Tokens);
		int before = Prizes();

		// Let the rope out to the ducks' height, then wait for one to swim into the hook.
		Input.mousePosition = new Vector3(540, 900);
		Input.SetButton(true);
		Engine.Run(4.8f);
		Input.SetButton(false);
		Engine.Run(10);

		Assert.True(HookADuckGameManager.Instance.ended);
		Assert.True(HookADuckGameManager.Instance.prizeUI.activeSelf);
		Assert.Equal(MinigamePrizes.Instance.itemWon, HookADuckGameManager.Instance.prizeName.text);
		PlayerManager.Instance.LoadPlayerData();
		Assert.True(Prizes() > before || PlayerManager.Instance.Lives == GlobalController.livesMaximum);
	}

	[Fact]
	public void WithNoTokenTheGameDoesNotStart() {
		OpenStall(0);
		HookADuckGameManager.Instance.StartGame();

		Assert.False(HookADuckGameManager.Instance.tokenPaid);
		Assert.True(HookADuckGameManager.Instance.startMenu.activeSelf);
	}
}

public class SpinnerTests {
	[Fact]
	public void ASpinCreditsThePrizeOfTheSlotItLandsOn() {
		Start.Bedroom();
		var spinner = Object.FindObjectOfType<SpinnerManager>();
		// The slot is read before spinning because indexToLandOn is already set and decides the
		// prize.
		SpinnerPrizes landing = spinner.prizesToShow[spinner.indexToLandOn];
		int gummies = PlayerManager.Instance.Gummies, tokens = PlayerManager.Instance.Tokens;

		spinner.Spin();
		Engine.Run(20);

		PlayerManager.Instance.LoadPlayerData();
		// The slot's awardMethod string picks which counter should grow by its amount. Any other
		// method is expected to refill lives to the maximum.
		if(landing.awardMethod == "AwardGummies") Assert.Equal(gummies + landing.amount, PlayerManager.Instance.Gummies);
		else if(landing.awardMethod == "AwardTokens") Assert.Equal(tokens + landing.amount, PlayerManager.Instance.Tokens);
		else Assert.Equal(GlobalController.livesMaximum, PlayerManager.Instance.Lives);
	}

	[Fact]
	public void TheWheelRestsOnTheSlotItAwardsAfterASecondPressAndTwoNudges() {
		Start.Bedroom();
		var spinner = Object.FindObjectOfType<SpinnerManager>();
		// The landing slot counts as landed when its up axis is within 30 degrees of world up.
		bool Landed() { return Vector3.Angle(spinner.points[spinner.indexToLandOn].transform.up, Vector3.up) < 30; }

		// A second press one frame after the first, and then two nudges, must all still leave the
		// wheel on the chosen slot.
		spinner.Spin();
		Engine.Step();
		spinner.Spin();
		Engine.Run(20);
		Assert.True(Landed());

		spinner.Nudge();
		Engine.Run(3);
		spinner.Nudge();
		Engine.Run(3);
		Assert.True(Landed());
	}

	[Fact]
	public void SwitchingToThePremiumWheelRefillsEverySlotFromItsTiers() {
		Start.Bedroom();
		var spinner = Object.FindObjectOfType<SpinnerManager>();

		spinner.LoadPremiumSpinner();

		foreach(SpinnerPrizes prize in spinner.prizesToShow)
			Assert.True(spinner.tierTwoPrizes.Contains(prize) || spinner.tierThreePrizes.Contains(prize) || prize == spinner.prizesToShow[spinner.indexToLandOn], prize.name);
	}
}
