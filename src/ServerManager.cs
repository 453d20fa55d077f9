/*
 * Keeps one ServerManager alive across scenes and sends form posts: Init posts a guid to "init"
 * and SendRide posts a ride's details to "ride", each through a coroutine that waits for the reply
 * and logs any error.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Posts the player's start and each ride to the game's server at url. A failed post is logged and
/// the game goes on.
/// </summary>
public class ServerManager : MonoBehaviour {
	public static ServerManager instance;

	public string url;

	/// <summary>
	/// The first instance stays across loads; later copies destroy themselves.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this) {
			Destroy(gameObject);
		}
	}

	public static void Init(string guid) {
		if (instance != null) {
			instance._Init(guid);
		}
	}

	void _Init(string guid) {
		WWWForm form = new WWWForm();
		form.AddField("guid", guid);

		StartCoroutine(Post("init", form));
	}

	public void SendRide(Guid guid, string world, string vehicle, int[] upgradeLevels, string reason, int meters, int coins, int time) {
		string levels = "";
		// Levels {2, 0, 1} become "2,0,1".
		for (int i = 0; i < upgradeLevels.Length; i++) {
			levels += (i > 0 ? "," : "") + upgradeLevels[i];
		}

		WWWForm form = new WWWForm();
		form.AddField("guid", guid.ToString());
		form.AddField("world", world);
		form.AddField("vehicle", vehicle);
		form.AddField("upgrades", levels);
		form.AddField("reason", reason);
		form.AddField("meters", meters);
		form.AddField("coins", coins);
		form.AddField("time", time);

		StartCoroutine(Post("ride", form));
	}

	IEnumerator Post(string path, WWWForm form) {
		// The path is appended to url as is, so a url ending in a slash yields url followed by
		// "ride" or "init".
		WWW www = new WWW(url + path, form);

		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log("Server: " + path + " failed: " + www.error);
		}
	}
}
