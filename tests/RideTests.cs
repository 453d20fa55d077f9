/*
 * Starts rides from the menu and plays them with text commands: "key down up" holds the gas, "move
 * n" shifts the car, "wait s" advances time and "click" presses buttons. The checks cover driving,
 * pickups, each way a ride ends, saving and posting the result, refuels, ads, recording, the
 * level's bridge and water, and pausing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RideTests : GameTest {
	/// <summary>
	/// Play raises rusty's temperature to 1 before the scenes load, and the one upgrade bought
	/// reaches the car as level 2 in the first slot.
	/// </summary>
	[Fact]
	public void PlayWarmsTheVehicleAndLoadsTheWorldTheCarAndTheHud() {
		Menu();
		Run("click SelectWorld");
		Run("click SelectVehicle");
		Run("click Upgrade0");
		Run("click Play");
		Assert.Equal(1, game.GetTemperature("rusty")[0]);
		Run("wait 0.1");
		Assert.Equal(new[] { "Forest", "GameUI" }, Host.loadedScenes);
		CarScript car = GameObject.FindGameObjectWithTag("Player").GetComponent<CarScript>();
		Assert.Equal(new[] { 2, 1, 1, 1 }, car.upgradeLevels);
		Assert.NotNull(GameObject.FindGameObjectWithTag("EventSystem").GetComponent<UIScript>());
	}

	/// <summary>
	/// Gas turns on the rear motor. Speed is 0.3 at upgrade level 1 and 1 at level 10, and each
	/// second of gas burns fuelConsumptionActive. Moving 4 shows 6m, moving back keeps 6m, and a
	/// far move stops at 90m with progress 1.
	/// </summary>
	[Fact]
	public void GasDrivesTheCarAndTheHudFollowsItsPosition() {
		CarScript car = Ride();
		Run("key down up");
		Run("wait 1");
		Assert.True(car.chassis.GetComponents<WheelJoint2D>()[0].useMotor);
		Assert.Equal(-1500, car.rearWheel.GetComponent<Rigidbody2D>().angularVelocity);
		Assert.Equal(0.3f, car.speed, 3);
		float fuel = car.remainingFuel;
		Run("wait 1");
		Assert.Equal(fuel - car.fuelConsumptionActive, car.remainingFuel, 3);
		car.SetUpgradeLevels(10, 1, 1, 1);
		Run("wait 0.1");
		Assert.Equal(1, car.speed, 3);
		Run("key up up");
		Run("wait 0.1");
		Assert.False(car.chassis.GetComponents<WheelJoint2D>()[0].useMotor);

		Run("move 4");
		Assert.Equal("6m", Text("Distance"));
		Run("move -2");
		Assert.Equal("6m", Text("Distance"));
		Run("move 70");
		Assert.Equal("90m", Text("Distance"));
		Assert.Equal(1, GameObject.Find("EventSystem").GetComponent<UIScript>().progress);
	}

	/// <summary>
	/// Moving 4 picks up coins worth 10 and leaves two in the scene; the can reached by moving 7
	/// refills the tank from 0.5 to nearly full.
	/// </summary>
	[Fact]
	public void CoinsAndFuelCansAreCollected() {
		CarScript car = Ride();
		Run("move 4");
		Run("wait 1");
		Assert.Equal("10", Text("HudCoins"));
		Assert.Equal(2, Host.objects.FindAll(o => o.name == "Coin(Clone)").Count);

		car.remainingFuel = 0.5f;
		Run("move 7");
		Assert.True(car.remainingFuel > 0.95f);
	}

	/// <summary>
	/// Moving 61 reaches the finish and moving 40 crashes. The last case destroys the AudioManager
	/// and clears its instance, so the ride must end without sound; the 3.5 s wait lets the
	/// game-over screen appear.
	/// </summary>
	[Theory]
	[InlineData("move 61", "FINISHED")]
	[InlineData("move 40", "WASTED")]
	[InlineData("empty", "OUT OF FUEL")]
	[InlineData("give up", "YOU GAVE UP")]
	[InlineData("empty without audio", "OUT OF FUEL")]
	public void ARideEndsEachWayWithItsLabel(string how, string label) {
		CarScript car = Ride();
		if (how == "empty without audio") {
			UnityEngine.Object.Destroy(AudioManager.instance.gameObject);
			AudioManager.instance = null;
		}
		if (how.StartsWith("empty")) {
			car.remainingFuel = 0;
		}
		else if (how == "give up") {
			Run("click Pause");
			Run("click GiveUp");
		}
		else {
			Run(how);
		}
		Run("wait 3.5");
		Assert.Equal(label, Text("GameOverText"));
	}

	/// <summary>
	/// Binding port 0 and then stopping yields a free port for an HttpListener that logs each
	/// request's path and body. The url is set before Ride, which passes it to Setup. Moving 8
	/// gives 12m and 30 coins (2500 to 2530). Frames are then pumped until both the init and ride
	/// posts arrive, with the upgrades URL-encoded as 1%2C1%2C1%2C1.
	/// </summary>
	[Fact]
	public void TheEndOfARideIsSavedAndPosted() {
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		List<string> posts = new List<string>();
		Task.Run(() => {
			while (server.IsListening) {
				HttpListenerContext context = server.GetContext();
				lock (posts) {
					posts.Add(context.Request.Url.AbsolutePath + "?" + new System.IO.StreamReader(context.Request.InputStream).ReadToEnd());
				}
				context.Response.Close();
			}
		});

		Ride();
		Run("move 8");
		Run("click Pause");
		Run("click GiveUp");
		Assert.Equal("DISTANCE: 12m", Text("GameOverDistance"));
		Assert.Equal(2530, GameManager.coins);
		Assert.Equal(12, game.GetBestDistance("forest"));
		Assert.Equal(12, game.GetBestDistance("forest-rusty"));
		Assert.Equal(12, game.GetTotalDistance("rusty"));
		Assert.Equal(1, game.GetTemperature("rusty")[0]);
		for (int i = 0; i < 100 && posts.Count < 2; i++) {
			Thread.Sleep(20);
			Run("wait 0.02");
		}
		server.Close();
		Assert.Contains(posts, p => p == "/init?guid=" + game.playerData.guid);
		Assert.Contains(posts, p => p.StartsWith("/ride?guid=" + game.playerData.guid + "&world=forest&vehicle=rusty&upgrades=1%2C1%2C1%2C1&reason=gaveup&meters=12&coins=30&time="));

		Run("click Next");
		Run("click SelectWorld");
		Run("click SelectVehicle");
		Run("click Play");
		Run("wait 0.5");
		Run("click Pause");
		Run("click GiveUp");
		Assert.Equal(1, game.GetTemperature("rusty")[0]);
	}

	/// <summary>
	/// The first refuel offer costs 5 jams, and an ad pays it once and resumes time. The next
	/// refuel took all 15 jams and the third asks 25, so the price rises by 10 per refuel even when
	/// an ad paid; short of jams, the game stays paused and the store opens.
	/// </summary>
	[Fact]
	public void RefuelForRisingJamsThroughTheStoreAndOnceForAnAd() {
		CarScript car = Ride();
		car.remainingFuel = 0.1f;
		Run("wait 0.1");
		Assert.Equal("5", Text("RefuelJams"));
		Run("click RefuelAd");
		Assert.Equal(1, Time.timeScale);
		Assert.True(car.remainingFuel > 0.95f);

		car.remainingFuel = 0.1f;
		Run("wait 0.1");
		Assert.False(Shown("RefuelAd"));
		Run("click RefuelJams");
		Assert.Equal(0, GameManager.jams);
		Assert.True(car.remainingFuel > 0.95f);

		car.remainingFuel = 0.1f;
		Run("wait 0.1");
		Run("click RefuelJams");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("YOU NEED: 25", Text("StoreNeed"));
	}

	/// <summary>
	/// The ad reward pays rewardGameOver once, and Next shows the available interstitial, using it
	/// up, before returning to Main. As premium, six fetches make no interstitial available.
	/// </summary>
	[Fact]
	public void AGameOverAdRewardsOnceAndNextShowsAnInterstitialAfterThePostponement() {
		Ride();
		for (int i = 0; i < 5; i++) {
			AdManager.Fetch("interstitial");
		}
		Run("click Pause");
		Run("click GiveUp");
		Run("click WatchAd");
		Assert.Equal(2500 + GameManager.settings.rewardGameOver, GameManager.coins);
		Assert.Equal("REWARDED: " + GameManager.settings.rewardGameOver, Text("Rewarded"));
		Assert.False(Shown("WatchAd"));
		Assert.True(AdManager.IsAvailable("interstitial"));
		Run("click Next");
		Assert.False(AdManager.IsAvailable("interstitial"));
		Assert.Equal(new[] { "Main" }, Host.loadedScenes);

		GameManager.SetPremium();
		for (int i = 0; i < 6; i++) {
			AdManager.Fetch("interstitial");
		}
		Assert.False(AdManager.IsAvailable("interstitial"));
	}

	/// <summary>
	/// Recording runs during the ride and stops at game over, and the replay carries the world,
	/// vehicle, 6m and 10 coins.
	/// </summary>
	[Fact]
	public void ARecordedRideIsReplayedWithItsMetadata() {
		Ride();
		Assert.True(Everyplay.recording);
		Run("move 4");
		Run("click Pause");
		Run("click GiveUp");
		Assert.False(Everyplay.recording);
		Run("click Replay");
		Assert.Equal("world=Forest vehicle=rusty meters=6 coins=10 ", Everyplay.played);
	}

	/// <summary>
	/// Each of the five planks hinges to the previous one's body, and the last has a second hinge.
	/// The water is a trigger feeding an area effector whose 90° force angle pushes up.
	/// </summary>
	[Fact]
	public void TheBridgeIsAHingedChainAndTheWaterPushesUp() {
		Ride();
		Transform bridge = GameObject.Find("Bridge").transform;
		Assert.Equal(5, bridge.childCount);
		for (int i = 1; i < 5; i++) {
			Assert.Same(bridge.GetChild(i - 1).GetComponent<Rigidbody2D>(), bridge.GetChild(i).GetComponent<HingeJoint2D>().connectedBody);
		}
		Assert.Equal(2, bridge.GetChild(4).GetComponents<HingeJoint2D>().Length);

		GameObject water = GameObject.Find("Water");
		Assert.Equal(8, water.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.True(water.GetComponent<BoxCollider2D>().isTrigger && water.GetComponent<BoxCollider2D>().usedByEffector);
		Assert.Equal(90, water.GetComponent<AreaEffector2D>().forceAngle);
	}

	/// <summary>
	/// Pause sets time scale 0 and pauses audio; Restart reloads with time 1 and 0m, and Menu
	/// returns to Main.
	/// </summary>
	[Fact]
	public void PauseResumeRestartAndMenu() {
		Ride();
		Run("click Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		Run("click Resume");
		Assert.Equal(1, Time.timeScale);
		Run("move 4");
		Run("click Pause");
		Run("click Restart");
		Run("wait 0.5");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("0m", Text("Distance"));
		Run("click Pause");
		Run("click Menu");
		Assert.Equal(new[] { "Main" }, Host.loadedScenes);
	}
}
