// Stand-in for the Unity engine: the transform hierarchy (translation and scale; rotation is stored, not applied).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Local position, scale and Euler angles are stored and combined up the parent chain by
    /// scaling and then offsetting. As a result, world rotation is only the sum of the Euler angles
    /// and never turns positions, unlike Unity.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one, le;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }

        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 localEulerAngles { get { return le; } set { le = value; } }

        public Vector3 eulerAngles
        {
            get { return parentT is null ? le : parentT.eulerAngles + le; }
            set { le = parentT is null ? value : value - parentT.eulerAngles; }
        }

        public Vector3 position
        {
            get { return parentT is null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT is null ? value : parentT.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale { get { return parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public Transform root { get { return parentT is null ? this : parentT.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        // A direct child by name.
        public Transform FindChild(string name) { return children.Find(c => c.name == name); }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 position = this.position, scale = lossyScale, euler = eulerAngles;
            if (!(parentT is null)) parentT.children.Remove(this);
            parentT = parent ? parent : null;
            if (!(parentT is null)) parentT.children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                ls = parentT is null ? scale : Divide(scale, parentT.lossyScale);
                eulerAngles = euler;
            }
            Engine.RefreshTree(this);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = lp + Vector3.Scale(ls, position);
            return parentT is null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = parentT is null ? position : parentT.InverseTransformPoint(position);
            return Divide(p - lp, ls);
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        internal override void ResetCopy()
        {
            base.ResetCopy();
            parentT = null;
            children = new List<Transform>();
        }
    }

    /// <summary>
    /// There is no pivot or anchor, so sizeDelta alone gives rect. The rect is always centred,
    /// which in Unity holds only for a middle pivot with anchors meeting at one point.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        // The same storage as localPosition's x and y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(lp.x, lp.y); }
            set { lp = new Vector3(value.x, value.y, lp.z); }
        }

        // Centred on the pivot.
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
