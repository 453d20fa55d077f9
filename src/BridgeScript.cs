/*
 * Builds a hanging bridge in Awake as a chain of segments joined by HingeJoint2D, running from
 * start to end in this object's local space. The first segment comes from the prefab and is given
 * its collider, material, hinge, mass and collision mode. Each later segment is a copy of the one
 * before, so it inherits all of that and only has its hinge re-pointed. The first and last
 * segments are pinned to fixed world points.
 */
using UnityEngine;

public class BridgeScript : MonoBehaviour {
    public GameObject segmentPrefab;
    public PhysicsMaterial2D segmentMaterial;
    public Vector3 start = Vector3.zero;
    public Vector3 end = new Vector3(5, 0);
    public float segmentMass = 10 / 1000.0f;

    void Awake () {
        // Calculate width and angle
        Vector2 delta = end - start;
        float length = delta.magnitude;
        // This is the line's direction turned by -90 degrees. For start (0,0) and end (5,0) it is
        // -90 degrees, so anchorA is (0, -segmentSize.y), one segment height below the line.
        float angle = Mathf.Atan2(delta.y, delta.x) - 90 * Mathf.Deg2Rad;

        // Create a fixed segment
        Vector3 position = transform.TransformPoint(start);
        var segment = Instantiate(segmentPrefab, position, Quaternion.identity) as GameObject;
        segment.name = "Segment " + 1;
        segment.layer = gameObject.layer;
        segment.transform.parent = transform;
        var collider = segment.AddComponent<BoxCollider2D>();
        collider.sharedMaterial = segmentMaterial;

        // Compute segment size given collider size and rotation, and anchors' positions
        Vector2 segmentSize = new Vector2(collider.size.x * segment.transform.localScale.x, collider.size.y * segment.transform.localScale.y);
        Vector3 anchorA = new Vector3(segmentSize.y * Mathf.Cos(angle), segmentSize.y * Mathf.Sin(angle));

        // Attach the first one
        var segmentHingeJoint = segment.AddComponent<HingeJoint2D>();
        // With no connected body, the connected anchor is a world point, which pins the segment's
        // bottom-left corner in place.
        segmentHingeJoint.connectedAnchor = transform.TransformPoint(start + anchorA);
        segmentHingeJoint.anchor = new Vector2( - collider.size.x / 2 + collider.offset.x, - collider.size.y / 2 + collider.offset.y);
        var rigidbody = segment.GetComponent<Rigidbody2D>();
        rigidbody.mass = segmentMass;
        rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

        // Position extra segments
        int segmentCount = Mathf.CeilToInt(length / segmentSize.x);
        Vector3 offset = new Vector3(delta.x / segmentCount, delta.y / segmentCount);
        var prefab = segment;
        Vector3 connectionAnchor = new Vector2(collider.size.x / 2 + collider.offset.x, - collider.size.y / 2 + collider.offset.y);
        for (int i = 1; i < segmentCount; i++) {
            // Go up
            position += offset;

            // Create the new one
            segment = Instantiate(prefab, position, Quaternion.identity) as GameObject;
            segment.name = "Segment " + (i + 1);
            segment.transform.parent = transform;
            segmentHingeJoint = segment.GetComponent<HingeJoint2D>();
            // Each copy's bottom-left corner, its inherited anchor, is hinged to the previous
            // segment's bottom-right corner.
            segmentHingeJoint.connectedAnchor = connectionAnchor;
            segmentHingeJoint.connectedBody = prefab.GetComponent<Rigidbody2D>();

            // Attach it to prefab
            prefab = segment;
        }

        // Attach last one
        segmentHingeJoint = segment.AddComponent<HingeJoint2D>();
        // A second hinge on the last segment pins its bottom-right corner to a world point below
        // the end.
        segmentHingeJoint.connectedAnchor = transform.TransformPoint(end + anchorA);
        segmentHingeJoint.anchor = connectionAnchor;
        segmentHingeJoint.connectedBody = null;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.TransformPoint(start), transform.TransformPoint(end));
    }
}
