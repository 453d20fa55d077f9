using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the player's best distance in one world with each vehicle, best first. It reads what is
/// saved every frame, so a ride saved while it is shown appears at once.
/// </summary>
public class LeaderboardScript : MonoBehaviour {
	[NonSerialized]
	public string world;

	public Text text;

	void Update() {
		if (world == null || GameManager.instance == null) {
			return;
		}

		// SaveRide keeps each vehicle's best as "<world>-<vehicle>".
		string prefix = world + "-";
		List<KeyValuePair<string, int>> rows = new List<KeyValuePair<string, int>>();

		foreach (KeyValuePair<string, int> best in GameManager.instance.playerData.bestDistances) {
			if (best.Key.StartsWith(prefix)) {
				rows.Add(new KeyValuePair<string, int>(best.Key.Substring(prefix.Length), best.Value));
			}
		}

		rows.Sort((a, b) => b.Value.CompareTo(a.Value));

		string s = "";
		foreach (KeyValuePair<string, int> row in rows) {
			s += row.Key.ToUpper() + ": " + row.Value + "m\n";
		}
		text.text = s;
	}
}
