using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine stand-in and data folder for each test, and the one-level chapter the game's
/// LevelManager needs before a save can be built.
/// </summary>
static class TestHost {
	public const string OneLevel = "{\"bubblesPerRow\":11,\"numberOfRows\":1,\"rowsOnScreen\":10,\"numberOfBubblesAllowed\":20,\"scoreStarOne\":100,\"scoreStarTwo\":200,\"scoreStarThree\":300,\"chapterLevelBelong\":{\"chapter\":0,\"level\":0},\"bubbles\":[{\"row\":[{\"colour\":1,\"special\":-1,\"positional\":0}]}]}";

	public static string Fresh() {
		Engine.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = dir;
		UnityEngine.Random.InitState(1);
		Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
		UnityEngine.Analytics.Analytics.Sent.Clear();
		PlayerManager.Instance = null;
		PlayerManager.HasLoaded = false;
		LevelManager.Instance = null;
		return dir;
	}

	/// <summary>A LevelManager holding one chapter of the given levels, awake as a scene's would be.</summary>
	public static LevelManager AddLevelManager(params string[] levels) {
		LevelManager lm = null;
		Engine.Build(() => {
			lm = new GameObject("LevelManager").AddComponent<LevelManager>();
			var chapter = new LevelManager.Levels();
			foreach(string l in levels) chapter._levels.Add(new TextAsset(l));
			lm._chapters.Add(chapter);
		});
		return lm;
	}
}

/// <summary>Starts the game as the example does: its scenes, from StartScreen.</summary>
static class Start {
	public static void Game() {
		Engine.SceneBuilder = Example.Scenes.Build;
		ScenePreloader._PrevScene = string.Empty;
		Engine.LoadSceneNow("StartScreen");
	}

	/// <summary>From the start to the Bedroom, with the save loaded.</summary>
	public static void Bedroom() {
		TestHost.Fresh();
		Game();
		Engine.Run(2);
	}

	/// <summary>From the start to a level in play: the level is chosen and loaded, its intro and mode panel pass, its tutorial is closed.</summary>
	public static void Level(int chapter, int level) {
		Bedroom();
		GlobalController.SetChapterLevel(new ChapterLevel(chapter, level));
		GlobalController.LoadLevel();
		Engine.Run(10);
		TutorialManager.Instance.OnCallback_ButtonPlay();
		Engine.Run(1);
		// The level's tutorial, where it has one, is paged through to its OKAY.
		while(TutorialManager._onTutorial) {
			TutorialManager.Instance.OnCallback_ButtonNext();
			Engine.Run(1);
		}
	}

	/// <summary>A press and release at a screen point, then the shot's whole turn.</summary>
	public static void Shoot(float x, float y) {
		Input.mousePosition = new Vector3(x, y);
		Input.SetButton(true);
		Engine.Step();
		Input.SetButton(false);
		Engine.Run(4);
	}

	/// <summary>Chapter 0 level 0 cleared: its seven shots, and the victory run out.</summary>
	public static void WinFirstLevel() {
		Level(0, 0);
		foreach(var aim in new[] { (196, 1633), (295, 1633), (491, 1633), (687, 1633), (884, 1633), (982, 1633), (933, 1717) })
			Shoot(aim.Item1, aim.Item2);
		Engine.Run(10);
	}

	/// <summary>The level's last shot spent on a miss: the level is lost.</summary>
	public static void LoseFirstLevel() {
		Level(0, 0);
		GameplayManager.Instance.bubblesRemaining = 1;
		Shoot(540, 1400);
		Engine.Run(3);
	}

	/// <summary>A component of the active object of that name.</summary>
	public static T Named<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	public static GeneralScript.Groups Cell(int row, int x) { return InGameGrid.Instance.gridList[row][x].colour; }
}
