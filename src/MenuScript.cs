using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu: the worlds, vehicles and upgrades screens, the daily gift and Play. Selecting a world
/// or a vehicle that is still locked buys it, through the converter when coins are short.
/// </summary>
public class MenuScript : MonoBehaviour {
	public GameObject worldsPanel;
	public GameObject vehiclesPanel;
	public GameObject upgradesPanel;

	public ScrollRectScript worldsScroll;
	public ScrollRectScript vehiclesScroll;

	public UpgradeScript[] upgradeScripts;

	public ConverterScript converterScript;
	public StoreScript storeScript;

	public GameObject dailyGiftPanel;

	public Text coinsText;
	public Text jamsText;

	void Start() {
		// A ride leaves time stopped and audio paused when it ends; the menu undoes both.
		Time.timeScale = 1;
		AudioListener.pause = false;

		if (AudioManager.instance != null) {
			AudioManager.instance.SetMusicMixerSnapshot(AudioManager.instance.menuSnapshot);
		}

		// GameManager stores the last choices; a new player starts on the forest with the rusty.
		worldsScroll.ScrollTo(PlayerPrefs.GetString("last_world", "forest").ToLower());
		vehiclesScroll.ScrollTo(PlayerPrefs.GetString("last_vehicle", "rusty"));

		ShowPanel(worldsPanel);

		dailyGiftPanel.SetActive(GameManager.IsDailyGiftAvailable());
	}

	void Update() {
		coinsText.text = GameManager.coins.ToString();
		jamsText.text = GameManager.jams.ToString();
	}

	public void Show(GameObject panel) {
		ShowPanel(panel);

		AudioManager.PlayClick();
	}

	void ShowPanel(GameObject panel) {
		worldsPanel.SetActive(panel == worldsPanel);
		vehiclesPanel.SetActive(panel == vehiclesPanel);
		upgradesPanel.SetActive(panel == upgradesPanel);
	}

	public void SelectWorld(string name, int price, Action<bool> callback, bool next) {
		// An unlocked world costs nothing.
		converterScript.Try(price, () => {
			bool success = GameManager.instance.UnlockWorld(name.ToLower(), price);

			if (success) {
				GameManager.instance.SelectWorld(name);

				if (next) {
					ShowPanel(vehiclesPanel);
				}
			}

			callback(success);

			return success;
		});

		AudioManager.PlayClick();
	}

	public void SelectCar(GameObject prefab, Action<bool> callback, bool next) {
		CarScript carScript = prefab.GetComponent<CarScript>();

		converterScript.Try(carScript.price, () => {
			bool success = GameManager.instance.UnlockVehicle(carScript.identifier, carScript.price);

			if (success) {
				GameManager.instance.SelectCar(prefab);

				// Shown first, so the rows have woken up before Init.
				if (next) {
					ShowPanel(upgradesPanel);
				}

				foreach (UpgradeScript upgradeScript in upgradeScripts) {
					upgradeScript.Init();
				}
			}

			callback(success);

			return success;
		});

		AudioManager.PlayClick();
	}

	public void CollectDailyGift() {
		GameManager.ConsumeDailyGift(GameManager.settings.jamsDailyGift);

		dailyGiftPanel.SetActive(false);

		AudioManager.PlayClick();
	}

	public void Play() {
		AudioManager.PlayClick();

		// At the top of its gauge the vehicle must cool down a step, for jams, before it rides.
		if (GameManager.instance.GetTemperature()[0] >= 10) {
			int jams = GameManager.settings.jamsCoolDown;

			storeScript.Try(jams, () => {
				if (GameManager.SpendJams(jams)) {
					GameManager.CoolDown(GameManager.instance.carScript.identifier);

					return true;
				}

				return false;
			});
		}
		else {
			GameManager.instance.StartGame();
		}
	}
}
