/*
 * Checks game rules directly: the upgrade price index, cooling over time, and the saved count of
 * game-over ads that are drawn by chance.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest {
	/// <summary>
	/// Levels 2 to 20 give 19 entries per tier, so tier 4 level 20 is 3 * 19 + 18 = 75. Out of
	/// range the index is -1 and the price is 0.
	/// </summary>
	[Fact]
	public void UpgradePriceIndexHoldsLevelsTwoToTwentyOfTiersOneToFour() {
		Assert.Equal(0, GameSettings.UpgradePriceIndex(1, 2));
		Assert.Equal(75, GameSettings.UpgradePriceIndex(4, 20));
		Assert.Equal(-1, GameSettings.UpgradePriceIndex(1, 1));
		Assert.Equal(-1, GameSettings.UpgradePriceIndex(1, 21));
		Assert.Equal(-1, GameSettings.UpgradePriceIndex(0, 2));
		Assert.Equal(-1, GameSettings.UpgradePriceIndex(5, 2));
		Menu();
		Assert.Equal(0, GameManager.settings.UpgradePrice(5, 2));
		Assert.True(GameManager.settings.UpgradePrice(2, 2) > GameManager.settings.UpgradePrice(1, 2));
	}

	/// <summary>
	/// Two whole intervals plus 10 s cool level 5 to 3 and keep the 10 s remainder in the
	/// timestamp. Reaching 0 clears the entry to {0, 0}, and less than one interval changes
	/// nothing.
	/// </summary>
	[Fact]
	public void TheTemperatureCoolsAStepEachInterval() {
		Menu();
		long interval = GameManager.settings.coolDownInterval;
		long now = game.GetTimestamp();
		game.playerData.temperatures["rusty"] = new long[] { 5, now - 2 * interval - 10 };
		Assert.Equal(new long[] { 3, now - 10 }, game.GetTemperature("rusty"));
		game.playerData.temperatures["rusty"] = new long[] { 2, now - 3 * interval };
		Assert.Equal(new long[] { 0, 0 }, game.GetTemperature("rusty"));
		game.playerData.temperatures["rusty"] = new long[] { 2, now - interval + 10 };
		Assert.Equal(2, game.GetTemperature("rusty")[0]);
	}

	/// <summary>
	/// Showing a game-over ad stores 5 in the "ads" file. Each later fetch takes one off and
	/// succeeds by probabilityGameOver, and the count survives a restart.
	/// </summary>
	[Fact]
	public void AfterAGameOverAdTheNextFiveAreFetchedByChance() {
		Menu();
		AdManager.Fetch("game-over");
		AdManager.Show("game-over", null);
		Assert.Equal("5", File.ReadAllText(Path.Combine(save, "ads")));

		GameManager.settings.probabilityGameOver = 0;
		AdManager.Fetch("game-over");
		Assert.False(AdManager.IsAvailable("game-over"));
		Assert.Equal("4", File.ReadAllText(Path.Combine(save, "ads")));

		Menu();
		GameManager.settings.probabilityGameOver = 1;
		AdManager.Fetch("game-over");
		Assert.True(AdManager.IsAvailable("game-over"));
		Assert.Equal("3", File.ReadAllText(Path.Combine(save, "ads")));
	}
}
