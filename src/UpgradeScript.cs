/*
 * Shows and changes one upgrade slot, chosen by index, on the current car. Two bars show the
 * equipped level and the highest available level, and two buttons step the equipped level. Awake
 * records the full bar size. Init must run before Refresh, because it caches the car, the level
 * cap and the bar width per level. Refresh recomputes the buttons, bars and price. Upgrade pays
 * through converterScript.Try, and Downgrade refreshes after a successful step down.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeScript : MonoBehaviour {
    public int index;

    public Button upgradeButton;
    public Button downgradeButton;
    public Text titleText; // upgrade name
    public Text priceText;
    public Image equippedProgressBar; // equipped level
    public Image availableProgressBar; // highest level

    public ConverterScript converterScript;

    private CarScript carScript;

    private int price;
    private Vector2 progressBarSize;

    private int maxLevel;
    private float stepLength;

    void Awake() {
        progressBarSize = availableProgressBar.rectTransform.sizeDelta;
    }

    public void Init() {
        carScript = GameManager.instance.car.GetComponent<CarScript>();

        maxLevel = carScript.upgradeMaxLevels[index];
        // E.g. a 300-wide bar with maxLevel 5 gives 60 per level, so level 3 fills 180; maxLevel
        // must be above zero.
        stepLength = progressBarSize.x / maxLevel;

        // title
        titleText.text = carScript.upgradeNames[index].ToUpper();

        Refresh();
    }

    public void Refresh() {
        // equipped
        int levelEquipped = GameManager.instance.GetEquippedUpgradeLevel(carScript.identifier, index);

        // buttons
        downgradeButton.gameObject.SetActive(levelEquipped > 1);
        upgradeButton.gameObject.SetActive(levelEquipped < maxLevel);

        // equipped bar
        equippedProgressBar.rectTransform.sizeDelta = new Vector2(stepLength * levelEquipped, progressBarSize.y);

        // available
        int levelAvailable = GameManager.instance.GetAvailableUpgradeLevel(carScript.identifier, index);

        // available bar
        availableProgressBar.rectTransform.sizeDelta = new Vector2(stepLength * levelAvailable, progressBarSize.y);

        // can upgrade
        if (levelEquipped == levelAvailable && levelEquipped < maxLevel) {
            price = GameManager.instance.GetUpgradePrice(carScript.identifier, index, levelEquipped + 1);

            // price
            priceText.gameObject.SetActive(true);
            priceText.text = price.ToString();
        }
        // can not upgrade
        else {
            price = 0;

            // price
            priceText.gameObject.SetActive(false);
        }
    }

    public void Upgrade() {
        // The action returns whether the upgrade went through, so Try can react to a failure; the
        // bars refresh only on success.
        converterScript.Try(price, () => {
            if (GameManager.instance.UpgradeUpgrade(carScript.identifier, index)) {
                Refresh();

                return true;
            }

            return false;
        });

        AudioManager.PlayClick();
    }

    public void Downgrade() {
        if (GameManager.instance.DowngradeUpgrade(carScript.identifier, index)) {
            Refresh();

            AudioManager.PlayClick();
        }
    }
}
