/*
 * The parameterless Destroy removes the assigned objectToDestroy rather than this object.
 */
using UnityEngine;

public class DestroyScript : MonoBehaviour {
    public GameObject objectToDestroy;

    void Destroy() {
        Destroy(objectToDestroy);
    }
}
