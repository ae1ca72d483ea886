using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheStartReachesTheVillage()
	{
		Player.Wait(4f);
		Assert.Equal(-9.85f, Camera.main.transform.position.x, 2);
		Assert.Contains("click: village/btPlay", Player.Show());
		Assert.Equal("0", text("village/goldValue"));
	}

	// Back from the board saves; Escape in the village quits; the start command run again continues that game.
	[Fact]
	public void TheNextStartContinuesTheSavedGame()
	{
		startAfterTutorial();
		Player.Click("popupReward(Clone)/btOk");
		PlayerInfo.Instance.addGold(1234);
		Player.Click("village/btPlay");
		Player.Wait(3f);
		Player.Click("board/btBack");
		Player.Wait(4f);
		string village = Player.Show();
		Player.Key("escape");
		Assert.True(Player.HasQuit);

		string shown = play("wait 4\nshow\nquit\n");
		foreach (string line in new[] { "village/goldValue: 1234", "village/gemValue: 2", "village/dayValue: Year 1, Spring, Day 1" })
		{
			Assert.Contains(line, village);
			Assert.Contains(line, shown);
		}
	}

	// The start command as a separate process on this test's PlayerPrefs folder.
	static string play(string commands)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Play.dll"))
		{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		start.Environment["PLAYERPREFS_DIR"] = PlayerPrefs.Folder;
		using (Process p = Process.Start(start))
		{
			p.StandardInput.Write(commands);
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
