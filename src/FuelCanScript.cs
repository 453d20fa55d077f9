/*
 * When collected, tells the level manager that a fuel can was picked up.
 */
using UnityEngine;

public class FuelCanScript : CollectableScript
{
    override public void OnCollected(GameObject player) {
        levelManager.OnFuelCanCollected();
    }
}
