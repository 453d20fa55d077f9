using System;
using UnityEngine;

/// <summary>
/// Sells the jam products of the app store. prices holds one price text per store button slot,
/// null while unknown.
/// </summary>
public class StoreManager : MonoBehaviour {
	public static StoreManager instance;
	public static string[] prices = new string[4];

	// Per slot: the app store's product id and the jams it gives.
	public string[] productIds = new string[4];
	public int[] productJams = new int[4];

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);

			prices = new string[productIds.Length];
		}
		else if (instance != this) {
			Destroy(gameObject);
		}
	}

	public static void RequestProducts(Action callback) {
		if (instance != null) {
			instance._RequestProducts(callback);
		}
	}

	void _RequestProducts(Action callback) {
		AppStore.RequestPrices(productIds, (answer) => {
			prices = answer;

			callback();
		});
	}

	public static void Purchase(int index, Action<bool> callback) {
		if (instance != null) {
			instance._Purchase(index, callback);
		}
	}

	void _Purchase(int index, Action<bool> callback) {
		AppStore.Purchase(productIds[index], (paid) => {
			// A paying player is premium: no more interstitials.
			if (paid) {
				GameManager.SetPremium();
				GameManager.AddJams(productJams[index]);
			}

			callback(paid);
		});
	}
}
