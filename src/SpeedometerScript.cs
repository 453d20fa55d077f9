/*
 * Turns a needle by a smoothed speed and shows stored plus trip distance divided by 1000.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedometerScript : MonoBehaviour {
	public GameObject needle;
	public Text odometerText;

	[System.NonSerialized]
	public float speed;
	private float smoothSpeed;

	public float minAngle = 134.3f;
	public float maxAngle = -134.0f;

	private float deltaAngle;

	[System.NonSerialized]
	public long trip;

	private long start;

	void Awake() {
		deltaAngle = maxAngle - minAngle;
	}

	void Start () {
		if (GameManager.instance != null) {
			start = GameManager.instance.GetTotalDistance();
		}
	}

	void Update () {
		// Each frame moves smoothSpeed toward speed by the fraction deltaTime.
		smoothSpeed = smoothSpeed * (1.0f - Time.deltaTime) + speed * Time.deltaTime;
		// A smoothed speed of 0 gives minAngle and 1 gives maxAngle, and values outside that range
		// are clamped.
		float angle = minAngle + Mathf.Clamp(smoothSpeed, 0, 1) * deltaAngle;
		needle.transform.localEulerAngles = new Vector3(0, 0, angle);
		odometerText.text = string.Format("{0:0 0 0 0 0 0}", (start + trip) / 1000);
	}
}
