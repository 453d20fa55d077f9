using UnityEngine;

/// <summary>
/// Instantiates its prefab as a child on Awake, so the object inside exists before its callers'
/// Start.
/// </summary>
public class NestedPrefabScript : MonoBehaviour {
	public GameObject prefab;

	void Awake() {
		GameObject instance = (GameObject)Instantiate(prefab);
		instance.transform.SetParent(transform, false);
	}
}
