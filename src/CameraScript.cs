/*
 * Follows the player with a smoothed orthographic camera that stops advancing at endPosition.x and
 * rises above endPosition once finished is set; player must be assigned before Start.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    public Vector3 softness = new Vector3(0.04f, 0.04f, 1.0f);
    public Vector3 offset = new Vector3(8, 1, -10);

    new private Camera camera;
    [System.NonSerialized] public GameObject player;
    [System.NonSerialized] public Vector3 endPosition;
    [System.NonSerialized] public bool finished;
    private Vector3 smoothPosition;

    void Start () {
        // Initialize
        camera = GetComponent<Camera>();
        // Narrower screens get a larger size: a 16:9 aspect gives about 4, and 4:3 gives about
        // 5.5.
        camera.orthographicSize = 4 + (1.77f - (float)Screen.width/Screen.height) * 3.5f;

        transform.position = smoothPosition = player.transform.position + offset;
    }

    void FixedUpdate() {
        // Update position
        Vector3 target = player.transform.position + offset;
        if(target.x > endPosition.x) {
            target.x = endPosition.x;
            if(finished)
                target.y = endPosition.y + 2.0f;
        }
        Vector3 delta = target - smoothPosition;
        // Each physics step closes softness of the remaining gap, 4% by default; z keeps its value
        // from Start.
        smoothPosition.x += delta.x * softness.x;
        smoothPosition.y += delta.y * softness.y;
        transform.position = smoothPosition;
    }
}
