using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs and a freshly loaded splash scene, which opens GameScene, as the
/// start command does. The static Blacksmith and BetManager survive between tests: they are put back to a new
/// game through their own initSave and reinitBet before GameScene's Game starts.
/// </summary>
public abstract class GameTest
{
	static bool registered;

	protected GameTest()
	{
		PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "forge-tests", Guid.NewGuid().ToString("N"));
		if (!registered) { Scenes.Register(); registered = true; }
		Application.LoadLevel(0);
		Player.Step();                  // the splash reads the save and opens GameScene
		Blacksmith.Instance.initSave();
		BetManager.Instance.reinitBet();
	}

	protected static Game game { get { return Game.Instance; } }

	/// <summary>A player who finished the tutorial, on day 1, reached through the game's own restart.</summary>
	protected void startAfterTutorial()
	{
		Blacksmith.Instance.HasDoneTuto = true;
		game.restartGame();
		Player.Step();
		Player.Wait(4f);
	}

	protected static string text(string path) { return Player.Find(path).GetComponent<TextMesh>().text; }

	/// <summary>The start command in a process of its own on this test's saved game, then quit; what it printed and
	/// logged. This test's PlayerPrefs are read back afterwards.</summary>
	protected static string play(string commands)
	{
		PlayerPrefs.Save();
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Play.dll"))
		{ RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		info.Environment["PLAYERPREFS_DIR"] = PlayerPrefs.Folder;
		info.Environment["UNITY_DEBUG_LOG"] = "1";
		using (Process p = Process.Start(info))
		{
			p.StandardInput.Write(commands + "\nquit\n");
			p.StandardInput.Close();
			System.Threading.Tasks.Task<string> log = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd() + log.Result;
			p.WaitForExit();
			PlayerPrefs.Folder = PlayerPrefs.Folder;
			return output;
		}
	}
}
