// Stand-in for the Unity engine: objects, game objects, components, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's object model is rebuilt on a central Engine. Each Object gets an id and joins
    /// Engine.everything when it is constructed and again when it is copied. A destroyed flag makes
    /// objects compare equal to null. Game objects keep a list of components, and their transform
    /// is attached when they are built. Instantiate clones through Engine, Destroy queues its work
    /// for the end of the frame, and coroutine and message calls are passed on to Engine.
    /// </summary>
    public class Object
    {
        internal int id;
        internal bool destroyed;
        internal string _name = "";

        public Object()
        {
            id = ++Engine.lastId;
            Engine.everything.Add(this);
        }

        public string name
        {
            get { return this is Component c ? (c.go is null ? null : c.go._name) : _name; }
            set { if (this is Component c) c.go._name = value; else _name = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return base.Equals(other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }

        /// <summary>
        /// The rotation argument is ignored, whereas Unity applies it to the clone.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position);
        }

        // Carried out at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj) Engine.toDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (!(g is null)) g.transform.root.go.keep = true;
        }

        // A field-by-field copy with fresh engine bookkeeping.
        internal Object Copy()
        {
            var o = (Object)MemberwiseClone();
            o.ResetCopy();
            return o;
        }

        internal virtual void ResetCopy()
        {
            destroyed = false;
            id = ++Engine.lastId;
            Engine.everything.Add(this);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _active = true, registered, isAsset, pending, keep;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            _name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            Engine.Register(this);
            Engine.Refresh(this);
        }

        // A bare object for Instantiate: no transform, not registered yet.
        internal GameObject(string name, Transform t) { _name = name; }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Transform t) _transform = t;
        }

        internal List<Behaviour> Behaviours() { return components.OfType<Behaviour>().ToList(); }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return _active && (_transform.parentT is null || _transform.parentT.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Engine.RefreshTree(_transform);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
            {
                // The RectTransform replaces the Transform, keeping parent, children and values.
                Transform old = _transform;
                var r = new RectTransform { go = this, lp = old.lp, ls = old.ls, le = old.le, parentT = old.parentT, children = old.children };
                foreach (Transform child in r.children) child.parentT = r;
                if (!(r.parentT is null)) r.parentT.children[r.parentT.children.IndexOf(old)] = r;
                components[components.IndexOf(old)] = r;
                _transform = r;
                old.destroyed = true;
                return r;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return _transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is Behaviour) Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        // Self, then descendants depth first; inactive objects are skipped, as in Unity.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in _transform.children)
            {
                found = child.go.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null); }

        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value); }

        /// <summary>
        /// Tags are not checked, so an undefined tag just gives null, whereas Unity throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.gameObjects.FirstOrDefault(g => !g.isAsset && !g.destroyed && g.activeInHierarchy && g.tag == tag);
        }

        /// <summary>
        /// Only the object's own name is compared, whereas Unity also accepts a path of names
        /// separated by slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.gameObjects.FirstOrDefault(g => !g.isAsset && !g.destroyed && g.activeInHierarchy && g._name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go._transform; } }

        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T[] GetComponents<T>() { return go.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public bool CompareTag(string tag) { return go.tag == tag; }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool awoken, started, enabledSent;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.Sync(this);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }

        internal override void ResetCopy()
        {
            base.ResetCopy();
            awoken = started = enabledSent = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield at once, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { Engine.StopAll(this); }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal double since;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
