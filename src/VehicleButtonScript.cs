/*
 * Menu button for one vehicle prefab. It takes the identifier, preview sprite and price from the
 * prefab's CarScript and sizes itself to the preview's width. It points its nested temperature
 * gauge at that vehicle, then shows either a tall title or a shorter title with a price and a
 * for-sale label. Selecting hands the prefab to MenuScript.SelectCar and checks the lock again
 * when that reports back.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class VehicleButtonScript : SelectableScript {
    public GameObject vehiclePrefab;
    private CarScript vehicleScript;

    public Text titleText;
    public Text subtitleText;
    public Image previewImage;
    public Image forSaleLabel;

    public NestedPrefabScript temperatureGaugePrefab;

    private RectTransform rectTransform;
    private MenuScript menuScript;

    void Awake() {
        rectTransform = (RectTransform)transform;
        menuScript = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<MenuScript>();

        vehicleScript = vehiclePrefab.GetComponent<CarScript>();
        identifier = vehicleScript.identifier;
    }

    void Start() {
        titleText.text = name.ToUpper();

        previewImage.sprite = vehicleScript.preview;
        // Sprite bounds in units times pixelsPerUnit give the native pixel size, e.g. 2.5 units at
        // 100 gives 250.
        previewImage.rectTransform.sizeDelta = previewImage.sprite.bounds.size * vehicleScript.preview.pixelsPerUnit;

        // width
        Vector2 sizeDelta = rectTransform.sizeDelta;
        sizeDelta.x = previewImage.rectTransform.sizeDelta.x;
        rectTransform.sizeDelta = sizeDelta;

        // vehicle
        temperatureGaugePrefab.GetComponentInChildren<TemperatureGaugeScript>().vehicle = vehicleScript.identifier;

        // lock label
        CheckLock();
    }

    void CheckLock() {
        // Because the class runs in edit mode, where isPlaying is false, the editor always shows
        // the locked layout; the title shrinks to make room for the price.
        if (GameManager.instance != null && GameManager.instance.IsVehicleUnlocked(vehicleScript.identifier) && Application.isPlaying) {
            titleText.rectTransform.sizeDelta = new Vector2(342.7f, 67.7f);

            subtitleText.text = string.Empty;

            forSaleLabel.gameObject.SetActive(false);
        }
        else {
            titleText.rectTransform.sizeDelta = new Vector2(342.7f, 32.4f);

            subtitleText.text = vehicleScript.price.ToString();

            forSaleLabel.gameObject.SetActive(true);
        }
    }

    public override void Select() {
        menuScript.SelectCar(vehiclePrefab, (success) => {
            CheckLock();
        }, true);
    }

    public override string ButtonCaptionText() {
        // Requires GameManager.instance to be set, unlike CheckLock.
        bool unlocked = GameManager.instance.IsVehicleUnlocked(identifier);

        return unlocked ? "SELECT" : "BUY";
    }
}
