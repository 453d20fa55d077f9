using System;
using UnityEngine;

/// <summary>
/// Turns a needle between minAngle and maxAngle by value, from 0 to 1.
/// </summary>
public class GaugeScript : MonoBehaviour {
	public GameObject needle;

	public float minAngle = 90.0f;
	public float maxAngle = -90.0f;

	[NonSerialized]
	public float value;

	internal virtual void Update() {
		float angle = minAngle + Mathf.Clamp(value, 0, 1) * (maxAngle - minAngle);
		needle.transform.localEulerAngles = new Vector3(0, 0, angle);
	}
}
