/*
 * Walks the Bedroom hub: the play button, the notification prompt, the chapter info prompt and its
 * reveal conversation, and the map's pedestals. It ends at the level info prompt that loads the
 * Levels scene. The rule tests check how pedestals and chapters unlock from saved progress, how
 * having no lives sends a pedestal click to the lives shop, and that a chapter's reveal plays only
 * on the first visit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HubTests {
	[Fact]
	public void FromPlayThroughAChapterAndItsMapToALevel() {
		Start.Bedroom();
		BedroomUI.Instance.ButtonPlayGame();
		// Confirming the notification prompt is expected to set the save's systemNotification flag
		// at once, before any frame runs.
		CommonUI.Instance.OnCallback_ShowConfirmPrompt_Confirm();
		Assert.True(PlayerManager.Instance._PlayerSaveData.systemNotification);
		Engine.Run(2);
		Assert.True(CommonUI.Instance._chapterInfoPromp.activeSelf);

		CommonUI.Instance.OnCallback_ChapterInfo_Play();
		// Eight frames cover the chapter's reveal up to its conversation. Proceeding past the
		// conversation records chapter 0 as the latest revealed map.
		Engine.Run(8);
		CommonUI.Instance.ProceedConversation();
		Engine.Run(1);
		Assert.Equal(0, PlayerManager.Instance._PlayerSaveData.latestMapReveal);

		Start.Named<LevelSelectionButton>("Level_0_0").OnClick();
		Assert.True(CommonUI.Instance._levelInfoPromp.activeSelf);
		CommonUI.Instance.OnCallback_LevelInfo_Play();
		Engine.Run(3);
		Assert.Equal("Levels", SceneManager.GetActiveScene().name);
		Assert.Equal(0, LevelManager.Instance.GetCurrentChapterLevel().level);
	}
}

public class HubRuleTests {
	/// <summary>
	/// One Step after opening lets the map run a frame before its pedestals are looked up by name.
	/// </summary>
	static void OpenMap(int chapter) {
		BedroomUI.Instance.LevelWindowOpenOverride(chapter);
		Engine.Step();
	}

	[Fact]
	public void DecliningNotificationsStartsNoneAndGoesOnToTheChapter() {
		Start.Bedroom();
		var logged = new System.Text.StringBuilder();
		var output = Debug.Output;
		// Every message is collected, so the check below can show that declining notifications
		// never logs the OneSignal start-up line.
		Debug.Output = (type, message) => logged.AppendLine(message);
		try {
			BedroomUI.Instance.ButtonPlayGame();
			CommonUI.Instance.OnCallback_ShowConfirmPrompt_Close();
			Engine.Run(2);
			// The save is read again at each scene load.
			PlayerManager.Instance.LoadPlayerData();
		} finally {
			Debug.Output = output;
		}

		Assert.DoesNotContain("[OneSignal] initialised", logged.ToString());
		Assert.True(CommonUI.Instance._chapterInfoPromp.activeSelf);
	}

	[Fact]
	public void APedestalOpensWhenTheLevelBeforeHasStars() {
		Start.Bedroom();
		// One star on level 0 should open level 1 but leave level 2 locked. Clicking a locked
		// pedestal opens no prompt.
		PlayerManager.Instance.GameFinishedAndUpdate(600, 1, new ChapterLevel(0, 0));
		OpenMap(0);

		Assert.False(Start.Named<LevelSelectionButton>("Level_0_1").IsLocked());
		var locked = Start.Named<LevelSelectionButton>("Level_0_2");
		Assert.True(locked.IsLocked());
		locked.OnClick();
		Assert.False(CommonUI.Instance._levelInfoPromp.activeSelf);
	}

	[Fact]
	public void AChapterOpensWhenTheOneBeforeIsFinished() {
		Start.Bedroom();
		BedroomUI.Instance.ChapterWindowOpen();
		Assert.False(Start.Named<ChapterSelectionButton>("Chapter_0")._isLocked);
		Assert.True(Start.Named<ChapterSelectionButton>("Chapter_1")._isLocked);

		// The chapter's last level index is its level count minus one. Finishing that level should
		// unlock chapter 1 only, with chapter 2 still locked.
		int last = LevelManager.Instance._chapters[0]._levels.Count - 1;
		PlayerManager.Instance.GameFinishedAndUpdate(600, 1, new ChapterLevel(0, last));
		BedroomUI.Instance.ChapterWindowOpen();
		Assert.False(Start.Named<ChapterSelectionButton>("Chapter_1")._isLocked);
		Assert.True(Start.Named<ChapterSelectionButton>("Chapter_2")._isLocked);
	}

	[Fact]
	public void WithNoLivesAPedestalOffersTheLivesShopInstead() {
		Start.Bedroom();
		// With zero lives, a pedestal click should open the lives container instead of the level
		// info prompt.
		PlayerManager.Instance.Lives = 0;
		OpenMap(0);

		Start.Named<LevelSelectionButton>("Level_0_0").OnClick();

		Assert.False(CommonUI.Instance._levelInfoPromp.activeSelf);
		Assert.True(CommonUI.Instance._livesContainer.activeSelf);
	}

	[Fact]
	public void AChaptersRevealPlaysOnItsFirstVisitOnly() {
		Start.Bedroom();
		OpenMap(0);
		// On the first selection the reveal runs, so the test plays it through and its
		// conversation. The second selection should skip it.
		UIProgression.Instance.ChapterSelected(0, false);
		Engine.Run(7);
		CommonUI.Instance.ProceedConversation();
		Engine.Run(1);
		Assert.Equal(0, PlayerManager.Instance._PlayerSaveData.latestMapReveal);

		UIProgression.Instance.ChapterSelected(0, false);
		Engine.Step();
		// No reveal: the pedestals stay in place and input stays allowed.
		Assert.True(GameObject.Find("Level_0_3").activeSelf);
		Assert.True(GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>().enabled);
	}
}
