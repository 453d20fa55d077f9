/*
 * When collected, passes this coin's value to the level manager.
 */
using UnityEngine;

public class CoinScript : CollectableScript {
    public int value;

    override public void OnCollected(GameObject player) {
        levelManager.OnCoinCollected(value);
    }
}
