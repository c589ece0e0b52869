using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class QrTests {
	static void Scan(string code) {
		Object.FindObjectOfType<QRCodeDecodeController>().Scan(code);
		Engine.Run(1);
	}

	/// <summary>The secret tap code in the Bedroom opens the scanner.</summary>
	static void OpenScanner() {
		Start.Bedroom();
		var sequence = Object.FindObjectOfType<QRSequence>();
		foreach(int button in new[] { 1, 2, 1, 0, 1, 3, 0 }) sequence.Pressed(button);
		Engine.Run(2);
		Assert.Equal("QRScan", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AKnownCodesRewardsAreCreditedExactlyOnce() {
		OpenScanner();
		Scan("SWEET-START");
		Assert.True(CommonUI.Instance._rewardPrompt.gameObject.activeSelf);
		CommonUI.Instance.CloseRewardPrompt();
		Engine.Run(1);
		CommonUI.Instance.CloseRewardPrompt();
		Engine.Run(1);

		Assert.Equal(30, PlayerManager.Instance.Gummies);
		Assert.Equal(GlobalController.startingQuanPowerupA + 1, PlayerManager.Instance.StrawberryBlasts);
		PlayerManager.Instance.LoadPlayerData();
		Assert.Equal(30, PlayerManager.Instance.Gummies);
	}

	[Fact]
	public void ASpentCodeIsRefused() {
		OpenScanner();
		Scan("SWEET-POWER");
		for(int i = 0; i < 3; i++) { CommonUI.Instance.CloseRewardPrompt(); Engine.Run(1); }
		int starBlasts = PlayerManager.Instance.StarBlast;

		Scan("SWEET-POWER");

		Assert.Equal(starBlasts, PlayerManager.Instance.StarBlast);
		Assert.True(CommonUI.Instance._basicPrompt.activeSelf);
		Assert.False(CommonUI.Instance._rewardPrompt.gameObject.activeSelf);
	}
}
