// Stand-in for the Unity engine: camera, meshes, materials, sprites, gizmos that draw nothing, animations that send their events.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// These empty bodies draw nothing, unlike Unity, which draws gizmos in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawMesh(Mesh mesh) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;

        /// <summary>
        /// Does nothing in this stub, whereas Unity computes the normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// A plain field here, unlike Unity, whose mesh getter hands back an instance of its own.
        /// </summary>
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object { }

    public class Sprite : Object
    {
        // Stand-in constructor: a blank sprite of that size in units.
        public Sprite(Vector2 sizeInUnits, float pixelsPerUnit)
        {
            bounds = new Bounds(Vector3.zero, sizeInUnits);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Bounds bounds { get; private set; }
        public float pixelsPerUnit { get; private set; }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        List<AnimationEvent> list = new List<AnimationEvent>();

        // Settable in the stand-in.
        public float length { get; set; }

        public AnimationEvent[] events { get { return list.ToArray(); } }

        public void AddEvent(AnimationEvent evt)
        {
            list.Add(evt);
            list.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    // Play sends each of the clip's events with SendMessage to this object once its time (scaled) has passed.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        double playedAt = -1;
        int sent;

        public bool Play()
        {
            if (clip == null) return false;
            playedAt = Engine.time;
            sent = 0;
            return true;
        }

        void Update()
        {
            if (playedAt < 0 || !clip) return;
            double t = Engine.time - playedAt + 1e-5;
            AnimationEvent[] events = clip.events;
            while (playedAt >= 0 && sent < events.Length && events[sent].time <= t) gameObject.SendMessage(events[sent++].functionName);
            if (sent >= events.Length && t >= clip.length) playedAt = -1;
        }

        internal override void ResetCopy()
        {
            base.ResetCopy();
            playedAt = -1;
        }
    }
}
