/*
 * Follows the start screen into the Bedroom. At 1.4 seconds it still shows StartScreen with no
 * save loaded. By 1.6 seconds the Bedroom is active, with the save loaded and exactly one
 * AudioManager and one LevelManager, and the splash shown on arrival is off 0.9 seconds later.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests {
	[Fact]
	public void StartScreenMovesToTheBedroomAfterOneAndAHalfSecondsWithTheSaveLoaded() {
		TestHost.Fresh();
		Start.Game();

		Engine.Run(1.4f);
		Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
		Assert.False(PlayerManager.HasLoaded);

		Engine.Run(0.2f);
		Assert.Equal("Bedroom", SceneManager.GetActiveScene().name);
		Assert.True(PlayerManager.HasLoaded);
		Assert.Single(Object.FindObjectsOfType<AudioManager>());
		Assert.Single(Object.FindObjectsOfType<LevelManager>());
		Assert.Null(GameObject.Find("StartScreen"));

		// The splash shows on arrival and is gone 0.85 s later.
		GameObject splash = ScenePreloader.Instance._splashscreen;
		Assert.True(splash.activeSelf);
		Engine.Run(0.9f);
		Assert.False(splash.activeSelf);
	}
}
