/*
 * Checks that a profile saved by one PlayerManager is read back by a new one after the first is
 * destroyed and the static Instance cleared. It also checks that the file on disk is not plain
 * JSON, that an empty save file still yields one chapter entry from TestHost's single-level
 * chapter, and that LevelManager keeps its selected level.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests {
	[Fact]
	public void SavedProfileComesBackIntoAFreshPlayerManagerAndIsNotPlainJson() {
		string dir = TestHost.Fresh();
		// A LevelManager is added before the PlayerManager wakes, since the profile's chapter data
		// is built from it.
		TestHost.AddLevelManager(TestHost.OneLevel);
		var first = new GameObject("PlayerManager").AddComponent<PlayerManager>();
		Engine.Step();
		Assert.True(PlayerManager.HasLoaded);

		first.Gummies = 42;
		first.Lives = 3;
		first._PlayerSaveData.chapterLevelData[0].level[0].stars = 2;
		first.SavePlayerData();
		Object.Destroy(first.gameObject);
		PlayerManager.Instance = null;
		Engine.Step();

		var second = new GameObject("PlayerManager").AddComponent<PlayerManager>();
		Engine.Step();
		Assert.Same(second, PlayerManager.Instance);
		Assert.Equal(42, second.Gummies);
		Assert.Equal(3, second.Lives);
		Assert.Equal(2, second._PlayerSaveData.chapterLevelData[0].level[0].stars);

		string onDisk = File.ReadAllText(Path.Combine(dir, "SaveData.xdi"));
		// A lowercase field name or a brace in the file would mean the save was written as
		// readable JSON.
		Assert.DoesNotContain("gummies", onDisk);
		Assert.DoesNotContain("{", onDisk);
	}

	[Fact]
	public void AnEmptySaveFileStartsABlankProfile() {
		string dir = TestHost.Fresh();
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "SaveData.xdi"), "");
		TestHost.AddLevelManager(TestHost.OneLevel);
		var manager = new GameObject("PlayerManager").AddComponent<PlayerManager>();
		Engine.Step();

		Assert.True(PlayerManager.HasLoaded);
		Assert.Single(manager._PlayerSaveData.chapterLevelData);
	}
}

public class LevelManagerStartTests {
	[Fact]
	public void TheSelectedLevelSurvivesTheOverviewBuiltAtStart() {
		TestHost.Fresh();
		LevelManager lm = TestHost.AddLevelManager(TestHost.OneLevel, TestHost.OneLevel);

		// Two levels given means two in the overview, and the selected level stays at zero after
		// Start builds it.
		Assert.Equal(2, lm._OverviewChapter[0]._level.Count);
		Assert.Equal(0, lm._selectedChapterLevel.level);
	}
}
