// Stand-in for the app store's billing service: prices come from a list the host fills, as a store's console would;
// answers arrive on a later frame, and every purchase is answered unpaid unless a test's own call sets paid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppStore : MonoBehaviour {
	public static Dictionary<string, string> priceList = new Dictionary<string, string>();
	public static bool paid;

	private static AppStore runner;

	public static void RequestPrices(string[] ids, Action<string[]> callback) {
		Answer(() => {
			string[] prices = new string[ids.Length];
			for (int i = 0; i < ids.Length; i++) {
				priceList.TryGetValue(ids[i], out prices[i]);
			}
			callback(prices);
		});
	}

	public static void Purchase(string id, Action<bool> callback) {
		Answer(() => {
			Debug.Log("AppStore: " + id + (paid ? " paid" : " not paid"));
			callback(paid);
		});
	}

	static void Answer(Action answer) {
		if (runner == null) {
			runner = new GameObject("AppStore").AddComponent<AppStore>();
			DontDestroyOnLoad(runner.gameObject);
		}
		runner.StartCoroutine(Later(answer));
	}

	static IEnumerator Later(Action answer) {
		yield return null;
		answer();
	}
}
