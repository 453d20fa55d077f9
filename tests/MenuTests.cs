/*
 * Restarts the game on one temporary save folder and drives its menu with "wait", "click" and
 * "drag" commands, then checks scenes, UI texts and GameManager state. The asserts rest on a
 * starting balance of 2500 coins and 15 jams. Calling Menu again mid-test restarts on the same
 * folder, which is how persistence is checked.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// Loading is replaced by Main within 0.1 s, and loading Main a second time must still leave
	/// exactly one object of each manager.
	/// </summary>
	[Fact]
	public void LoadingGivesWayToMainWhereLoaderMakesTheManagersOnce() {
		Example.Setup(save, url);
		Example.Start();
		Assert.Equal(new[] { "Loading" }, Host.loadedScenes);
		Run("wait 0.1");
		Assert.Equal(new[] { "Main" }, Host.loadedScenes);

		Application.LoadLevel("Main");
		Run("wait 0.1");
		Assert.Single(Host.objects, o => o.GetComponent<GameManager>() != null);
		Assert.Single(Host.objects, o => o.GetComponent<ServerManager>() != null);
		Assert.Single(Host.objects, o => o.GetComponent<AudioManager>() != null);
		Assert.Single(Host.objects, o => o.GetComponent<StoreManager>() != null);
		Assert.Single(Host.objects, o => o.GetComponent<AdManager>() != null);
	}

	/// <summary>
	/// 2600 is the 2500 start plus the 100 added, read back after the restart; a "data" file that
	/// can't be read as a save gives a new guid and the starting 2500 again.
	/// </summary>
	[Fact]
	public void ProgressSurvivesARestartAndADamagedSaveStartsANewPlayer() {
		Menu();
		PlayerData player = game.playerData;
		Assert.Equal(GameManager.settings.jamsInitial, GameManager.jams);
		Assert.Equal(GameManager.settings.coinsInitial, GameManager.coins);
		Assert.True(game.IsWorldUnlocked("forest") && game.IsVehicleUnlocked("rusty"));
		game.AddCoins(100);

		Menu();
		Assert.Equal(player.guid, game.playerData.guid);
		Assert.Equal(2600, GameManager.coins);

		File.WriteAllText(Path.Combine(save, "data"), "damaged");
		Menu();
		Assert.NotEqual(player.guid, game.playerData.guid);
		Assert.Equal(2500, GameManager.coins);
	}

	/// <summary>
	/// 43200 s is twelve hours: a gift taken 60 s short of that is not offered, one taken exactly
	/// that long ago is, and collecting resets the clock so the next restart hides it.
	/// </summary>
	[Fact]
	public void TheDailyGiftIsOfferedAfterTwelveHours() {
		Menu();
		Assert.False(Shown("DailyGift"));

		game.playerData.lastDailyGiftTimestamp = game.GetTimestamp() - 43200 + 60;
		game.Save();
		Menu();
		Assert.False(Shown("DailyGift"));

		game.playerData.lastDailyGiftTimestamp = game.GetTimestamp() - 43200;
		game.Save();
		Menu();
		Run("click Collect");
		Assert.Equal(15 + GameManager.settings.jamsDailyGift, GameManager.jams);
		Assert.False(Shown("DailyGift"));
		Menu();
		Assert.False(Shown("DailyGift"));
	}

	/// <summary>
	/// A -300 drag snaps to the desert at 5000, so with 2500 the converter shows a 2500 coin gap
	/// and 1 jam; with 5000 the click spends it all, selects Desert and moves on to vehicles.
	/// </summary>
	[Fact]
	public void WorldsSnapAndALockedWorldIsBoughtThroughTheConverter() {
		Menu();
		Assert.Equal("SELECT", Text("SelectWorld"));
		Run("drag WorldsScroll -300");
		Assert.Equal("UNLOCK", Text("SelectWorld"));
		Assert.Equal("PRICE: 5000", Text("DesertSubtitle"));

		Run("click SelectWorld");
		Assert.Equal("2500", Text("ConverterCoins"));
		Assert.Equal("1", Text("ConverterJams"));
		Run("click ConverterClose");
		Assert.False(game.IsWorldUnlocked("desert"));

		game.AddCoins(2500);
		Run("click SelectWorld");
		Assert.True(game.IsWorldUnlocked("desert"));
		Assert.Equal("Desert", game.world);
		Assert.Equal(0, GameManager.coins);
		Assert.True(Shown("Vehicles") && !Shown("Worlds"));
	}

	/// <summary>
	/// The balance of 22500 falling to 2500 shows the jeep costs 20000.
	/// </summary>
	[Fact]
	public void AVehicleIsBoughtAndSelected() {
		Menu();
		Run("click SelectWorld");
		game.AddCoins(20000);
		Run("drag VehiclesScroll -300");
		Assert.Equal("BUY", Text("SelectVehicle"));
		Run("click SelectVehicle");
		Assert.Equal(2500, GameManager.coins);
		Assert.Same(Example.jeep, game.car);
		Assert.True(Shown("Upgrades"));
	}

	/// <summary>
	/// Owned levels are re-equipped for free, so with 0 coins level 2 returns without a price
	/// label, while unowned level 3 opens the converter and leaves 2 equipped. Eight paid clicks
	/// reach the top level, 10, where the button hides.
	/// </summary>
	[Fact]
	public void UpgradesCostTheirPriceAndAreReequippedForFree() {
		Menu();
		Run("click SelectWorld");
		Run("click SelectVehicle");
		int price = GameManager.settings.UpgradePrice(1, 2);
		Assert.Equal(price.ToString(), Text("Price0"));
		Run("click Upgrade0");
		Assert.Equal(2500 - price, GameManager.coins);

		game.playerData.coins = 0;
		Run("click Downgrade0");
		Assert.False(Shown("Price0"));
		Run("click Upgrade0");
		Assert.Equal(2, game.GetEquippedUpgradeLevel("rusty", 0));
		Run("click Upgrade0");
		Assert.True(Shown("Converter"));
		Run("click ConverterClose");
		Assert.Equal(2, game.GetEquippedUpgradeLevel("rusty", 0));

		game.playerData.coins = 1000000;
		for (int level = 3; level <= 10; level++) {
			Run("click Upgrade0");
		}
		Assert.Equal(10, game.GetAvailableUpgradeLevel("rusty", 0));
		Assert.False(Shown("Upgrade0"));
	}

	/// <summary>
	/// Converting one jam covers the desert: 15 jams become 14 and coins end at 2500 + coinsPerJam
	/// - 5000. With no jams left, Convert opens the store showing the shortfall.
	/// </summary>
	[Fact]
	public void TheConverterTurnsJamsIntoCoinsAndOpensTheStoreWhenShort() {
		Menu();
		Run("drag WorldsScroll -300");
		Run("click SelectWorld");
		Run("click Convert");
		Assert.Equal(14, GameManager.jams);
		Assert.Equal(2500 + GameManager.settings.coinsPerJam - 5000, GameManager.coins);
		Assert.True(game.IsWorldUnlocked("desert"));
		Assert.False(Shown("Converter"));
		Assert.True(Shown("Vehicles"));

		game.playerData.jams = 0;
		Run("drag VehiclesScroll -300");
		Run("click SelectVehicle");
		Run("click Convert");
		Assert.True(Shown("Store"));
		Assert.Equal("YOU NEED: 5", Text("StoreNeed"));
	}

	/// <summary>
	/// onClick is invoked directly so "PROCESSING..." can be read before a frame runs. Unpaid, the
	/// purchase fails and the buttons hide for about 3 s; paid, Buy1 takes jams from 15 to 45 and
	/// sets premium.
	/// </summary>
	[Fact]
	public void TheStoreShowsPricesRefusesPaymentAndSellsWhenPaid() {
		Menu();
		Find("OpenStore").GetComponent<Button>().onClick.Invoke();
		Assert.Equal("PROCESSING...", Text("StoreText"));
		Run("wait 0.1");
		Assert.False(Shown("StoreText"));
		Assert.Equal("$0.99", Find("Buy0").transform.FindChild("txt_price").GetComponent<Text>().text);

		Run("click Buy0");
		Run("wait 0.1");
		Assert.Equal("SOMETHING WENT WRONG. PLEASE, TRY LATER!", Text("StoreText"));
		Assert.False(Shown("Buy0"));
		Run("wait 3");
		Assert.True(Shown("Buy0"));
		Assert.Equal(15, GameManager.jams);

		AppStore.paid = true;
		Run("click Buy1");
		Run("wait 0.1");
		Assert.Equal(45, GameManager.jams);
		Assert.True(GameManager.premium);
		Assert.False(Shown("Store"));
	}

	/// <summary>
	/// Music off disables its source and sound off sets sfxVolume to -80; all three choices survive
	/// a restart.
	/// </summary>
	[Fact]
	public void SettingsChangeTheManagersAndPersist() {
		Menu();
		Run("click OpenSettings");
		Run("click Music");
		Run("click Sound");
		Run("click Recording");
		Assert.False(AudioManager.instance.musicOn);
		Assert.False(AudioManager.instance.musicSources[0].enabled);
		float volume;
		AudioManager.instance.audioMixer.GetFloat("sfxVolume", out volume);
		Assert.Equal(-80, volume);
		Assert.False(game.recordingEnabled);

		Menu();
		Assert.False(AudioManager.instance.musicOn || AudioManager.instance.sfxOn || game.recordingEnabled);
		Run("click OpenSettings");
		Assert.True(Find("Music").GetComponent<Toggle>().isOn);
		Assert.False(Find("Recording").GetComponent<Toggle>().isOn);
	}

	/// <summary>
	/// Level 3, cooled for 100 s, shows 0.3 with 08:20 (500 s) left. At level 10, Play stays in
	/// Main, charges jamsCoolDown jams and lowers the level to 9.
	/// </summary>
	[Fact]
	public void TheGaugeFollowsTheTemperatureAndAnOverheatedVehicleCoolsForJams() {
		Menu();
		game.playerData.temperatures["rusty"] = new long[] { 3, game.GetTimestamp() - 100 };
		Run("click SelectWorld");
		TemperatureGaugeScript gauge = Find("Rusty").GetComponentInChildren<TemperatureGaugeScript>();
		Assert.Equal(0.3f, gauge.value, 3);
		Assert.Equal("08:20", gauge.timeText.text);

		game.playerData.temperatures["rusty"] = new long[] { 10, game.GetTimestamp() };
		Run("click SelectVehicle");
		Run("click Play");
		Run("wait 0.1");
		Assert.Equal(new[] { "Main" }, Host.loadedScenes);
		Assert.Equal(15 - GameManager.settings.jamsCoolDown, GameManager.jams);
		Assert.Equal(9, game.GetTemperature()[0]);
		Run("click Play");
		Run("wait 0.1");
		Assert.Equal("Forest", Host.loadedScenes[0]);
	}

	/// <summary>
	/// Only "forest-&lt;vehicle&gt;" keys are listed, best first with upper-cased names; the plain
	/// "forest" key and desert keys are left out.
	/// </summary>
	[Fact]
	public void TheLeaderboardListsTheWorldsBestsPerVehicleBestFirst() {
		Menu();
		game.playerData.bestDistances["forest"] = 80;
		game.playerData.bestDistances["forest-rusty"] = 50;
		game.playerData.bestDistances["forest-jeep"] = 80;
		game.playerData.bestDistances["desert-rusty"] = 10;
		Run("wait 0.1");
		Assert.Equal("JEEP: 80m\nRUSTY: 50m\n", Find("ForestLeaderboard").GetComponentInChildren<LeaderboardScript>().text.text);
	}
}
