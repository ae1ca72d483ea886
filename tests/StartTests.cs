/*
 * Checks that a fresh start reaches the village, and that a game saved by leaving the board is
 * continued by the start command in a separate process.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheStartReachesTheVillage()
	{
		Player.Wait(4f);
		// -9.85 is the village's camera position.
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

		// The child process reads this test's PlayerPrefs, so it shows the same gold, gems and
		// day.
		string shown = play("wait 4\nshow");
		foreach (string line in new[] { "village/goldValue: 1234", "village/gemValue: 2", "village/dayValue: Year 1, Spring, Day 1" })
		{
			Assert.Contains(line, village);
			Assert.Contains(line, shown);
		}
	}
}
