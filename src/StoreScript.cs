/*
 * Drives a store panel that shows one button for each product price from StoreManager and runs
 * purchases. Enabling the panel resets its state and calls TryReload, which requests products
 * again and retries until at least one price is present, for as long as the panel stays active. A
 * purchase hides every button and hands off to StoreManager.Purchase. On success the panel closes;
 * on failure it shows an error and reloads after three seconds. Either way the outcome goes to the
 * callback set by Open. Try runs an action and, if it fails, opens the store so the action runs
 * again whenever the store reports back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class StoreScript : MonoBehaviour {
    public Text text;
    public Text needText;
    public Button[] buttons = new Button[4];

    private Action<bool> callback;
    /// <summary>
    /// Starts true so the first empty Reload after enabling reads PROCESSING; every Reload clears
    /// it, so later empty passes report the store as unavailable.
    /// </summary>
    private bool processing = true;

    void OnEnable() {
        callback = null;
        processing = true;

        needText.gameObject.SetActive(false);

        TryReload();

        Analytics.CustomEvent("store.open");
    }

    void TryReload() {
        // Reload returns false when no price is present; the isActiveAndEnabled check stops the
        // retry loop once the panel is hidden.
        if (!Reload() && isActiveAndEnabled) {
            StoreManager.RequestProducts(() => {
                TryReload();
            });
        }
    }

    bool Reload() {
        StopAllCoroutines();

        string[] prices = StoreManager.prices;

        // isEmpty
        bool empty = true;

        for (int i = 0; i < buttons.Length; i++) {
            Button button = buttons[i];

            if (button != null) {
                // prices is indexed by button position, so it needs at least buttons.Length
                // entries.
                if (prices[i] != null) {
                    button.gameObject.SetActive(true);

                    Text price = button.transform.FindChild("txt_price").GetComponent<Text>();

                    price.text = prices[i];

                    empty = false;
                }
                else {
                    button.gameObject.SetActive(false);
                }
            }
        }

        text.text = processing ? "PROCESSING..." : "STORE IS NOT AVAILABLE AT THIS TIME";

        text.gameObject.SetActive(empty);

        processing = false;

        return !empty;
    }

    IEnumerator Reload(float delay) {
        yield return new WaitForSeconds(delay);

        Reload();
    }

    public void Purchase(int index) {
        // analytics
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("index", index);
        Analytics.CustomEvent("store.purchase", eventData);

        AudioManager.PlayClick();

        foreach (Button button in buttons) {
            if (button != null) {
                button.gameObject.SetActive(false);
            }
        }

        text.text = "Processing...".ToUpper();
        text.gameObject.SetActive(true);

        StoreManager.Purchase(index, (success) => {
            if (success) {
                gameObject.SetActive(false);
            }
            else {
                text.text = "Something went wrong. Please, try later!".ToUpper();

                StartCoroutine(Reload(3f));
            }

            if (callback != null) {
                callback(success);
            }
        });
    }

    public void Open(int jams, Action<bool> callback) {
        gameObject.SetActive(true);

        needText.gameObject.SetActive(true);
        // Shows the shortfall, e.g. jams 50 with GameManager.jams 30 reads YOU NEED: 20.
        needText.text = "You need: ".ToUpper() + (jams - GameManager.jams);

        this.callback = callback;
    }

    public void Close() {
        AudioManager.PlayClick();

        gameObject.SetActive(false);

        if (callback != null) {
            callback(false);
        }
    }

    public void Try(int jams, Func<bool> func) {
        if (!func()) {
            Open(jams, (success) => {
                func();
            });
        }
    }
}
