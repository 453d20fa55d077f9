/*
 * Any collision on this object makes the assigned car release its character.
 */
using UnityEngine;

public class HeadCollisionScript : MonoBehaviour {
    public GameObject car;

    void OnCollisionEnter2D(Collision2D collision) {
        car.GetComponent<CarScript>().ReleaseCharacter ();
    }
}
