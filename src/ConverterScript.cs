using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Converter panel that turns jams into coins when coins are short. Open and Try attach a callback
/// that runs after a conversion or when the panel is closed.
/// </summary>
public class ConverterScript : MonoBehaviour {
	public Text coinsText;
	public Text jamsText;

	public StoreScript storeScript;

	private Action<bool> callback;
	private int jams;

	public void Open(int coins, Action<bool> callback) {
		gameObject.SetActive(true);

		int missing = coins - GameManager.coins;
		// Rounded up, so the jams always cover the missing coins.
		jams = (missing + GameManager.settings.coinsPerJam - 1) / GameManager.settings.coinsPerJam;

		coinsText.text = missing.ToString();
		jamsText.text = jams.ToString();

		this.callback = callback;
	}

	public void Convert() {
		AudioManager.PlayClick();

		// Short of jams, the store opens first.
		storeScript.Try(jams, () => {
			if (GameManager.ConvertJams(jams)) {
				gameObject.SetActive(false);

				if (callback != null) {
					callback(true);
				}

				return true;
			}

			return false;
		});
	}

	public void Close() {
		AudioManager.PlayClick();

		gameObject.SetActive(false);

		if (callback != null) {
			callback(false);
		}
	}

	/// <summary>
	/// func runs once. If it returns false, the converter opens and func runs again when the
	/// converter reports back.
	/// </summary>
	public void Try(int coins, Func<bool> func) {
		if (!func()) {
			Open(coins, (success) => {
				func();
			});
		}
	}
}
