/*
 * Base class for pickups. When a Player-tagged object, or one of its children, enters the trigger,
 * the pickup removes its collider and runs the subclass's OnCollected. It then either animates
 * itself toward the vehicle or destroys itself at once.
 */
using UnityEngine;

public abstract class CollectableScript : MonoBehaviour {
    CarScript vehicle;
    Vector3 position;
    float length;
    float passed;
    public LevelManager levelManager;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Walks up from the touching collider through its parents. The loop variable hides
        // this.transform, so the pickup itself is reached through this.
        for (var transform = other.transform; transform != null; transform = transform.parent)
        {
            // We make only player to collect
            if (transform.CompareTag("Player"))
            {
                // Removing the collider stops the pickup from being collected twice.
                Destroy(GetComponent<Collider2D>());

                var graphics = this.transform.GetChild(0).GetComponent<Animation>();

                if (graphics != null)
                {
                    // Play the animation and move to the vehicle
                    vehicle = transform.gameObject.GetComponent<CarScript>();
                    graphics.Play();
                    length = graphics.clip.length;
                    position = this.transform.position;
                } else
                {
                    Destroy(this.gameObject);
                }



                // Action
                OnCollected(transform.gameObject);

                break;
            }
        }
    }

    void LateUpdate()
    {
        if (vehicle != null)
        {
            // Move the coin smoothly
            passed += Time.deltaTime;
            float progress = passed / length;
            // Moves in a straight line from the starting position to the chassis and reaches it
            // when passed equals the clip length; with a 0.5 s clip it is halfway after 0.25 s.
            this.transform.position = position + (vehicle.chassisCenter - position) * progress;
        }
    }

    public abstract void OnCollected(GameObject player);
}
