// Stand-in for the Unity engine: 2D physics that only drives wheel motors and reports colliders beginning to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each Step gathers every enabled collider on a live, active object and tests each pair's
    /// world bounds as axis-aligned boxes. It remembers touching pairs by their two combined ids
    /// and sends enter messages only for pairs that are new since the previous Step. No code here
    /// moves bodies, applies gravity or sends stay or exit messages, unlike Unity.
    /// </summary>
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<int> ignored = new HashSet<int>();
        static HashSet<long> touching = new HashSet<long>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.Add(LayerPair(layer1, layer2));
            else ignored.Remove(LayerPair(layer1, layer2));
        }

        static bool Doomed(Collider2D c) { return Engine.toDestroy.Contains(c) || Engine.toDestroy.Contains(c.go); }

        static int LayerPair(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            ignored.Clear();
            touching.Clear();
        }

        internal static void Step()
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject g in Engine.gameObjects.Where(Engine.Live).ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                {
                    // The body's angular velocity is set straight to motorSpeed, ignoring
                    // maxMotorTorque and the suspension, which in Unity limit and soften the
                    // motor.
                    if (c is WheelJoint2D j && j._enabled && j.useMotor && j.connectedBody)
                        j.connectedBody.angularVelocity = j.motor.motorSpeed;
                    if (c is Collider2D col && col._enabled) colliders.Add(col);
                }
            }
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            var now = new HashSet<long>();
            var begun = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int k = i + 1; k < colliders.Count; k++)
                {
                    Collider2D a = colliders[i], b = colliders[k];
                    if (ReferenceEquals(a.go, b.go) || ignored.Contains(LayerPair(a.go.layer, b.go.layer))) continue;
                    Vector3 amin = bounds[i].min, amax = bounds[i].max, bmin = bounds[k].min, bmax = bounds[k].max;
                    if (amin.x > bmax.x || amax.x < bmin.x || amin.y > bmax.y || amax.y < bmin.y) continue;
                    long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
                    now.Add(key);
                    if (!touching.Contains(key)) begun.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                }
            touching = now;
            foreach (var pair in begun)
            {
                Collider2D a = pair.Key, b = pair.Value;
                // A collider (or its object) already destroyed in this step sends nothing more.
                if (Doomed(a) || Doomed(b)) continue;
                // No Rigidbody2D is needed for a message here, whereas Unity sends contact
                // messages only when at least one collider of the pair has one.
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.go, "OnTriggerEnter2D", b);
                    Engine.Send(b.go, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.Send(a.go, "OnCollisionEnter2D", new Collision2D { collider = b, gameObject = b.go });
                    Engine.Send(b.go, "OnCollisionEnter2D", new Collision2D { collider = a, gameObject = a.go });
                }
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float angularVelocity;
        public CollisionDetectionMode2D collisionDetectionMode;
    }

    public enum CollisionDetectionMode2D { None, Continuous }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        public bool usedByEffector;
        public PhysicsMaterial2D sharedMaterial;

        // World bounds, z of no size.
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        // A unit square by default.
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Bounds WorldBounds()
        {
            if (points == null || points.Length == 0) return base.WorldBounds();
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                Vector3 w = transform.TransformPoint(p + offset);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor, connectedAnchor;
    }

    public class HingeJoint2D : AnchoredJoint2D { }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor = new JointMotor2D { maxMotorTorque = 10000 };
        public bool useMotor;
        public JointSuspension2D suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2, angle = 90 };
    }

    public struct JointMotor2D
    {
        public float motorSpeed, maxMotorTorque;
    }

    public struct JointSuspension2D
    {
        public float dampingRatio, frequency, angle;
    }

    public class AreaEffector2D : Behaviour
    {
        public float forceAngle, forceMagnitude, drag;
        public EffectorSelection2D forceTarget;
    }

    public enum EffectorSelection2D { Rigidbody, Collider }
}
