/*
 * Keeps one game manager alive across scene loads and routes every change to the player's saved
 * progress through it: jams, coins, world and vehicle unlocks, per-vehicle upgrade levels, vehicle
 * heat and distance records. Awake sets up the single instance, loads the settings asset and the
 * player data, and subscribes to recording readiness. Static wrappers forward to that instance and
 * return false or zero when there is none. Play runs as SelectWorld and SelectCar, then StartGame,
 * which copies the equipped upgrades, heats the car and loads the world scene; SaveRide then
 * records the result. Most changes rewrite the whole data file through Save.
 */
using UnityEngine;

using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class GameManager : MonoBehaviour {
	/*
	 * Singleton accessors
	 */
	public static GameManager instance;
	/// <summary>
	/// Shared across instances; assigned only by the first instance's Awake, before Load, which
	/// reads starting balances from it.
	/// </summary>
	public static GameSettings settings;
	
	/*
	 * Transient data
	 */
	[NonSerialized]
	public bool readyForRecording;
	
	[NonSerialized]
	public string world;
	
	[NonSerialized]
	public GameObject car;
	
	[NonSerialized]
	public CarScript carScript;
	
	[NonSerialized]
	public int[] upgradeLevels = {1, 1, 1, 1};
	
	[NonSerialized]
	public PlayerData playerData;
	
	[NonSerialized]
	public bool playing;
	
	/// <summary>
	/// Set to the Unix epoch in UTC, so GetTimestamp yields whole seconds since 1970.
	/// </summary>
	private DateTime epochStart;
	
	public bool recordingEnabled {
		get {
			// A missing key reads as 1, so recording counts as enabled until the player turns it
			// off; the setter saves preferences at once.
			return PlayerPrefs.GetInt("everyplay_on", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt("everyplay_on", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
	
	/*
	 * Initialization and loading
	 */
	
	void Awake () {
		// The first instance survives scene loads and initializes; any later copy destroys its own
		// game object, so scene-placed duplicates do nothing.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			
			settings = (GameSettings) Resources.Load(GameSettings.file);

			Load();
			
			readyForRecording = Everyplay.IsRecordingSupported();
			Everyplay.ReadyForRecording += OnReadyForRecording;
		}
		else if (instance != this) {
			Destroy(gameObject);
		}
		
		epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}
	
	/*
	 * Daily gifts
	 */
	 
	public static bool IsDailyGiftAvailable() {
		return instance != null ? instance._IsDailyGiftAvailable() : false;
	}
	
	private bool _IsDailyGiftAvailable() {
		if (playerData.lastDailyGiftTimestamp > 0) {
			// 43200 seconds is 12 hours, and no gift is offered during a ride; a gift taken at
			// t=1000 is available again from t=44200.
			return !playing && (GetTimestamp() - playerData.lastDailyGiftTimestamp >= 43200L);
		}
		else {
			// A zero timestamp marks a player who has never checked. It becomes 1 and reports no
			// gift, so the next check sees 1 and offers a gift at once. The value is only written
			// to disk by a later Save.
			playerData.lastDailyGiftTimestamp = 1;
			return false;
		}
	}
	
	public static void ConsumeDailyGift(int jams) {
		if (instance != null) {
			instance._ConsumeDailyGift(jams);
		}
	}
	
	private void _ConsumeDailyGift(int jams) {
		// The new timestamp reaches disk through the Save inside _AddJams.
		playerData.lastDailyGiftTimestamp = GetTimestamp();
		_AddJams(jams);
	}

	/*
	 * Core flow: selection and upgrades
	 */
	 
	public void SelectWorld(string name) {
		world = name;
		PlayerPrefs.SetString("last_world", name);
	}
	
	public void SelectCar(GameObject prefab) {
		car = prefab;
		carScript = car.GetComponent<CarScript>();
		
		PlayerPrefs.SetString("last_vehicle", carScript.identifier);
	}
	
	public void SetUpgrade(int upgrade, int level) {
		upgradeLevels[upgrade] = level;
	}
	
	public void StartGame() {
		for (int u = 0; u < 4; u++) {
			// Needs SelectCar to have run, since carScript supplies the identifier; upgrades are
			// read per slot with a default of 1.
			upgradeLevels[u] = GetEquippedUpgradeLevel(carScript.identifier, u);
		}
		
		IncreaseTemperature(carScript.identifier);
		playing = true;
		
		Application.LoadLevel(world);
	}
	
	/*
	 * Game logic
	 */
	
	public void OnReadyForRecording(bool enabled) {
		if (enabled) {
			readyForRecording = true;
		}
	}

	public static bool premium {
		get { return instance != null ? instance.playerData.premium : false; }
	}
	
	public static void SetPremium() {
		if (instance != null) {
			instance.playerData.premium = true;
		}
	}
	
	/*
	 * Jams
	 */
	
	public static int jams {
		get { return instance != null ? instance.playerData.jams : 0; }
	}
	
	public static void AddJams(int jams) {
		if (instance != null) {
			instance._AddJams(jams);
		}
	}
	
	private void _AddJams(int jams) {
		playerData.jams += jams;
		Save();
	}
	
	public static bool SpendJams(int jams, bool save=true) {
		return instance != null ? instance._SpendJams(jams, save) : false;
	}
	
	private bool _SpendJams(int jams, bool save=true) {
		// The balance changes only when it covers the whole amount. Passing save=false lets a
		// caller combine this with another change in one Save.
		if (playerData.jams >= jams) {
			playerData.jams -= jams;
			if (save)
				Save();
			return true;
		}
		else {
			return false;
		}
	}
	
	public static bool ConvertJams(int jams) {
		return instance != null ? instance._ConvertJams(jams) : false;
	}
	
	private bool _ConvertJams(int jams) {
		// Spends without saving, then credits coins and saves once, so both balances are written
		// together; 5 jams at coinsPerJam 100 give 500 coins.
		if (_SpendJams(jams, false)) {
			playerData.coins += jams * settings.coinsPerJam;
			Save();
			return true;
		}
		return false;
	}
	
	/*
	 * Coins
	 */
	 
	public static int coins {
		get { return instance != null ? instance.playerData.coins : 0; }
	}
	
	public void AddCoins(int coins, bool save=true) {
		playerData.coins += coins;
		if (save)
			Save();
	}
	
	public void SaveRide(string reason, int meters, int coins, int time) {
		playerData.coins += coins;
		
		// Best distances use two keys, the lowercased world and world-car; world "Forest" with car
		// "truck" gives "forest" and "forest-truck". Total distance is kept per car.
		string row = world.ToLower();
		string col = car.GetComponent<CarScript>().identifier;
		
		if (meters > GetBestDistance(row)) {
			playerData.bestDistances[row] = meters;
		}
		
		if (meters > GetBestDistance(row + "-" + col)) {
			playerData.bestDistances[row + "-" + col] = meters;
		}
		
		playerData.totalDistances[col] = GetTotalDistance(col) + meters;
		
		Save();
		
		ServerManager.instance.SendRide(playerData.guid, row, col, upgradeLevels, reason, meters, coins, time);
	}
	
	/*
	 * Unlockables core
	 */
	
	public bool IsWorldUnlocked(string world) {
		return playerData.unlockedWorlds.Contains(world);
	}
	
	public bool UnlockWorld(string world, int price) {
		// Unlocking something already owned returns true and charges nothing; a price equal to the
		// balance is allowed.
		if (IsWorldUnlocked(world)) {
			return true;
		}
		
		if (price <= playerData.coins) {
			playerData.coins -= price;
			playerData.unlockedWorlds.Add(world);
			Save();
			
			return true;
		}
		else {
			return false;
		}
	}
	
	public bool IsVehicleUnlocked(string vehicle) {
		return playerData.unlockedVehicles.Contains(vehicle);
	}
	
	public bool UnlockVehicle(string vehicle, int price) {
		if (IsVehicleUnlocked(vehicle)) {
			return true;
		}
		
		if (price <= playerData.coins) {
			playerData.coins -= price;
			playerData.unlockedVehicles.Add(vehicle);
			Save();
			
			return true;
		}
		else {
			return false;
		}
	}
	
	/*
	 * Upgrades
	 */
	
	public int GetEquippedUpgradeLevel(string vehicle, int upgrade) {
		return playerData.equippedUpgradeLevels.ContainsKey(vehicle) ? playerData.equippedUpgradeLevels[vehicle][upgrade] : 1;
	}
	
	public int GetAvailableUpgradeLevel(string vehicle, int upgrade) {
		return playerData.availableUpgradeLevels.ContainsKey(vehicle) ? playerData.availableUpgradeLevels[vehicle][upgrade] : 1;
	}
	
	public bool UpgradeUpgrade(string vehicle, int upgrade) {
		int equipped = GetEquippedUpgradeLevel(vehicle, upgrade);
		int available = GetAvailableUpgradeLevel(vehicle, upgrade);
		
		int level = equipped + 1;
		bool pass = false;
		bool bought = false;
		
		// A level bought before but unequipped is re-equipped free; otherwise the next level is
		// bought if below the max and affordable. Max and price come from the selected car's
		// script, not from the vehicle argument. With equipped 2 and available 3, level 3 is free;
		// with 3 and 3 and max 5, level 4 is charged and becomes available.
		if (equipped < available) {
			pass = true;
		}
		else {
			int maxLevel = carScript.upgradeMaxLevels[upgrade];
			
			if (equipped < maxLevel) {
				int price = GetUpgradePrice(vehicle, upgrade, level);
				
				if (price <= playerData.coins) {
					playerData.coins -= price;
					pass = true;
					bought = true;
				}
			}
		}
		
		if (pass) {
			if (equipped >= available) {
				SetAvailableUpgradeLevel(vehicle, upgrade, level);
			}
			
			// Only a purchase saves here; a free re-equip stays in memory until a later Save.
			SetUpgradeLevel(vehicle, upgrade, level, bought);
			return true;
		}
		else {
			return false;
		}
	}
	
	public int GetUpgradePrice(string vehicle, int upgrade, int level) {
		return settings.UpgradePrice(carScript.upgradePriceTiers[upgrade], level);
	}
	
	public bool DowngradeUpgrade(string vehicle, int upgrade) {
		int equipped = GetEquippedUpgradeLevel(vehicle, upgrade);
		
		if (equipped > 1) {
			// Available level is left unchanged, so going back up later costs nothing.
			SetUpgradeLevel(vehicle, upgrade, equipped - 1, false);
			return true;
		}
		else {
			return false;
		}
	}
	
	private void SetUpgradeLevel(string vehicle, int upgrade, int level, bool save) {
		if (!playerData.equippedUpgradeLevels.ContainsKey(vehicle)) {
			// New vehicles start at level 1 in every slot, matching the getters' default.
			playerData.equippedUpgradeLevels[vehicle] = new int[] {1, 1, 1, 1};
		}
		
		playerData.equippedUpgradeLevels[vehicle][upgrade] = level;
		
		if (save)
			Save();
	}
	
	private void SetAvailableUpgradeLevel(string vehicle, int upgrade, int level) {
		if (!playerData.availableUpgradeLevels.ContainsKey(vehicle)) {
			playerData.availableUpgradeLevels[vehicle] = new int[] {1, 1, 1, 1};
		}
		
		playerData.availableUpgradeLevels[vehicle][upgrade] = level;
	}
	
	/*
	 * Vehicle temperatures
	 */
	 
	public long[] GetTemperature(string vehicle=null) {
		if (vehicle == null) {
			vehicle = carScript.identifier;
		}
		
		// 0: temp level
		// 1: last updated
		
		if (playerData.temperatures.ContainsKey(vehicle)) {
			long[] temperature = playerData.temperatures[vehicle];
			
			// Cooling is applied lazily, one level per full coolDownInterval elapsed. The stamp
			// advances by whole intervals only, so the remainder carries over. With level 3, stamp
			// 250 seconds old and interval 100: two intervals pass, giving level 1 and a stamp 200
			// later. If the intervals reach the level, a zeroed pair is returned. The stored array
			// may be changed in place.
			if (temperature[0] > 0) {
				long timeDifference = GetTimestamp() - temperature[1];
				long coolDownDifference = timeDifference / settings.coolDownInterval;
				
				if (coolDownDifference > 0) {
					if (temperature[0] <= coolDownDifference) {
						temperature = new long[2];
					}
					else {
						temperature[0] -= coolDownDifference;
						temperature[1] += coolDownDifference * settings.coolDownInterval;
					}
				}
			}
			
			return temperature;
		}
		else {
			return new long[2];
		}
	}
	
	public void IncreaseTemperature(string vehicle) {
		long[] temperature = GetTemperature(vehicle);
		
		if (temperature[0] == 0) {
			// A cold vehicle starts at 2 when more than one vehicle is unlocked, else 1, and the
			// stamp starts then. A warm one gains 1, or 2 while below 10 with several vehicles
			// unlocked.
			temperature[0] = playerData.unlockedVehicles.Count > 1 ? 2 : 1;
			temperature[1] = GetTimestamp();
		}
		else {
			temperature[0] += 1;
			
			if (temperature[0] < 10 && playerData.unlockedVehicles.Count > 1) {
				temperature[0] += 1;
			}
		}
		
		playerData.temperatures[vehicle] = temperature;
		Save();
	}
	
	public static void CoolDown(string vehicle=null, bool save=true) {
		if (instance != null) {
			instance._CoolDown(vehicle, save);
		}
	}
	
	private void _CoolDown(string vehicle, bool save=true) {
		if (vehicle == null) {
			vehicle = carScript.identifier;
		}

		long[] temperature = GetTemperature(vehicle);
		
		if (temperature[0] > 0) {
			// Never drops below zero; the lazily cooled value is stored as well.
			temperature[0] -= 1;
		}
		
		playerData.temperatures[vehicle] = temperature;
		
		if (save)
			Save();
	}
	
	/*
	 * Distances
	 */
	 
	public int GetBestDistance(string world=null) {
		if (world == null) {
			// Defaults to the current world lowercased, the same key SaveRide writes.
			world = this.world.ToLower();
		}
		return playerData.bestDistances.ContainsKey(world) ? playerData.bestDistances[world] : 0;
	}
	
	public long GetTotalDistance(string vehicle=null) {
		if (vehicle == null) {
			vehicle = carScript.identifier;
		}
		return playerData.totalDistances.ContainsKey(vehicle) ? playerData.totalDistances[vehicle] : 0;
	}
	
	/*
	 * Saving and loading
	 */
	
	public void Save () {
		BinaryFormatter formatter = new BinaryFormatter();
		// Each save replaces the whole file with the serialized PlayerData.
		FileStream file = File.Create(Application.persistentDataPath + "/data");
		
		try {
			formatter.Serialize(file, this.playerData);
		} finally {
			file.Close();
		}
	}
	
	public void Load() {
		string path = Application.persistentDataPath + "/data";
		
		if (File.Exists(path)) {
			FileStream file = File.Open(path, FileMode.Open);
			
			try {
				BinaryFormatter formatter = new BinaryFormatter();
				playerData = (PlayerData) formatter.Deserialize(file);
			}
			catch (System.Runtime.Serialization.SerializationException) { }
			
			file.Close();
		}
		
		if (playerData == null) {
			// A new profile gets a new guid and the starting balances from settings, and is
			// written out at once.
			playerData = new PlayerData();
			playerData.guid = Guid.NewGuid();
			playerData.jams = settings.jamsInitial;
			playerData.coins = settings.coinsInitial;
			
			Save();
		}
	}

	public long GetTimestamp() {
		// Fractional seconds are truncated by the cast to long.
		return (long) (DateTime.UtcNow - epochStart).TotalSeconds;
	}
}
