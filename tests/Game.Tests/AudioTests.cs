/*
 * Checks that the audio manager's single source plays the menu track in the Bedroom and the game
 * track at about 0.65 volume in a level, and that the mute toggle zeroes the listener and new tap
 * sounds until a second press restores it.
 */
using UnityEngine;
using Xunit;

public class AudioTests {
	static string Music() {
		AudioSource music = AudioManager.Instance._source;
		return music.isPlaying ? music.clip.name : null;
	}

	[Fact]
	public void TheMusicFollowsTheScene() {
		Start.Bedroom();
		Engine.Run(1);
		Assert.Equal("MenuTrack", Music());

		Start.Level(0, 0);
		Assert.Equal("GameTrack", Music());
		// The last argument makes xUnit compare the two floats to two decimal places.
		Assert.Equal(0.65f, AudioManager.Instance._source.volume, 2);
	}
}

public class MuteTests {
	[Fact]
	public void MuteSilencesEverythingAndASecondPressRestoresIt() {
		Start.Bedroom();
		CommonUI.Instance.MuteToggle();
		Assert.Equal(0, AudioListener.volume);
		AudioManager.Instance.PlayGenericTap();
		Assert.Equal(0, AudioSource.Played[AudioSource.Played.Count - 1].volume);

		CommonUI.Instance.MuteToggle();
		Assert.Equal(1, AudioListener.volume);
	}
}
