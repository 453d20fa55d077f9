/*
 * Decides when ads are fetched and shown through the HZ ad classes. Interstitials are held back by
 * a call counter, and game-over ads by a saved counter plus a random roll. One persistent instance
 * keeps this state, and the static Fetch, IsAvailable and Show do nothing or return false while it
 * is missing. Callers fetch a tag, check IsAvailable, then call Show. Showing restarts the
 * interstitial countdown, and a completed game-over ad re-arms the game-over counter and writes it
 * to a file.
 */
using System.IO;

using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class AdData
{
    /// <summary>
    /// Number of upcoming game-over fetches that must pass a random roll; stored on disk as plain
    /// text.
    /// </summary>
    public int postponeGameOverAd = 0;
}

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    public AudioMixerSnapshot audioOnSnapshot;
    public AudioMixerSnapshot audioOffSnapshot;
    AdData data;

    bool gameOverFetched;
    bool interstitialFetched;
    int postponeInterstitial = 5;

    /// <summary>
    /// The first instance becomes the singleton, survives scene loads, loads the saved counter and
    /// starts the SDK; any later copy destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Load();
            HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

    }

    void Save()
    {
        File.WriteAllText(Application.persistentDataPath + "/ads", data.postponeGameOverAd.ToString());
    }

    /// <summary>
    /// A file holding "3" gives a counter of 3; a missing file or text that is not an integer
    /// leaves it at 0, so game-over fetches are not held back.
    /// </summary>
    void Load()
    {
        string path = Application.persistentDataPath + "/ads";

        if (File.Exists(path))
        {
            int postponeGameOverAd;
            if (int.TryParse(File.ReadAllText(path), out postponeGameOverAd))
            {
                data = new AdData();
                data.postponeGameOverAd = postponeGameOverAd;
            }
        }

        if (data == null)
            data = new AdData();
    }

    public delegate void Callback(State state);

    public static void Fetch(string tag)
    {
        if (instance != null)
        {
            instance._Fetch(tag);
        }
    }

    /// <summary>
    /// For non-premium players the interstitial countdown starts at 5, so the first five calls only
    /// decrement it and the sixth call fetches.
    /// </summary>
    void _Fetch(string tag)
    {
        if (tag == "interstitial")
        {
            if (GameManager.premium)
            {
                interstitialFetched = false;
            }
            else if (postponeInterstitial > 0)
            {
                postponeInterstitial--;
            }
            else
            {
                interstitialFetched = true;
                HZVideoAd.fetch(tag);
            }
        }
        else
        {
            bool fetch = true;
            // While the counter is above 0, each game-over fetch happens only with probability
            // probabilityGameOver and uses up one count. At 0 it always fetches. For example,
            // after a completed game-over ad sets it to 5, the next five fetches each roll, then
            // every fetch goes through.
            if (tag == "game-over")
            {
                if (data.postponeGameOverAd > 0)
                {
                    fetch = Random.Range(0, 1.0f) < GameManager.settings.probabilityGameOver;
                    data.postponeGameOverAd--;
                    Save();
                }
                gameOverFetched = fetch;
            }
            if (fetch)
            {
                HZIncentivizedAd.fetch(tag);
            }
        }
    }

    public static bool IsAvailable(string tag)
    {
        if (instance != null)
        {
            return instance._IsAvailable(tag);
        }
        return false;
    }

    /// <summary>
    /// "static" is gated by the same flag as "interstitial"; of the other tags only "game-over" has
    /// a gate.
    /// </summary>
    bool _IsAvailable(string tag)
    {
        if (tag == "interstitial")
        {
            return interstitialFetched && HZVideoAd.isAvailable(tag);
        }
        if (tag == "static")
        {
            return interstitialFetched && HZInterstitialAd.isAvailable(tag);
        }
        else
        {
            bool fetch = tag == "game-over" ? gameOverFetched : true;
            return fetch && HZIncentivizedAd.isAvailable(tag);
        }
    }

    public static void Show(string tag, Callback callback = null)
    {
        if (instance != null)
        {
            instance._Show(tag, callback);
        }
    }

    void _Show(string tag, Callback callback)
    {
        // A show of any tag restarts the five-call interstitial countdown.
        postponeInterstitial = 5;
        if (tag == "interstitial")
        {
            HZVideoAd.show(tag);
            interstitialFetched = false;
            return;
        }
        if (tag == "static")
        {
            HZInterstitialAd.show("static");
            return;
        }

        // The listener captures this call's tag and callback, and it mutes the music through the
        // mixer snapshots while the ad plays audio. Completed is reported only when the finished
        // ad's tag matches, but Hide is reported for any tag, so one ad can report Completed and
        // then Hide.
        HZIncentivizedAd.setDisplayListener((string adState, string adTag) =>
        {
            if (adState == "audio_starting")
            {
                AudioManager.instance.SetMusicMixerSnapshot(audioOffSnapshot);
            }
            else if (adState == "audio_finished")
            {
                AudioManager.instance.SetMusicMixerSnapshot(audioOnSnapshot);
            }
            else if (adState == "incentivized_result_complete")
            {
                if (adTag == tag)
                {
                    if (adTag == "game-over")
                    {
                        gameOverFetched = false;
                        // Re-arms the random roll for the next five game-over fetches.
                        data.postponeGameOverAd = 5;
                        Save();
                    }
                    if (callback != null)
                        callback(State.Completed);
                }
            }
            else if (adState == "hide")
            {
                if (callback != null)
                    callback(State.Hide);
            }
        });
        HZIncentivizedAd.show(tag);
    }

    public enum State
    {
        Completed,
        Hide
    }
}
