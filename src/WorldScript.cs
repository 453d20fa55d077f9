/*
 * Menu entry for one world, identified by its lowercased object name. It points its nested
 * leaderboard at that identifier and shows either the best distance or the unlock price. Selecting
 * passes the name and price to MenuScript.SelectWorld and checks the lock again when that reports
 * back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WorldScript : SelectableScript {
    public string title;
    public int price;

    public Text titleText;
    public Text subtitleText;
    public GameObject lockImage;

    public NestedPrefabScript leaderboardPrefab;
    private LeaderboardScript leaderboard;

    private MenuScript menuScript;

    void Awake() {
        // Set in Awake so it is ready before Start uses it for the leaderboard and the lock
        // lookups.
        identifier = name.ToLower();
    }

    void Start() {
        menuScript = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<MenuScript>();

        titleText.text = name.ToUpper();

        // leaderboard
        leaderboard = leaderboardPrefab.GetComponentInChildren<LeaderboardScript>();
        leaderboard.world = identifier;

        // lock label
        CheckLock();
    }

    void CheckLock() {
        // Requires GameManager.instance to be set when Start runs.
        bool unlocked = GameManager.instance.IsWorldUnlocked(identifier);

        if (unlocked) {
            lockImage.SetActive(false);

            subtitleText.text = "BEST: " + GameManager.instance.GetBestDistance(identifier) + "m";
        }
        else {
            lockImage.SetActive(true);

            subtitleText.text = "PRICE: " + price;
        }
    }

    public override void Select() {
        menuScript.SelectWorld(name, price, (success) => {
            CheckLock();
        }, true);
    }

    public override string ButtonCaptionText() {
        bool unlocked = GameManager.instance.IsWorldUnlocked(identifier);

        return unlocked ? "SELECT" : "UNLOCK";
    }
}
