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
}
