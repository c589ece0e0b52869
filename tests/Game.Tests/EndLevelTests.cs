/*
 * Drives the end of a level and the lives system through the game's managers. It covers winning
 * and closing the result prompt, the continue paid in gummies after a loss, a lost life and its
 * timed return, the lives shop, the once-only level reward, quitting, and cancelling confirm
 * prompts. Each test starts from a Start helper for the Bedroom or a level. It then calls UI
 * callbacks directly and runs frames with Engine.Run or Engine.Step before checking the save data
 * and managers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndLevelTests {
	[Fact]
	public void AWonLevelSavesItsStarsAndOpensTheNextLevelBackInTheBedroom() {
		Start.WinFirstLevel();
		Assert.True(GameplayManager.Instance.win);
		Assert.True(CommonUI.Instance._resultPrompt.activeSelf);

		CommonUI.Instance.OnCallback_ShowResultPrompt_Close();
		Engine.Run(3);

		Assert.Equal("Bedroom", SceneManager.GetActiveScene().name);
		// The win is expected to store three stars and a positive score, and to move the player's
		// current position on to chapter 0 level 1.
		var saved = PlayerManager.Instance.GetChapterLevelData(new ChapterLevel(0, 0));
		Assert.Equal(3, saved.stars);
		Assert.True(saved.points > 0);
		ChapterLevel next = PlayerManager.Instance.GetCurrentPlayerChapterLevel();
		Assert.Equal(0, next.chapter);
		Assert.Equal(1, next.level);
	}
}

public class EndLevelRuleTests {
	[Fact]
	public void TheRespawnSpendsGummiesAndAddsShots() {
		Start.LoseFirstLevel();
		PlayerManager.Instance.Gummies = 20;

		CommonUI.Instance.OnCallback_ShowRespawnPrompt_Confirm();
		Engine.Run(1);

		// The cost comes off the 20 gummies once. The shot count is expected to equal the respawn
		// grant alone.
		Assert.Equal(20 - GlobalController.costRespawn, PlayerManager.Instance.Gummies);
		Assert.Equal(GlobalController.bubblesRespawn, GameplayManager.Instance.GetRemainingBubbles());
		Assert.False(CommonUI.Instance._respawnPrompt.activeSelf);
	}

	[Fact]
	public void AContinueLeavesTheBoardAsItWasAndScoresNoMore() {
		Start.LoseFirstLevel();
		PlayerManager.Instance.Gummies = 20;
		int score = GeneralScript.Instance.GetScore();

		CommonUI.Instance.OnCallback_ShowRespawnPrompt_Confirm();
		Engine.Run(1);

		// The gun's unfired bubble is replaced; the board's first cell keeps its A.
		Assert.Equal(GeneralScript.Groups.A, Start.Cell(0, 0));
		// After a continue, adding score must leave the total as it was before the continue.
		GameplayManager.Instance.AddScore();
		Assert.Equal(score, GeneralScript.Instance.GetScore());
	}

	[Fact]
	public void ALostLifeComesBackAfterItsMinutes() {
		Start.Bedroom();
		LivesManager.Instance.LoseLife();
		Assert.Equal(GlobalController.livesMaximum - 1, PlayerManager.Instance.Lives);
		Assert.True(LivesManager.Instance.HasLoseLife());
		string timer = LivesManager.Instance.GetTimerTickString();
		Assert.Matches(@"^\d\d:\d\d$", timer);
		// Right after the loss the countdown shows minutes just under the full period. For a
		// period of 30, a fraction of a second later it reads 29:59, so the test allows one minute
		// less.
		Assert.True(int.Parse(timer.Substring(0, 2)) >= GlobalController.livesRegentime - 1, timer);
		// Losing one life schedules exactly one notification for its return.
		Assert.Single(Assets.SimpleAndroidNotifications.NotificationManager.Scheduled);

		// The regeneration began a full period ago.
		var penalties = PlayerManager.Instance._PlayerSaveData.livePenalties;
		// The entry holds a time in ticks, so subtracting the period's ticks makes it look a full
		// period old. The next Step should then give the life back and clear the timer and the
		// notification.
		penalties[0] -= TimeSpan.FromMinutes(GlobalController.livesRegentime).Ticks;
		Engine.Step();

		Assert.Equal(GlobalController.livesMaximum, PlayerManager.Instance.Lives);
		Assert.False(LivesManager.Instance.HasLoseLife());
		Assert.Equal(string.Empty, LivesManager.Instance.GetTimerTickString());
		Assert.Empty(Assets.SimpleAndroidNotifications.NotificationManager.Scheduled);
	}

	[Fact]
	public void TheLivesShopFillsThemToTheMaximumForGummies() {
		Start.Bedroom();
		LivesManager.Instance.LoseLife();
		LivesManager.Instance.LoseLife();
		PlayerManager.Instance.Gummies = 20;

		// Two lives are missing, but the test expects a single livesCost to be charged for filling
		// them to the maximum.
		CommonUI.Instance.OnCallback_Lives_Purchase();

		Assert.Equal(GlobalController.livesMaximum, PlayerManager.Instance.Lives);
		Assert.Equal(20 - GlobalController.livesCost, PlayerManager.Instance.Gummies);
		Assert.False(LivesManager.Instance.HasLoseLife());
	}

	[Fact]
	public void ALevelsRewardIsEarnedOnlyOnce() {
		Start.Bedroom();
		var level = new ChapterLevel(0, 0);

		PlayerManager.Instance.GameFinishedAndUpdate(6000, 3, level);
		Assert.True(PlayerManager.Instance.GetLatestProgression().didBetter);

		// A higher score on a level already finished with three stars still counts as no
		// improvement.
		PlayerManager.Instance.GameFinishedAndUpdate(7000, 3, level);
		Assert.False(PlayerManager.Instance.GetLatestProgression().didBetter);

		// After a rewarded level, a better score short of three stars earns nothing.
		PlayerManager.Instance.GameFinishedAndUpdate(6000, 3, new ChapterLevel(0, 1));
		PlayerManager.Instance.GameFinishedAndUpdate(600, 1, new ChapterLevel(0, 2));
		Assert.False(PlayerManager.Instance.GetLatestProgression().didBetter);
	}

	[Fact]
	public void QuittingALevelCountsOneDeparture() {
		Start.Level(0, 0);
		// Pausing, choosing the menu and confirming is the quit path; the save's consecutive
		// departure counter should then read 1.
		LevelUI.Instance.PauseGame();
		CommonUI.Instance.OnCallback_ShowPausePrompt_Menu();
		CommonUI.Instance.OnCallback_ShowConfirmPrompt_Confirm();
		Engine.Run(1);

		Assert.Equal(1, PlayerManager.Instance._PlayerSaveData.levelTracker.levelConsecutiveCount);
	}

	[Fact]
	public void CancellingTheMenuOrRestartPromptLogsNoError() {
		Start.Level(0, 0);
		var errors = new List<string>();
		// All log output is redirected to collect errors and exceptions. The finally block puts
		// the previous sink back so later tests log as before.
		Action<LogType, string> output = Debug.Output;
		Debug.Output = (type, message) => { if(type == LogType.Error || type == LogType.Exception) errors.Add(message); };
		try {
			LevelUI.Instance.ReturnToMenu();
			CommonUI.Instance.OnCallback_ShowConfirmPrompt_Close();
			LevelUI.Instance.RestartLevel();
			CommonUI.Instance.OnCallback_ShowConfirmPrompt_Close();
			Engine.Run(1);
		} finally { Debug.Output = output; }

		Assert.Empty(errors);
		// Cancelling both prompts must not cost a life.
		Assert.Equal(GlobalController.livesMaximum, PlayerManager.Instance.Lives);
	}
}
