/*
 * Checks the powerup flow through PowerupUI and CommonUI. A chosen cupcake beam clears the row its
 * shot lands in, and the spent count is what the save reloads. Buying with enough gummies takes
 * the cost and grants the quantity, while too few gummies leave the counts and open the shop.
 * Closing a shop reached from the four-powerup prompt returns to that prompt.
 */
using UnityEngine;
using Xunit;
using static GeneralScript.Groups;

public class PowerupTests {
	/// <summary>
	/// Selects the powerup by its button's scene object, then runs a second so the switch is in
	/// place before the next assertion.
	/// </summary>
	static void Choose(string button) {
		PowerupUI.Instance.SwitchToPowerup(GameObject.Find(button));
		Engine.Run(1);
	}

	[Fact]
	public void ACupcakeBeamClearsTheRowItLandsInAndSpendsOne() {
		Start.Level(0, 0);
		PlayerManager.Instance.LineBlast = 1;
		Choose("PowerupC");
		Assert.Equal(GeneralScript.Powerups.Lineblast, SpawnScript.Instance.powerUp);

		// Straight up: it lands in row 1, far from the D at its left end.
		Start.Shoot(540, 1500);
		Engine.Run(3);

		Assert.Equal(None, Start.Cell(1, 0));
		Assert.Equal(A, Start.Cell(0, 0));
		Assert.Equal(0, PlayerManager.Instance.LineBlast);
		// Reading zero again after reloading the saved profile shows that the spend was written to
		// the save, not only held in memory.
		PlayerManager.Instance.LoadPlayerData();
		Assert.Equal(0, PlayerManager.Instance.LineBlast);
	}
}

public class PowerupPurchaseRuleTests {
	[Fact]
	public void WithNoneLeftGummiesBuyThem() {
		Start.Level(0, 0);
		PlayerManager.Instance.Gummies = 100;
		PowerupUI.Instance.SwitchToPowerup(GameObject.Find("PowerupA"));

		CommonUI.Instance.OnCallback_PowerupSingular_Purchase();
		Engine.Run(1);

		Assert.Equal(100 - GlobalController.costPowerupA, PlayerManager.Instance.Gummies);
		Assert.Equal(GlobalController.quanPowerupA, PlayerManager.Instance.StrawberryBlasts);
	}

	[Fact]
	public void WithTooFewGummiesNothingIsTakenAndTheShopIsOffered() {
		Start.Level(0, 0);
		PlayerManager.Instance.Gummies = GlobalController.costPowerupA - 1;
		PowerupUI.Instance.SwitchToPowerup(GameObject.Find("PowerupA"));

		CommonUI.Instance.OnCallback_PowerupSingular_Purchase();
		// Confirming the follow-up prompt is what opens the shop, and the counts below show the
		// failed purchase took nothing.
		CommonUI.Instance.OnCallback_ShowConfirmPrompt_Confirm();
		Engine.Run(1);

		Assert.Equal(GlobalController.costPowerupA - 1, PlayerManager.Instance.Gummies);
		Assert.Equal(0, PlayerManager.Instance.StrawberryBlasts);
		Assert.True(CommonUI.Instance._shopContainer.activeSelf);
	}

	[Fact]
	public void ClosingTheShopReopensThePromptOfAllFourItCameFrom() {
		Start.Level(0, 0);
		CommonUI.Instance.ShowPowerupPrompt();
		CommonUI.Instance.OnCallback_Powerup_MoreGummies_Confirm();
		Engine.Run(1);
		Assert.True(CommonUI.Instance._shopContainer.activeSelf);

		CommonUI.Instance.OnCallback_Shop_Close();
		Engine.Run(1);

		Assert.True(CommonUI.Instance._powerupContainer.activeSelf);
		// The single-powerup panel stays hidden, so the return goes to the prompt of all four
		// rather than to a singular one.
		Assert.False(CommonUI.Instance._powerupSingularContainer.activeSelf);
	}
}
