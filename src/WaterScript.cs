/*
 * Builds a water volume in Awake: a visible mesh sized by rect and width, plus 2D physics that
 * push bodies upward. The mesh has a top face spanning the depth and a front face at -halfWidth,
 * and the UVs split the texture into an upper and a lower half. Any missing MeshFilter,
 * MeshRenderer, AreaEffector2D or BoxCollider2D is added, and the collider becomes a trigger used
 * by the effector. OnDrawGizmos draws the rect outline and a translucent face in the editor.
 */
using UnityEngine;

public class WaterScript : MonoBehaviour {
    public Material material;
    /// <summary>
    /// Default rect spans x from -1 to 1 and y from -1 to 0, with the surface at yMax.
    /// </summary>
    public Rect rect = new Rect(-1, -1, 2, 1);

    public float width = 2.1f; // width

    public float forceMagnitude = 0.15f;
    public float drag = 0.75f;

    void Awake() {
        float halfWidth = width / 2;

        // Vertices 0 to 3 form the top at yMax across z of plus and minus halfWidth; vertices 4 to
        // 7 form the front face at -halfWidth from yMax down to yMin.
        Vector3[] vertices = new Vector3[] {
            new Vector3(rect.xMin, rect.yMax, halfWidth),
            new Vector3(rect.xMin, rect.yMax, -halfWidth),
            new Vector3(rect.xMax, rect.yMax, halfWidth),
            new Vector3(rect.xMax, rect.yMax, -halfWidth),

            new Vector3(rect.xMin, rect.yMax, -halfWidth),
            new Vector3(rect.xMin, rect.yMin, -halfWidth),
            new Vector3(rect.xMax, rect.yMax, -halfWidth),
            new Vector3(rect.xMax, rect.yMin, -halfWidth)
        };

        Mesh mesh = new Mesh();

        mesh.vertices = vertices;
        // Each face is two triangles sharing its diagonal; the vertex order sets which side faces
        // out.
        mesh.triangles = new int[] { 0, 2, 1,   1, 2, 3,   4, 6, 5,   5, 6, 7 };

        // The top face samples v from 0.5 to 1 and the front face v from 0 to 0.5.
        mesh.uv = new Vector2[] {
            new Vector2(0, 1), new Vector2(0, .5f), new Vector2(1, 1), new Vector2(1, .5f),
            new Vector2(0, .5f), new Vector2(0, 0), new Vector2(1, .5f), new Vector2(1, 0)
        };

        mesh.RecalculateNormals();

        // MeshFilter
        MeshFilter meshFilter = GetComponent<MeshFilter>();

        if (meshFilter == null) {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        meshFilter.mesh = mesh;

        // MeshRenderer
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();

        if (meshRenderer == null) {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        // material
        meshRenderer.sharedMaterial = material;

        // AreaEffector2D
        AreaEffector2D areaEffector = GetComponent<AreaEffector2D>();

        if (areaEffector == null) {
            areaEffector = gameObject.AddComponent<AreaEffector2D>();
        }

        // An angle of 90 degrees aims the effector's force along +y, pushing up.
        areaEffector.forceAngle = 90;
        areaEffector.forceMagnitude = forceMagnitude;
        areaEffector.drag = drag;

        areaEffector.forceTarget = EffectorSelection2D.Collider;

        // BoxCollider2D
        BoxCollider2D collider = GetComponent<BoxCollider2D>();

        if (collider == null) {
            collider = gameObject.AddComponent<BoxCollider2D>();
        }

        collider.isTrigger = true;
        // usedByEffector lets the effector act on bodies inside this trigger.
        collider.usedByEffector = true;
    }

    void OnDrawGizmos() {
        Gizmos.color = new Color(.6392157f, .9098039f, 1);
        Gizmos.DrawWireCube(transform.TransformPoint(new Vector3(rect.center.x, rect.center.y)), new Vector3(rect.width, rect.height));

        Vector3[] vertices = new Vector3[4]{
            transform.TransformPoint(new Vector3(rect.xMin, rect.yMax)),
            transform.TransformPoint(new Vector3(rect.xMin, rect.yMin)),
            transform.TransformPoint(new Vector3(rect.xMax, rect.yMax)),
            transform.TransformPoint(new Vector3(rect.xMax, rect.yMin))
        };

        Mesh mesh = new Mesh();

        mesh.vertices = vertices;
        mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };

        mesh.RecalculateNormals();

        Gizmos.color = new Color(.44705883f, .7921569f, .9098039f, .5f);
        Gizmos.DrawMesh(mesh);
        // A mesh is built on every gizmo pass, so it is destroyed at once to keep meshes from
        // piling up.
        DestroyImmediate(mesh);
    }
}
