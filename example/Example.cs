// The host's part: what the engine would load and show. It makes the assets (prefabs, clips, blank
// sprites) and the scenes the game's build would hold, runs frames, takes the player's input as
// typed commands and shows the screen as text. No scene files: each scene is a function.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Vehicle prefabs built by MakeAssets; the menu's vehicle buttons take them, and being public they
/// can also be read from outside this class.
/// </summary>
public static class Example {
	public static GameObject rusty, jeep;

	/// <summary>
	/// Prefabs made once by MakeAssets and only referenced by the scene functions, so Setup must
	/// run MakeAssets before any scene is built.
	/// </summary>
	static GameObject gameManager, serverManager, audioManager, storeManager, adManager;
	static GameObject coin, fuelCan, segment, temperatureGauge, leaderboard;
	static AudioClip coinClip, fuelCanClip, deadClip;

	/// <summary>
	/// Takes an optional server URL and save folder, reads one command per input line and prints
	/// any non-empty result until input ends or a quit command arrives.
	/// </summary>
	public static void Main(string[] args) {
		// The default URL ends in a slash because ServerManager appends its paths, such as "init",
		// straight onto it.
		string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
		// A relative folder is made absolute against the working directory; CreateDirectory leaves
		// an existing folder as it is.
		string save = Path.GetFullPath(args.Length > 1 ? args[1] : "save");
		Directory.CreateDirectory(save);
		Setup(save, url);
		Start();
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			string output = Run(line);
			if (output != "")
				System.Console.WriteLine(output);
			// Run has already saved the prefs for a lone "quit", so returning here skips nothing;
			// at end of input the loop falls through to the save below instead.
			if (line.Trim() == "quit")
				return;
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Resets the host to the data folder, builds the shared assets, then registers each scene's
	/// builder under its name; Loading is registered first, matching Start's LoadLevel(0).
	/// </summary>
	public static void Setup(string dataPath, string serverUrl) {
		Host.Reset(dataPath);
		MakeAssets(serverUrl);
		Host.AddScene("Loading", MakeLoading);
		Host.AddScene("Main", MakeMain);
		Host.AddScene("GameUI", MakeGameUI);
		// Both worlds use the same builder, so Forest and Desert get the same course; only the
		// scene name differs.
		Host.AddScene("Forest", MakeLevel);
		Host.AddScene("Desert", MakeLevel);
	}

	/// <summary>
	/// Must follow Setup; it loads the first scene and runs one frame before any command is read.
	/// </summary>
	public static void Start() {
		Application.LoadLevel(0);
		Host.Frame();
	}

	/*
	 * Typed commands
	 */

	public static string Run(string command) {
		// Splits on spaces and tabs with empty entries dropped, so "click   Play" gives exactly
		// two words.
		string[] w = command.Trim().Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
		string verb = w.Length > 0 ? w[0] : "";
		float number = 0;
		// The last word is parsed with the invariant culture, so "wait 0.5" reads 0.5 in any
		// locale; a one-word command never has a number.
		bool hasNumber = w.Length > 1 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		string result = "";

		// && binds tighter than ||, so this matches an empty line or a lone "screen"; the screen
		// text is taken before the frame that closes this method.
		if (verb == "" || verb == "screen" && w.Length == 1) {
			// What is shown now; then the command's frame.
			result = verb == "" ? "" : ScreenText();
		}
		else if (verb == "click" && w.Length == 2) {
			result = Click(w[1]);
		}
		else if (verb == "key" && w.Length == 3 && (w[1] == "down" || w[1] == "up")) {
			if (w[1] == "down")
				Host.Press(w[2]);
			else
				Host.Release(w[2]);
		}
		else if (verb == "drag" && w.Length == 3 && hasNumber) {
			// Drag and Move run their own frames, so they return early and skip the closing frame
			// below; wait does the same through Host.Run.
			return Drag(w[1], number);
		}
		else if (verb == "move" && w.Length == 2 && hasNumber) {
			return Move(number);
		}
		else if (verb == "wait" && w.Length == 2 && hasNumber) {
			Host.Run(number);
			return "";
		}
		else if (verb == "quit" && w.Length == 1) {
			// The engine saves the prefs when the game quits.
			PlayerPrefs.Save();
		}
		else {
			// An unknown command is reported but still falls through to the frame below, so time
			// moves on.
			result = "unknown command: " + command.Trim();
		}
		// Click, key, screen, quit, an empty line and an unknown command each advance one frame
		// here, so a click's effects show on the next screen command.
		Host.Frame();
		return result;
	}

	/// <summary>
	/// Lists the loaded scenes, then one line per Text, Button or Toggle on each active object in
	/// Host.objects order; a caption button yields both its text line and its button line.
	/// </summary>
	static string ScreenText() {
		List<string> lines = new List<string>();
		lines.Add("scenes: " + string.Join(", ", Host.loadedScenes));
		foreach (GameObject o in Host.objects) {
			// Destroyed objects compare equal to null in Unity, and activeInHierarchy is false
			// under an inactive parent, so a closed panel's children are skipped.
			if (o == null || !o.activeInHierarchy)
				continue;
			Text text = o.GetComponent<Text>();
			if (text != null)
				lines.Add(o.name + ": " + (text.text ?? "").TrimEnd('\n').Replace("\n", " | "));
			Button button = o.GetComponent<Button>();
			if (button != null)
				lines.Add("[" + o.name + "]" + (button.interactable ? "" : " (off)"));
			Toggle toggle = o.GetComponent<Toggle>();
			if (toggle != null)
				lines.Add((toggle.isOn ? "[x] " : "[ ] ") + o.name);
		}
		return string.Join("\n", lines);
	}

	/// <summary>
	/// Returns the first object in Host.objects order with this name that is active and carries a
	/// T, or null; when names repeat, later matches are never reached.
	/// </summary>
	static GameObject FindActive<T>(string name) where T : Component {
		foreach (GameObject o in Host.objects)
			if (o != null && o.name == name && o.activeInHierarchy && o.GetComponent<T>() != null)
				return o;
		return null;
	}

	static string Click(string name) {
		// Looking up Selectable finds both buttons and toggles with one search.
		GameObject o = FindActive<Selectable>(name);
		Button button = o != null ? o.GetComponent<Button>() : null;
		Toggle toggle = o != null ? o.GetComponent<Toggle>() : null;
		// Also covers an active Selectable that is neither a Button nor a Toggle.
		if (button == null && toggle == null)
			return "no such button: " + name;
		if (!o.GetComponent<Selectable>().interactable)
			return "button is off: " + name;
		// As the event system does, an exception in a handler is logged and the game goes on.
		try {
			// A toggle is flipped by setting isOn, which in Unity raises onValueChanged when the
			// value changes, so the settings handlers run.
			if (button != null)
				button.onClick.Invoke();
			else
				toggle.isOn = !toggle.isOn;
		}
		catch (System.Exception e) {
			// The exception is logged and the command still returns an empty result.
			Debug.LogException(e);
		}
		return "";
	}

	/// <summary>
	/// Imitates a drag on a named scroll view: begin-drag handlers, the content shifted by dx, one
	/// frame, end-drag handlers, then half a second of run time.
	/// </summary>
	static string Drag(string name, float dx) {
		GameObject o = FindActive<ScrollRect>(name);
		if (o == null) {
			// A failed lookup still runs a frame, as Run does for the other commands.
			Host.Frame();
			return "no such scroll view: " + name;
		}
		ScrollRect scroll = o.GetComponent<ScrollRect>();
		PointerEventData data = new PointerEventData();
		// Every component on the scroll view's object is checked for the interface, so ScrollRect
		// and any script beside it get the calls.
		foreach (Component c in o.GetComponents<Component>())
			if (c is IBeginDragHandler)
				((IBeginDragHandler)c).OnBeginDrag(data);
		// The shift lands between begin and end, with a frame in between, so the moved content is
		// in place before the drag ends.
		scroll.content.anchoredPosition += new Vector2(dx, 0);
		Host.Frame();
		foreach (Component c in o.GetComponents<Component>())
			if (c is IEndDragHandler)
				((IEndDragHandler)c).OnEndDrag(data);
		Host.Run(0.5f);
		return "";
	}

	// The physics' part: the car goes where the player says, a quarter unit a frame at most.
	static string Move(float dx) {
		// Only the vehicle roots made by MakeVehicle carry the Player tag here.
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player == null) {
			Host.Frame();
			return "no player";
		}
		// Splits dx into equal steps no longer than 0.25: dx 1 gives 4 steps of 0.25, dx -2.6
		// gives 11 steps of about -0.236, and dx 0 still gives one step and one frame.
		int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(dx) / 0.25f));
		// Stops early when the player object is destroyed during the move; a frame follows each
		// step so whatever reacts to the new position does so before the next one.
		for (int i = 0; i < steps && player != null; i++) {
			// Only the root moves; its children follow through the transform hierarchy.
			player.transform.position += new Vector3(dx / steps, 0, 0);
			Host.Frame();
		}
		return "";
	}

	/*
	 * Helpers
	 */

	static GameObject Obj(string name, Transform parent, float x, float y, int layer = 0) {
		GameObject o = new GameObject(name);
		// SetParent with false keeps the local values, so x and y are relative to the parent.
		if (parent != null)
			o.transform.SetParent(parent, false);
		o.transform.localPosition = new Vector3(x, y, 0);
		o.layer = layer;
		return o;
	}

	static BoxCollider2D Box(GameObject o, float width, float height) {
		BoxCollider2D box = o.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>
	/// Active state is set before parenting; components on an object created inactive, like the
	/// Settings or Store panel, get no Awake until it is first shown.
	/// </summary>
	static GameObject UI(string name, Transform parent, bool active = true) {
		GameObject o = new GameObject(name, typeof(RectTransform));
		o.SetActive(active);
		if (parent != null)
			o.transform.SetParent(parent, false);
		return o;
	}

	/// <summary>
	/// The cast holds only for objects made by UI, which carry a RectTransform.
	/// </summary>
	static RectTransform Rect(GameObject o, float width, float height) {
		RectTransform rect = (RectTransform)o.transform;
		rect.sizeDelta = new Vector2(width, height);
		return rect;
	}

	static Text MakeText(string name, Transform parent, string text, bool active = true) {
		Text t = UI(name, parent, active).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image MakeImage(string name, Transform parent, float x = 0) {
		Image image = UI(name, parent).AddComponent<Image>();
		image.transform.localPosition = new Vector3(x, 0, 0);
		return image;
	}

	static Button MakeButton(string name, Transform parent, UnityAction onClick) {
		Button button = UI(name, parent).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>
	/// The caption Text sits on the button's own object, so ScreenText shows it as a text line
	/// beside the button line.
	/// </summary>
	static Button MakeCaptionButton(string name, Transform parent, string caption, UnityAction onClick) {
		Button button = MakeButton(name, parent, onClick);
		button.gameObject.AddComponent<Text>().text = caption;
		return button;
	}

	static Toggle MakeToggle(string name, Transform parent, UnityAction<bool> onChange) {
		Toggle toggle = UI(name, parent).AddComponent<Toggle>();
		toggle.onValueChanged.AddListener(onChange);
		return toggle;
	}

	/// <summary>
	/// Each source gets its own empty clip.
	/// </summary>
	static AudioSource Source(string name, Transform parent) {
		AudioSource source = Obj(name, parent, 0, 0).AddComponent<AudioSource>();
		source.clip = new AudioClip();
		return source;
	}

	/*
	 * Assets
	 */

	static void MakeAssets(string serverUrl) {
		// One mixer serves every snapshot made below, for both the audio and the ad manager.
		AudioMixer mixer = new AudioMixer();

		// The manager objects stay prefabs here; MakeMain hands them to the Loader.
		gameManager = new GameObject("GameManager");
		gameManager.AddComponent<GameManager>();

		serverManager = new GameObject("ServerManager");
		serverManager.AddComponent<ServerManager>().url = serverUrl;

		audioManager = new GameObject("AudioManager");
		AudioManager audio = audioManager.AddComponent<AudioManager>();
		audio.audioMixer = mixer;
		audio.menuSnapshot = new AudioMixerSnapshot(mixer);
		audio.gameplaySnapshot = new AudioMixerSnapshot(mixer);
		audio.pausedSnapshot = new AudioMixerSnapshot(mixer);
		audio.wastedSnapshot = new AudioMixerSnapshot(mixer);
		audio.musicSources = new AudioSource[] { Source("Music0", audioManager.transform), Source("Music1", audioManager.transform) };
		audio.clickAudioSource = Source("Click", audioManager.transform);

		storeManager = new GameObject("StoreManager");
		StoreManager store = storeManager.AddComponent<StoreManager>();
		// Parallel arrays: the product at index i grants productJams[i] jams, so "jams_30" gives
		// 30.
		store.productIds = new string[] { "jams_10", "jams_30", "jams_80", "jams_200" };
		store.productJams = new int[] { 10, 30, 80, 200 };
		string[] prices = { "$0.99", "$2.99", "$6.99", "$14.99" };
		// Cleared first so that a second Setup starts from these four prices only; each price is
		// keyed by its product id.
		AppStore.priceList.Clear();
		for (int i = 0; i < 4; i++)
			AppStore.priceList[store.productIds[i]] = prices[i];

		adManager = new GameObject("AdManager");
		AdManager ads = adManager.AddComponent<AdManager>();
		ads.audioOnSnapshot = new AudioMixerSnapshot(mixer);
		ads.audioOffSnapshot = new AudioMixerSnapshot(mixer);

		// Rusty costs 0 and the jeep 20000; the name also becomes the car's identifier.
		rusty = MakeVehicle("rusty", 0);
		jeep = MakeVehicle("jeep", 20000);

		// One clip shared by both pickups, 0.5 s long, with an event named Destroy at its very
		// end.
		AnimationClip pickupClip = new AnimationClip();
		pickupClip.length = 0.5f;
		pickupClip.AddEvent(new AnimationEvent { functionName = "Destroy", time = 0.5f });
		coin = MakePickup<CoinScript>("Coin", pickupClip);
		// Only the coin gets a value, 10.
		coin.GetComponent<CoinScript>().value = 10;
		fuelCan = MakePickup<FuelCanScript>("FuelCan", pickupClip);

		// Bridge segment prefab, flattened to a fifth of its height.
		segment = new GameObject("Segment");
		segment.AddComponent<Rigidbody2D>();
		segment.transform.localScale = new Vector3(1, 0.2f, 1);

		// A parentless gauge used as a prefab: each vehicle button nests a copy through
		// NestedPrefabScript.
		temperatureGauge = MakeTemperatureGauge("TemperatureGauge", null, "Needle").gameObject;

		// Leaderboard prefab, nested into each world item by MakeWorld.
		leaderboard = UI("Leaderboard", null);
		leaderboard.AddComponent<LeaderboardScript>().text = MakeText("LeaderboardText", leaderboard.transform, "");

		coinClip = new AudioClip();
		fuelCanClip = new AudioClip();
		deadClip = new AudioClip();
	}

	/// <summary>
	/// Builds a car prefab: the root holds the script and the Player tag, the chassis is joined to
	/// two wheels, and the driver hangs from the chassis with the head hanging from the driver.
	/// </summary>
	static GameObject MakeVehicle(string name, int price) {
		GameObject root = Obj(name, null, 0, 0, 8);
		root.tag = "Player";
		WheelCarScript car = root.AddComponent<WheelCarScript>();
		car.identifier = name;
		car.price = price;
		car.preview = new Sprite(new Vector2(3, 1.5f), 100);

		// The chassis is 3 wide and 0.6 tall at height 0.5, so it covers y 0.2 to 0.8 and ends
		// below the driver's bottom at 0.9.
		GameObject chassis = Obj("Chassis", root.transform, 0, 0.5f, 8);
		chassis.AddComponent<PolygonCollider2D>().points = new Vector2[] {
			new Vector2(-1.5f, -0.3f), new Vector2(1.5f, -0.3f), new Vector2(1.5f, 0.3f), new Vector2(-1.5f, 0.3f)
		};
		Rigidbody2D chassisBody = chassis.AddComponent<Rigidbody2D>();

		GameObject rear = MakeWheel("RearWheel", root, -1);
		GameObject front = MakeWheel("FrontWheel", root, 1);
		// One wheel joint per wheel, both on the chassis.
		chassis.AddComponent<WheelJoint2D>().connectedBody = rear.GetComponent<Rigidbody2D>();
		chassis.AddComponent<WheelJoint2D>().connectedBody = front.GetComponent<Rigidbody2D>();

		// Driver (top at 1.5) and head (1.7 to 2.1) touch nothing of the car at rest.
		GameObject driver = Obj("Driver", root.transform, 0, 1.2f, 9);
		Box(driver, 0.4f, 0.6f);
		Rigidbody2D driverBody = driver.AddComponent<Rigidbody2D>();
		// The driver hinges on the chassis and the head on the driver; both joints go into
		// characterJoints in that order.
		HingeJoint2D driverJoint = driver.AddComponent<HingeJoint2D>();
		driverJoint.connectedBody = chassisBody;

		GameObject head = Obj("Head", root.transform, 0, 1.9f, 9);
		Box(head, 0.4f, 0.4f);
		head.AddComponent<Rigidbody2D>();
		HingeJoint2D headJoint = head.AddComponent<HingeJoint2D>();
		headJoint.connectedBody = driverBody;
		// The head script's car field points at the root.
		head.AddComponent<HeadCollisionScript>().car = root;

		car.chassis = chassis;
		car.frontWheel = front;
		car.rearWheel = rear;
		car.character = driver;
		car.characterJoints = new Joint2D[] { driverJoint, headJoint };
		return root;
	}

	static GameObject MakeWheel(string name, GameObject root, float x) {
		// Wheels sit at height 0 under the root; their 0.8 box reaches from -0.4 to 0.4, and each
		// gets its own physics material.
		GameObject wheel = Obj(name, root.transform, x, 0, 8);
		wheel.AddComponent<Rigidbody2D>();
		Box(wheel, 0.8f, 0.8f).sharedMaterial = new PhysicsMaterial2D();
		return wheel;
	}

	/// <summary>
	/// The root holds the collectable script and a 0.5 trigger box; its Graphics child plays the
	/// shared clip and holds a DestroyScript aimed at the root.
	/// </summary>
	static GameObject MakePickup<T>(string name, AnimationClip clip) where T : CollectableScript {
		GameObject root = new GameObject(name);
		root.AddComponent<T>();
		Box(root, 0.5f, 0.5f).isTrigger = true;
		GameObject graphics = Obj("Graphics", root.transform, 0, 0);
		graphics.AddComponent<Animation>().clip = clip;
		graphics.AddComponent<DestroyScript>().objectToDestroy = root;
		return root;
	}

	/// <summary>
	/// Made twice, as the prefab and on the HUD, with different needle names; both timer texts are
	/// called TemperatureTime.
	/// </summary>
	static TemperatureGaugeScript MakeTemperatureGauge(string name, Transform parent, string needle) {
		GameObject o = UI(name, parent);
		TemperatureGaugeScript gauge = o.AddComponent<TemperatureGaugeScript>();
		gauge.needle = UI(needle, o.transform);
		gauge.timeText = MakeText("TemperatureTime", o.transform, "");
		return gauge;
	}

	/// <summary>
	/// The panel starts hidden; Buy0 to Buy3 each call Purchase with their own index, and each has
	/// a child price text named txt_price.
	/// </summary>
	static StoreScript MakeStore() {
		GameObject panel = UI("Store", null, false);
		StoreScript store = panel.AddComponent<StoreScript>();
		store.text = MakeText("StoreText", panel.transform, "");
		store.needText = MakeText("StoreNeed", panel.transform, "");
		store.buttons = new Button[4];
		for (int i = 0; i < 4; i++) {
			// A for loop's variable is shared by every lambda, so without this copy all four
			// buttons would call Purchase(4).
			int index = i;
			store.buttons[i] = MakeButton("Buy" + i, panel.transform, () => store.Purchase(index));
			MakeText("txt_price", store.buttons[i].transform, "");
		}
		MakeButton("StoreClose", panel.transform, store.Close);
		return store;
	}

	/*
	 * Scenes
	 */

	static void MakeLoading() {
		GameObject loading = UI("Loading", null);
		loading.AddComponent<LoadingScript>().text = MakeText("LoadingText", loading.transform, "Loading");
	}

	/// <summary>
	/// Builds the menu scene; panels and scripts are only wired here, and MenuScript.Start shows
	/// the worlds panel first.
	/// </summary>
	static void MakeMain() {
		// The Loader gets the manager prefabs made by MakeAssets.
		Loader loader = new GameObject("Loader").AddComponent<Loader>();
		loader.gameManager = gameManager;
		loader.serverManager = serverManager;
		loader.audioManager = audioManager;
		loader.storeManager = storeManager;
		loader.adManager = adManager;

		GameObject eventSystem = new GameObject("EventSystem");
		eventSystem.tag = "EventSystem";
		MenuScript menu = eventSystem.AddComponent<MenuScript>();
		// The lambda below reads this variable when clicked, so it sees the panel assigned further
		// down.
		GameObject settingsPanel = null;

		// Worlds
		menu.worldsPanel = UI("Worlds", null);
		Transform worlds = menu.worldsPanel.transform;
		menu.worldsScroll = MakeScroll("Worlds", worlds);
		// Forest costs 0 and Desert 5000; each becomes an item in the worlds scroll.
		MakeWorld("Forest", 0, menu.worldsScroll);
		MakeWorld("Desert", 5000, menu.worldsScroll);
		menu.worldsScroll.selectButton = MakeCaptionButton("SelectWorld", worlds, "SELECT", () => menu.worldsScroll.Select()).gameObject;
		// menu.storeScript is also read at click time, after the store is made below.
		MakeButton("OpenStore", worlds, () => menu.storeScript.gameObject.SetActive(true));
		MakeButton("OpenSettings", worlds, () => settingsPanel.SetActive(true));

		// Vehicles
		menu.vehiclesPanel = UI("Vehicles", null);
		Transform vehicles = menu.vehiclesPanel.transform;
		menu.vehiclesScroll = MakeScroll("Vehicles", vehicles);
		MakeVehicleButton("Rusty", rusty, menu.vehiclesScroll);
		MakeVehicleButton("Jeep", jeep, menu.vehiclesScroll);
		menu.vehiclesScroll.selectButton = MakeCaptionButton("SelectVehicle", vehicles, "SELECT", () => menu.vehiclesScroll.Select()).gameObject;
		MakeButton("BackToWorlds", vehicles, () => menu.Show(menu.worldsPanel));

		// Upgrades
		menu.upgradesPanel = UI("Upgrades", null);
		Transform upgrades = menu.upgradesPanel.transform;
		menu.upgradeScripts = new UpgradeScript[4];
		// Four upgrade rows, each with its index, texts, two 300 by 20 bars and buttons bound to
		// that row's methods.
		for (int i = 0; i < 4; i++) {
			GameObject row = UI("Row" + i, upgrades);
			UpgradeScript upgrade = row.AddComponent<UpgradeScript>();
			upgrade.index = i;
			upgrade.titleText = MakeText("Title" + i, row.transform, "");
			upgrade.priceText = MakeText("Price" + i, row.transform, "");
			upgrade.equippedProgressBar = MakeImage("Equipped" + i, row.transform);
			upgrade.availableProgressBar = MakeImage("Available" + i, row.transform);
			Rect(upgrade.equippedProgressBar.gameObject, 300, 20);
			Rect(upgrade.availableProgressBar.gameObject, 300, 20);
			upgrade.upgradeButton = MakeButton("Upgrade" + i, row.transform, upgrade.Upgrade);
			upgrade.downgradeButton = MakeButton("Downgrade" + i, row.transform, upgrade.Downgrade);
			menu.upgradeScripts[i] = upgrade;
		}
		MakeButton("Play", upgrades, menu.Play);
		MakeButton("BackToVehicles", upgrades, () => menu.Show(menu.vehiclesPanel));

		// Daily gift, coins and jams
		menu.dailyGiftPanel = UI("DailyGift", null);
		// Shown at build; MenuScript.Start hides it when no gift is available.
		MakeText("DailyGiftText", menu.dailyGiftPanel.transform, "DAILY GIFT");
		MakeButton("Collect", menu.dailyGiftPanel.transform, menu.CollectDailyGift);
		menu.coinsText = MakeText("Coins", null, "");
		menu.jamsText = MakeText("Jams", null, "");

		// Converter
		GameObject converterPanel = UI("Converter", null, false);
		ConverterScript converter = converterPanel.AddComponent<ConverterScript>();
		converter.coinsText = MakeText("ConverterCoins", converterPanel.transform, "");
		converter.jamsText = MakeText("ConverterJams", converterPanel.transform, "");
		MakeButton("Convert", converterPanel.transform, converter.Convert);
		MakeButton("ConverterClose", converterPanel.transform, converter.Close);
		menu.converterScript = converter;
		// All rows share the one converter.
		foreach (UpgradeScript upgrade in menu.upgradeScripts)
			upgrade.converterScript = converter;

		// Store
		menu.storeScript = converter.storeScript = MakeStore();

		// Settings (the toggles mean "off")
		settingsPanel = UI("Settings", null, false);
		Transform s = settingsPanel.transform;
		SettingsScript settings = settingsPanel.AddComponent<SettingsScript>();
		// The handlers ignore the new value and call the toggle methods.
		settings.musicToggle = MakeToggle("Music", s, on => settings.ToggleMusic());
		settings.sfxToggle = MakeToggle("Sound", s, on => settings.ToggleSfx());
		settings.everyplayToggle = MakeToggle("Recording", s, on => settings.ToggleEveryplay());
		settings.versionText = MakeText("Version", s, "");
		// Closing settings only hides the panel.
		MakeButton("SettingsClose", s, () => settingsPanel.SetActive(false));
	}

	// A horizontal scroll view: NAME + "Scroll", its content NAME + "Content".
	static ScrollRectScript MakeScroll(string name, Transform parent) {
		GameObject o = UI(name + "Scroll", parent);
		Rect(o, 600, 400);
		ScrollRect scroll = o.AddComponent<ScrollRect>();
		// The content starts 0 wide and 400 tall inside a 600 by 400 view; MakeItem adds the items
		// to it.
		scroll.content = Rect(UI(name + "Content", o.transform), 0, 400);
		ScrollRectScript script = o.AddComponent<ScrollRectScript>();
		script.gap = 50;
		// Each scroll change calls the script's OnScroll; the script's gap is 50.
		scroll.onValueChanged.AddListener(script.OnScroll);
		return script;
	}

	/// <summary>
	/// Each item is a 400 by 300 child of the scroll's content.
	/// </summary>
	static GameObject MakeItem(string name, ScrollRectScript scroll) {
		GameObject item = UI(name, scroll.GetComponent<ScrollRect>().content);
		Rect(item, 400, 300);
		return item;
	}

	/// <summary>
	/// Item children are named from the world's name, such as "ForestTitle" and "ForestLock".
	/// </summary>
	static void MakeWorld(string name, int price, ScrollRectScript scroll) {
		GameObject item = MakeItem(name, scroll);
		WorldScript world = item.AddComponent<WorldScript>();
		world.price = price;
		world.titleText = MakeText(name + "Title", item.transform, "");
		world.subtitleText = MakeText(name + "Subtitle", item.transform, "");
		world.lockImage = MakeImage(name + "Lock", item.transform).gameObject;
		// The leaderboard copy is nested into the item on Awake.
		world.leaderboardPrefab = UI(name + "Leaderboard", item.transform).AddComponent<NestedPrefabScript>();
		world.leaderboardPrefab.prefab = leaderboard;
	}

	static void MakeVehicleButton(string name, GameObject prefab, ScrollRectScript scroll) {
		GameObject item = MakeItem(name, scroll);
		VehicleButtonScript vehicle = item.AddComponent<VehicleButtonScript>();
		vehicle.vehiclePrefab = prefab;
		vehicle.titleText = MakeText(name + "Title", item.transform, "");
		vehicle.subtitleText = MakeText(name + "Subtitle", item.transform, "");
		vehicle.previewImage = MakeImage(name + "Preview", item.transform);
		vehicle.forSaleLabel = MakeImage(name + "ForSale", item.transform);
		// Each vehicle item nests its own copy of the temperature gauge prefab.
		vehicle.temperatureGaugePrefab = UI(name + "Gauge", item.transform).AddComponent<NestedPrefabScript>();
		vehicle.temperatureGaugePrefab.prefab = temperatureGauge;
	}

	/// <summary>
	/// Builds the in-game UI scene: HUD, pause and game-over panels and a store, all bound to one
	/// UIScript on the EventSystem object.
	/// </summary>
	static void MakeGameUI() {
		GameObject eventSystem = new GameObject("EventSystem");
		eventSystem.tag = "EventSystem";
		UIScript ui = eventSystem.AddComponent<UIScript>();

		// HUD
		ui.hudPanel = UI("HUD", null);
		Transform hud = ui.hudPanel.transform;
		ui.coinsText = MakeText("HudCoins", hud, "");
		ui.distanceText = MakeText("Distance", hud, "");
		// Position and best markers start at x -150 and the goal marker at 150.
		ui.positionMarker = MakeImage("Position", hud, -150);
		ui.bestDistanceMarker = MakeImage("Best", hud, -150);
		ui.goalMarker = MakeImage("Goal", hud, 150);
		GameObject fuel = UI("FuelGauge", hud);
		ui.fuelGauge = fuel.AddComponent<GaugeScript>();
		ui.fuelGauge.needle = UI("FuelNeedle", fuel.transform);
		GameObject speed = UI("Speedometer", hud);
		ui.speedometer = speed.AddComponent<SpeedometerScript>();
		ui.speedometer.needle = UI("SpeedNeedle", speed.transform);
		ui.speedometer.odometerText = MakeText("Odometer", speed.transform, "");
		ui.temperatureGauge = MakeTemperatureGauge("Temperature", hud, "TemperatureNeedle");
		// The low-fuel text starts hidden, and the two refuel buttons are its children, so they
		// show only with it.
		ui.fuelLowText = MakeText("FuelLow", hud, "FUEL LOW", false);
		ui.refuelWatchAdButton = MakeButton("RefuelAd", ui.fuelLowText.transform, ui.RefuelWithAd);
		// The jams text is the caption on the RefuelJams button itself, empty at build.
		ui.refuelJamsText = MakeCaptionButton("RefuelJams", ui.fuelLowText.transform, "", ui.RefuelWithJams).GetComponent<Text>();
		MakeButton("Pause", hud, ui.Pause);

		// Pause
		ui.pausePanel = UI("PausePanel", null, false);
		Transform pause = ui.pausePanel.transform;
		MakeButton("Resume", pause, ui.Resume);
		// ui.levelManager is read when clicked, not when the scene is built.
		MakeButton("Restart", pause, () => ui.levelManager.Restart());
		MakeButton("Menu", pause, () => ui.levelManager.Menu());
		MakeButton("GiveUp", pause, ui.GiveUp);

		// Game over
		ui.gameOverPanel = UI("GameOver", null, false);
		Transform over = ui.gameOverPanel.transform;
		ui.gameOverText = MakeText("GameOverText", over, "");
		ui.gameOverDistanceText = MakeText("GameOverDistance", over, "");
		ui.gameOverCoinText = MakeText("GameOverCoins", over, "");
		ui.watchReplayButton = MakeButton("Replay", over, ui.WatchReplay);
		ui.watchAdButton = MakeButton("WatchAd", over, ui.WatchAd);
		ui.rewardedText = MakeText("Rewarded", over, "", false);
		GameObject board = UI("GameOverLeaderboard", over);
		ui.leaderboard = board.AddComponent<LeaderboardScript>();
		ui.leaderboard.text = MakeText("GameOverLeaderboardText", board.transform, "");
		MakeButton("Next", over, ui.Next);

		// This scene gets its own store panel.
		ui.storeScript = MakeStore();
	}

	// A level: finish at x 60; coins at 5, 6, 7 and a fuel can at 12 in the chassis' way; a bridge at
	// 20, water at 30 and, at 40, a rock that only the driver's head meets.
	static void MakeLevel() {
		GameObject level = new GameObject("Level");
		LevelManager manager = level.AddComponent<LevelManager>();
		// startPosition is the origin.
		manager.startPosition = Vector3.zero;
		// The finish is a plain object at x 60.
		Obj("Finish", level.transform, 60, 0);

		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraScript>();
		manager.camera = camera;

		// Separate sources for effects and engine sound.
		manager.sfxAudioSource = Obj("Sfx", null, 0, 0).AddComponent<AudioSource>();
		manager.engineAudioSource = Obj("EngineSound", null, 0, 0).AddComponent<AudioSource>();
		manager.coinAudioClip = coinClip;
		manager.fuelCanAudioClip = fuelCanClip;
		manager.deadAudioClip = deadClip;

		foreach (float x in new float[] { 5, 6, 7 })
			Place(coin, x, manager);
		Place(fuelCan, 12, manager);

		// The rock spans y 1.8 to 2.8: above the driver's top at 1.5 but across the head's 1.7 to
		// 2.1.
		Box(Obj("Rock", null, 40, 2.3f), 1, 1);

		// Bridge at x 20, y -1, built from the segment prefab.
		BridgeScript bridge = Obj("Bridge", null, 20, -1).AddComponent<BridgeScript>();
		bridge.segmentPrefab = segment;
		bridge.segmentMaterial = new PhysicsMaterial2D();
		bridge.end = new Vector3(5, 0);

		Obj("Water", null, 30, -2).AddComponent<WaterScript>().material = new Material();
	}

	/// <summary>
	/// Copies a pickup at height 0.5 and links it to this level's manager; a coin's 0.5 box then
	/// spans y 0.25 to 0.75, inside the chassis' 0.2 to 0.8.
	/// </summary>
	static void Place(GameObject prefab, float x, LevelManager manager) {
		GameObject copy = (GameObject)Object.Instantiate(prefab, new Vector3(x, 0.5f, 0), Quaternion.identity);
		copy.GetComponent<CollectableScript>().levelManager = manager;
	}
}
