/*
 * Runs the in-game HUD. Public fields such as fuel, speed, meters, progress and coins are set from
 * outside, and Update copies them each frame onto the gauges, counters and progress markers. Pedal
 * buttons and arrow keys set the go and stop flags, which are read back from outside. It also
 * handles pause, give-up, the game-over panel and its reward ad. Refuelling is done either by ad
 * or by spending jams, and the store opens when jams run short.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

using System;

public class UIScript : MonoBehaviour {
    [HideInInspector]
    public LevelManager levelManager;

    /// <summary>
    /// go and stop are set by both the touch pedals and the keys, so whichever press or release
    /// came last wins.
    /// </summary>
    [NonSerialized] public bool go;
    [NonSerialized] public bool stop;

    [NonSerialized] public int meters;
    [NonSerialized] public float progress;
    [NonSerialized] public float bestProgress;
    [NonSerialized] public int coins;

    [NonSerialized] public bool fuelLow;

    [NonSerialized] public float fuel = 1;
    [NonSerialized] public float speed;
    [NonSerialized] public float temperature;

    // refuel
    public Text fuelLowText;
    public Button refuelWatchAdButton;

    public Text refuelJamsText;
    /// <summary>
    /// Jam cost of the next refuel: it starts at settings.jamsRefuel and rises by twice that after
    /// each refuel, e.g. base 10 gives 10, 30, 50.
    /// </summary>
    private int refuelJams;

    public StoreScript storeScript;

    // gauges
    public GaugeScript fuelGauge;
    public SpeedometerScript speedometer;
    public TemperatureGaugeScript temperatureGauge;

    // status
    public GameObject hudPanel;
    public Text coinsText;
    public Text distanceText;
    public Image positionMarker;
    public Image bestDistanceMarker;
    public Image goalMarker;

    /// <summary>
    /// Gap on x between the position marker and the goal marker at Awake; it serves as the full
    /// length of the progress bar.
    /// </summary>
    private float progressLength;

    // pause
    public GameObject pausePanel;

    // game over
    public GameObject gameOverPanel;
    public Text gameOverText;
    public Text gameOverDistanceText;
    public Text gameOverCoinText;
    public Button watchReplayButton;
    public LeaderboardScript leaderboard;
    public Button watchAdButton;
    public Text rewardedText;

    // smoothing
    private bool smoothFuelLow = true;
    /// <summary>
    /// Ad refuelling is offered only until the first refuel of any kind.
    /// </summary>
    private bool refuelAds = true;
    /// <summary>
    /// Starts at -1 so the first Update writes the text even when coins is 0.
    /// </summary>
    private int smoothCoins = -1;

    public void Pause() {
        pausePanel.SetActive(true);
        levelManager.Pause();

        AudioManager.PlayClick();
    }

    public void Resume() {
        pausePanel.SetActive(false);
        levelManager.Resume();

        AudioManager.PlayClick();
    }

    public void GiveUp() {
        pausePanel.SetActive(false);

        levelManager.GameOver();

        AudioManager.PlayClick();
    }

    public void GameDidEnd(string text, bool replayAvailable) {
        hudPanel.SetActive(false);
        gameOverPanel.SetActive(true);
        gameOverText.text = text;
        gameOverDistanceText.text = "DISTANCE: " + meters + "m";
        gameOverCoinText.text = "COINS: " + coins;
        if (GameManager.instance != null) {
            leaderboard.world = GameManager.instance.world.ToLower();
        }

        watchReplayButton.gameObject.SetActive(replayAvailable);

        // The reward button appears only if an ad is ready; the interstitial is fetched now so
        // Next can show it.
        watchAdButton.gameObject.SetActive(AdManager.IsAvailable("game-over"));

        AdManager.Fetch("interstitial");
    }

    public void Next() {
        // Prefers the interstitial and falls back to the static ad; the return to the menu happens
        // in every case.
        if (AdManager.IsAvailable("interstitial")) {
            AdManager.Show("interstitial");
        }
        else if (AdManager.IsAvailable("static")) {
            AdManager.Show("static");
        }

        levelManager.Menu();

        AudioManager.PlayClick();
    }

    public void WatchReplay() {
        levelManager.Replay();

        AudioManager.PlayClick();
    }

    public void OnGasPedalDown() {
        go = true;
    }

    public void OnGasPedalUp() {
        go = false;
    }

    public void OnReversePedalDown() {
        stop = true;
    }

    public void OnReversePedalUp() {
        stop = false;
    }

    void Awake() {
        // Relies on the markers sitting at their start and goal positions when Awake runs.
        progressLength = (goalMarker.transform.localPosition - positionMarker.transform.localPosition).x;

        if (GameManager.instance != null) {
            temperatureGauge.vehicle = GameManager.instance.carScript.identifier;

            refuelJams = GameManager.settings.jamsRefuel;
        }
    }

    void Update() {
        fuelGauge.value = fuel;
        speedometer.speed = speed;
        speedometer.trip = meters;

        // is changed
        if (smoothFuelLow != fuelLow) {
            fuelLowText.gameObject.SetActive(fuelLow);
            refuelJamsText.text = refuelJams.ToString();
            refuelWatchAdButton.gameObject.SetActive(refuelAds && fuelLow && AdManager.IsAvailable("refuel"));

            smoothFuelLow = fuelLow;
        }

        // coins
        if (smoothCoins < coins) {
            // Moves toward coins by a fifteenth of the gap plus one per frame, e.g. 0 to 100 steps
            // to 7, then 13; the clamp stops overshoot. Only increases are animated.
            smoothCoins += (coins - smoothCoins) / 15 + 1;

            if (smoothCoins > coins) {
                smoothCoins = coins;
            }

            coinsText.text = smoothCoins.ToString();
        }

        distanceText.text = meters + "m";

        // progress 0 puts the marker progressLength left of the goal, 1 puts it on the goal; e.g.
        // length 400 and 0.25 gives 300 left of the goal.
        positionMarker.transform.localPosition = new Vector3(goalMarker.transform.localPosition.x - progressLength * (1 - progress), positionMarker.transform.localPosition.y);

        bestDistanceMarker.transform.localPosition = new Vector3(goalMarker.transform.localPosition.x - progressLength * (1 - bestProgress), bestDistanceMarker.transform.localPosition.y);

        // keyboard controls
        if (Input.GetKeyDown("up") || Input.GetKeyDown("right")) {
            go = true;
        }

        if (Input.GetKeyUp("up") || Input.GetKeyUp("right")) {
            go = false;
        }

        if (Input.GetKeyDown("down") || Input.GetKeyDown("left")) {
            stop = true;
        }

        if (Input.GetKeyUp("down") || Input.GetKeyUp("left")) {
            stop = false;
        }
    }

    public void RefuelWithAd() {
        Analytics.CustomEvent("refuel.ad");

        Pause();
        // The game stays paused while the ad plays; Completed refuels and Hide resumes.
        AdManager.Show("refuel", (state) => {
            switch (state) {
                case AdManager.State.Completed:
                    Refuel();
                    break;
                case AdManager.State.Hide:
                    Resume();
                    break;
            }
        });
        AudioManager.PlayClick();
    }

    public void RefuelWithJams() {
        Analytics.CustomEvent("refuel.jams");

        // If jams can't be spent, the game pauses and the store opens; when the store reports
        // back, the spend is retried on success, and the game resumes in either case.
        if (GameManager.SpendJams(refuelJams, true)) {
            Refuel();
        }
        else {
            Pause();
            storeScript.Open(refuelJams, (success) => {
                if (success && GameManager.SpendJams(refuelJams, true)) {
                    Refuel();
                }

                Resume();
            });
        }

        AudioManager.PlayClick();
    }

    void Refuel() {
        refuelJams += GameManager.settings.jamsRefuel * 2;
        refuelAds = false;

        levelManager.Refuel();
    }

    public void WatchAd() {
        AdManager.Show("game-over", (state) => {
            // The reward is given only on completion, and hiding the button stops a second claim.
            if (state == AdManager.State.Completed) {
                int reward = GameManager.settings.rewardGameOver;

                GameManager.instance.AddCoins(reward, true);

                watchAdButton.gameObject.SetActive(false);

                rewardedText.gameObject.SetActive(true);
                rewardedText.text = "REWARDED: " + reward;
            }
        });
    }
}
