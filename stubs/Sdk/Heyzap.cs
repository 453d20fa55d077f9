// Stand-in for the Heyzap ads SDK: ads are "shown" as a console line; a fetched tag is available until shown.
using System.Collections.Generic;
using UnityEngine;

public static class HeyzapAds {
	public const int FLAG_NO_OPTIONS = 0;

	public static bool started;

	public static void start(string publisherId, int options) {
		started = true;
		HZVideoAd.fetched.Clear();
		HZIncentivizedAd.fetched.Clear();
		Debug.Log("Heyzap: started");
	}
}

public static class HZVideoAd {
	public static HashSet<string> fetched = new HashSet<string>();

	public static void fetch(string tag) {
		fetched.Add(tag);
	}

	public static bool isAvailable(string tag) {
		return fetched.Contains(tag);
	}

	public static void show(string tag) {
		fetched.Remove(tag);
		Debug.Log("Heyzap: video ad " + tag);
	}
}

public static class HZInterstitialAd {
	public static bool isAvailable(string tag) {
		return HeyzapAds.started;
	}

	public static void show(string tag) {
		Debug.Log("Heyzap: interstitial ad " + tag);
	}
}

public static class HZIncentivizedAd {
	public delegate void AdDisplayListener(string state, string tag);

	public static HashSet<string> fetched = new HashSet<string>();
	private static AdDisplayListener listener;

	public static void fetch(string tag) {
		fetched.Add(tag);
	}

	public static bool isAvailable(string tag) {
		return fetched.Contains(tag);
	}

	public static void setDisplayListener(AdDisplayListener displayListener) {
		listener = displayListener;
	}

	// The whole ad plays at once: each of its states is reported in order.
	public static void show(string tag) {
		fetched.Remove(tag);
		Debug.Log("Heyzap: rewarded ad " + tag);
		foreach (string state in new string[] { "show", "audio_starting", "audio_finished", "incentivized_result_complete", "hide" }) {
			if (listener != null) {
				listener(state, tag);
			}
		}
	}
}
