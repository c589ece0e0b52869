/*
 * Exercises the secret QR scanner: OpenScanner enters button presses in the Bedroom and expects
 * the QRScan scene, and Scan feeds a code straight to the decode controller. The tests check that
 * a known code's rewards are credited once and persist, and that a used code is refused with the
 * basic prompt. They also check that a server that does not answer credits nothing, and that a
 * wrong tap sequence does not block a correct one after it. A used code also stays used across two
 * runs of the example program sharing one data folder.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class QrTests {
	static void Scan(string code) {
		Object.FindObjectOfType<QRCodeDecodeController>().Scan(code);
		Engine.Run(1);
	}

	/// <summary>The Bedroom's secret tap code.</summary>
	static readonly int[] TapCode = { 1, 2, 1, 0, 1, 3, 0 };

	/// <summary>The buttons pressed in the Bedroom, ending in the tap code, open the scanner.</summary>
	static void OpenScanner(params int[] presses) {
		Start.Bedroom();
		var sequence = Object.FindObjectOfType<QRSequence>();
		foreach(int button in presses) sequence.Pressed(button);
		// Two seconds let the change to the scanner scene finish before its name is read.
		Engine.Run(2);
		Assert.Equal("QRScan", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AKnownCodesRewardsAreCreditedExactlyOnce() {
		OpenScanner(TapCode);
		Scan("SWEET-START");
		Assert.True(CommonUI.Instance._rewardPrompt.gameObject.activeSelf);
		// Two closes walk through the reward prompts before the totals are read.
		CommonUI.Instance.CloseRewardPrompt();
		Engine.Run(1);
		CommonUI.Instance.CloseRewardPrompt();
		Engine.Run(1);

		// A fresh profile holds no gummies, as the unreachable-server test shows, so all thirty
		// come from this code, and reading thirty again after a reload shows they were saved.
		Assert.Equal(30, PlayerManager.Instance.Gummies);
		Assert.Equal(GlobalController.startingQuanPowerupA + 1, PlayerManager.Instance.StrawberryBlasts);
		PlayerManager.Instance.LoadPlayerData();
		Assert.Equal(30, PlayerManager.Instance.Gummies);
	}

	[Fact]
	public void ASpentCodeIsRefused() {
		OpenScanner(TapCode);
		Scan("SWEET-POWER");
		for(int i = 0; i < 3; i++) { CommonUI.Instance.CloseRewardPrompt(); Engine.Run(1); }
		int starBlasts = PlayerManager.Instance.StarBlast;

		Scan("SWEET-POWER");

		Assert.Equal(starBlasts, PlayerManager.Instance.StarBlast);
		Assert.True(CommonUI.Instance._basicPrompt.activeSelf);
		Assert.False(CommonUI.Instance._rewardPrompt.gameObject.activeSelf);
	}

	[Fact]
	public void AnUnreachableServerCreditsNothingAndSaysSo() {
		OpenScanner(TapCode);
		Object.FindObjectOfType<QRManager>()._serverUrl = "http://127.0.0.1:9/";

		Scan("SWEET-JAR");

		Assert.Equal(0, PlayerManager.Instance.Gummies);
		Assert.True(CommonUI.Instance._basicPrompt.activeSelf);
	}

	[Fact]
	public void AWrongTapCodeIsForgottenAndTheNextEntryOpensTheScanner() {
		// The first seven presses differ from the tap code only in the last press. OpenScanner's
		// own scene assertion then proves that the correct code following them still opens the
		// scanner.
		OpenScanner(new[] { 1, 2, 1, 0, 1, 3, 1 }.Concat(TapCode).ToArray());
	}

	/// <summary>Two runs of the example on one data folder, each scanning the same code.</summary>
	[Fact]
	public void ASpentCodeStaysSpentInTheNextRun() {
		string dir = TestHost.Fresh();
		Directory.CreateDirectory(dir);
		string commands = Path.Combine(dir, "scan.txt");
		// The command file waits, presses each tap-code button through QRSequence, waits for the
		// scanner, scans one code and quits.
		File.WriteAllText(commands, "wait 3\n" + string.Concat(TapCode.Select(b => "click QRSequence Pressed " + b + "\n")) + "wait 3\nscan SWEET-JAR\nwait 2\nquit\n");

		// The server answers true on the first run and false on the second, because both runs read
		// and write the same data folder.
		Assert.Contains("server response: {\"answer\":true", RunExample(dir, commands));
		Assert.Contains("server response: {\"answer\":false", RunExample(dir, commands));
	}

	static string RunExample(string dir, string commands) {
		// The example runs from the tests' own output folder, where Example.dll is expected, and
		// its standard output is captured for the asserts.
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, WorkingDirectory = System.AppContext.BaseDirectory };
		foreach(string arg in new[] { "exec", "Example.dll", "--data", dir, commands }) start.ArgumentList.Add(arg);
		using(Process run = Process.Start(start)) {
			// Reading all output before WaitForExit keeps a full output pipe from stalling the
			// child process.
			string output = run.StandardOutput.ReadToEnd();
			run.WaitForExit();
			return output;
		}
	}
}
