/*
 * Checks buying through the shop and the lives prompt. BuyTenPack opens the shop and clicks the
 * ten-pack button, and the UnityPurchasing flag AnswerPaid decides whether the purchase comes back
 * paid. The flag is reset in finally so later tests start unpaid. With too few gummies, lives and
 * gummies stay as they are and the shop opens, and full lives are not bought again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests {
	static void BuyTenPack() {
		CommonUI.Instance.ShowShopPrompt();
		GameObject.Find("ShopPack_10").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
		// Four seconds let the purchase answer come back and be credited before the count is read.
		Engine.Run(4);
	}

	[Fact]
	public void AnUnpaidPackCreditsNothingAndAPaidOneCreditsItsGummiesOnce() {
		Start.Bedroom();
		try {
			BuyTenPack();
			Assert.Equal(0, PlayerManager.Instance.Gummies);

			UnityPurchasing.AnswerPaid = true;
			BuyTenPack();
		} finally { UnityPurchasing.AnswerPaid = false; }

		// One pack's worth after two clicks shows that the unpaid click credited nothing and the
		// paid one credited once.
		Assert.Equal(GlobalController.quanGummiesA, PlayerManager.Instance.Gummies);
		Assert.False(CommonUI.Instance._shopContainer.activeSelf);
		Assert.Contains(UnityEngine.Analytics.Analytics.Sent, e => e.name == "Purchases");
		PlayerManager.Instance.LoadPlayerData();
		Assert.Equal(GlobalController.quanGummiesA, PlayerManager.Instance.Gummies);
	}
}

public class LivesShopRuleTests {
	[Fact]
	public void TooFewGummiesForLivesOffersTheShop() {
		Start.Bedroom();
		// A life is lost first so the purchase is not refused for full lives, the case the next
		// test covers.
		LivesManager.Instance.LoseLife();
		PlayerManager.Instance.Gummies = GlobalController.livesCost - 1;

		CommonUI.Instance.ShowLivesPrompt();
		CommonUI.Instance.OnCallback_Lives_Purchase();
		CommonUI.Instance.OnCallback_ShowConfirmPrompt_Confirm();
		Engine.Run(1);

		Assert.Equal(GlobalController.livesMaximum - 1, PlayerManager.Instance.Lives);
		Assert.Equal(GlobalController.livesCost - 1, PlayerManager.Instance.Gummies);
		Assert.True(CommonUI.Instance._shopContainer.activeSelf);
	}

	[Fact]
	public void FullLivesAreNotBoughtAgain() {
		Start.Bedroom();
		PlayerManager.Instance.Gummies = 50;

		CommonUI.Instance.OnCallback_Lives_Purchase();

		Assert.Equal(50, PlayerManager.Instance.Gummies);
		Assert.True(CommonUI.Instance._basicPrompt.activeSelf);
	}
}
