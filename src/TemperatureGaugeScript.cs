/*
 * Feeds a gauge from GameManager's stored temperature for the vehicle named in vehicle. While that
 * reading is nonzero, it also shows an mm:ss countdown to the end of cool-down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TemperatureGaugeScript : GaugeScript {
    [NonSerialized] public string vehicle;

    public Text timeText;

    internal override void Update() {
        if (GameManager.instance != null) {
            long[] temperature = GameManager.instance.GetTemperature(vehicle);

            if (temperature[0] == 0) {
                value = 0;
                timeText.gameObject.SetActive(false);
            }
            else {
                // temperature[1] holds a timestamp: with an interval of 300 and 100 elapsed,
                // remains is 200, shown as 03:20.
                long remains = GameManager.settings.coolDownInterval - (GameManager.instance.GetTimestamp() - temperature[1]);
                value = temperature[0] / 10f;
                timeText.gameObject.SetActive(true);
                timeText.text = string.Format("{0:00}:{1:00}", remains / 60, remains % 60);
            }
        }

        base.Update();
    }
}
