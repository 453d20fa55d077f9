/*
 * Holds a vehicle's parts, tracks its wheel speed and fuel, and maps upgrade levels to values from
 * 0 to 1 that subclasses apply through ApplyUpgrade. Fuel drains every physics step, faster while
 * go or stop is set. Refuel and ReleaseCharacter change the state when called from outside.
 */
using UnityEngine;

public class CarScript : MonoBehaviour {
    // Variables set by the level manager
    public string identifier;
    public int price;
    public Sprite preview;

    // Referneces
    protected GameObject frontAxelObject;
    protected GameObject rearAxelObject;
    public GameObject chassis;
    public GameObject frontWheel;
    public GameObject rearWheel;
    private Rigidbody2D rearWheelBody;
    private Vector3 chassisLocalCenter;
    public GameObject character;
    public Joint2D[] characterJoints;

    // Vehicle 
    [System.NonSerialized] public bool go;
    [System.NonSerialized] public bool stop;
    public float referenceWheelAngularVelocity = 5000;

    // Actual speed, from 0 to 1
    private float _speed = 0;

    [System.NonSerialized] public bool driverDown;

    // Fuel
    public float fuelConsumptionIdle = 0.01f;
    public float fuelConsumptionActive = 0.04f;
    [System.NonSerialized] public float remainingFuel = 1;  // between 0 and 1

    // Upgrades
    public virtual string[] upgradeNames
    {
        get
        {
            return new string[] { "Engine", "Suspension", "Tires", "4WD" };
        }
    }
    [HideInInspector] public int[] upgradePriceTiers = new int[] { 1, 1, 1, 1 };
    [HideInInspector] public int[] upgradeMaxLevels = new int[] { 10, 10, 10, 10 };
    [HideInInspector] public int[] upgradeLevels = new int[] { 1, 1, 1, 1 };
    [System.NonSerialized] public float[] upgradeValues = new float[4];

    public virtual GameObject player
    {
        get
        {
            return null;
        }
    }

    public Vector3 chassisCenter
    {
        get
        {
            return chassis.transform.TransformPoint(chassisLocalCenter);
        }
    }

    public float speed
    {
        get
        {
            return _speed;
        }
    }

    public bool outOfFuel
    {
        get
        {
            return remainingFuel <= 0;
        }
    }

    public virtual void Awake()
    {
        rearWheelBody = rearWheel.GetComponent<Rigidbody2D>();
        // The collider's center is stored in chassis-local space so that chassisCenter follows the
        // chassis as it moves and rotates.
        chassisLocalCenter = chassis.transform.InverseTransformPoint(chassis.GetComponent<PolygonCollider2D>().bounds.center);
        // This is a global setting: layers 8 and 9 stop colliding until ReleaseCharacter turns it
        // back on.
        Physics2D.IgnoreLayerCollision(8, 9, true);
    }

    void FixedUpdate()
    {
        // Example: an angular velocity of 2500 against the default reference of 5000 gives 0.5.
        _speed = Mathf.Abs(rearWheelBody.angularVelocity) / referenceWheelAngularVelocity;
        float consumption = go || stop ? fuelConsumptionActive : fuelConsumptionIdle;
        // A full tank lasts 25 seconds of active driving at 0.04 per second, or 100 seconds idle
        // at 0.01.
        remainingFuel -= Time.fixedDeltaTime * consumption;
        if (remainingFuel < 0)
        {
            remainingFuel = 0;
        }
    }

    public virtual void ApplyUpgrades()
    {
        for(int i = 0; i < 4; i++)
        {
            // We should validate the values
            if (upgradeLevels[i] < 1)
                upgradeLevels[i] = 1;
            if (upgradeLevels[i] > upgradeMaxLevels[i])
                upgradeLevels[i] = upgradeMaxLevels[i];

            // Levels map linearly from 0 at level 1 to 1 at the maximum: with a maximum of 10,
            // level 4 gives 3/9, about 0.33.
            float increment = 1.0f / (upgradeMaxLevels[i] - 1);
            upgradeValues[i] = increment * (upgradeLevels[i] - 1);
            ApplyUpgrade(i, upgradeValues[i]);
        }
    }

    /// <summary>
    /// Does nothing here; subclasses override it to turn a 0-to-1 value into behavior.
    /// </summary>
    public virtual void ApplyUpgrade(int upgrade, float value)
    {

    }

    /// <summary>
    /// ApplyUpgrades clamps any out-of-range level into 1 to the maximum.
    /// </summary>
    public void SetUpgradeLevels(int u0, int u1, int u2, int u3)
    {
        upgradeLevels[0] = u0;
        upgradeLevels[1] = u1;
        upgradeLevels[2] = u2;
        upgradeLevels[3] = u3;
        ApplyUpgrades();
    }

    public void ReleaseCharacter ()
    {
        foreach (Joint2D joint in characterJoints)
        {
            // Disabling these joints lets the driver come loose from the car.
            joint.enabled = false;
        }
        Physics2D.IgnoreLayerCollision(8, 9, false);
        driverDown = true;

    }

    public void Refuel ()
    {
        remainingFuel = 1;
    }
}
