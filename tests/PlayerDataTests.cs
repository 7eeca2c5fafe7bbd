/*
 * Checks that PlayerData survives a restart on the same data folder. Saved persistent properties
 * reload, the visit count goes from 1 to 2, and an install date written under en-US still reads
 * back under de-DE.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
	[Fact]
	public void PersistentPropertiesSurviveARestart()
	{
		using (var game = new TestGame())
		{
			PlayerData.instance.persistentProperties.SetInt("coins", 250);
			Assert.True(PlayerData.instance.Save());
			Assert.Equal(1, PlayerData.instance.visitCount);

			// A second GameHost on the same DataPath acts as the restart and loads PlayerData
			// again from that folder.
			new GameHost(game.DataPath, 1, game.Output);
			Assert.Equal(250, PlayerData.instance.persistentProperties.GetInt("coins"));
			Assert.Equal(2, PlayerData.instance.visitCount);
		}
	}

	[Fact]
	public void TheInstallDateReadsBackAfterTheRegionChanges()
	{
		TestGame.KeepingCulture(() =>
		{
			using (var game = new TestGame())
			{
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				PlayerData.instance.InitInstallDate();
				PlayerPrefs.Save();

				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				new GameHost(game.DataPath, 1, game.Output);
				// The date was written moments earlier, so any parse that works gives 0 days.
				Assert.Equal(0, PlayerData.instance.daysSinceInstall);
			}
		});
	}
}
