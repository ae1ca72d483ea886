using System;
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
}
