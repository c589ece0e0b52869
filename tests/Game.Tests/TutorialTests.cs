/*
 * Checks the tutorial shown after a level's Play button. OpenLevel repeats Start.Level without
 * paging through the tutorial, so each test sees it as it opens. The first level's aim-and-shoot
 * tutorial pages from NEXT to OKAY and blocks firing until it closes, and a level without one goes
 * straight to the idle gun.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests {
	static void OpenLevel(int chapter, int level) {
		Start.Bedroom();
		GlobalController.SetChapterLevel(new ChapterLevel(chapter, level));
		GlobalController.LoadLevel();
		Engine.Run(10);
		TutorialManager.Instance.OnCallback_ButtonPlay();
		Engine.Run(1);
	}

	static Text Label() { return TutorialManager.Instance._button; }

	[Fact]
	public void TheFirstLevelsTutorialPagesToItsOkayWhichLetsTheGunFire() {
		OpenLevel(0, 0);
		Assert.True(TutorialManager.Instance._aimShoot.gameObject.activeSelf);
		Assert.True(TutorialManager.Instance._aimShoot._pages[0].activeSelf);
		Assert.Equal("NEXT", Label().text);

		// While it shows, a press does not fire.
		Start.Shoot(196, 1633);
		// The shot count stays at the level's 25, so the press fired nothing.
		Assert.Equal(25, GameplayManager.Instance.GetRemainingBubbles());

		TutorialManager.Instance.OnCallback_ButtonNext();
		Assert.True(TutorialManager.Instance._aimShoot._pages[1].activeSelf);
		Assert.Equal("OKAY", Label().text);
		TutorialManager.Instance.OnCallback_ButtonNext();
		Engine.Run(1);

		Assert.False(TutorialManager.Instance._aimShoot.gameObject.activeSelf);
		Start.Shoot(196, 1633);
		// After OKAY the same shot spends one, leaving 24.
		Assert.Equal(24, GameplayManager.Instance.GetRemainingBubbles());
	}

	[Fact]
	public void ALevelWithNoTutorialStartsRightAfterPlay() {
		OpenLevel(0, 3);
		Engine.Run(1);

		Assert.False(TutorialManager._onTutorial);
		Assert.Equal(GameplayManager._GamePhases.GunIdle, GameplayManager.Instance.GamePhase);
	}
}
