using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void StartsRunsFramesShowsAndQuits()
	{
		using (var game = new TestGame("Preloader"))
		{
			string screen = game.Run("wait 1", "show");
			Assert.Contains("== scene: Main Menu", screen);
			Assert.Equal(1f + 1f / 30, Time.time, 3);
			game.Run("quit");
			Assert.True(game.Host.Finished);
		}
	}
}
