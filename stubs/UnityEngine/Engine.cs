// Stand-in for the Unity engine: its core (objects, messages, frames, scene loads, Instantiate and coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static int lastId, frame;
        internal static double time, levelTime;
        internal static bool assetPhase = true, building;
        internal static List<Object> everything = new List<Object>();
        internal static List<GameObject> gameObjects = new List<GameObject>();  // assets and scene objects, in the order made
        internal static List<GameObject> pending = new List<GameObject>();      // made while a scene is being built
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static List<string> loadedScenes = new List<string>();
        static List<Load> loads = new List<Load>();

        class Load
        {
            internal int index;
            internal bool additive;
            internal AsyncOperation op;
        }

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<Type, FieldInfo[]> referenceFields = new Dictionary<Type, FieldInfo[]>();

        internal static void Reset(string dataPath)
        {
            foreach (Object o in everything) o.destroyed = true;
            everything.Clear();
            gameObjects.Clear();
            pending.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            scenes.Clear();
            loadedScenes.Clear();
            loads.Clear();
            assetPhase = true;
            building = false;
            frame = 0;
            time = levelTime = 0;
            Time.timeScale = 1;
            Time.deltaTime = Time.fixedDeltaTime = Host.frameTime;
            AudioListener.pause = false;
            Physics2D.Reset();
            Input.Reset();
            // Seeded with 0 on every reset, so random values repeat from run to run; Unity seeds
            // its generator differently each run.
            Random.InitState(0);
            // The screen is a fixed 1280 by 720 until the host changes it, rather than the real
            // display size.
            Screen.width = 1280;
            Screen.height = 720;
            Application.loadedLevel = 0;
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            Resources.cache.Clear();
        }

        internal static bool Live(GameObject g) { return g.registered && !g.destroyed && !g.isAsset && !g.pending; }

        internal static void Register(GameObject g)
        {
            g.registered = true;
            g.isAsset = assetPhase;
            g.pending = building;
            if (building) pending.Add(g);
            gameObjects.Add(g);
        }

        // Messages: found by name whatever their access, the most derived declaration first; cached per type.
        static MethodInfo Method(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static object Call(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (Exception e)
            {
                // As in Unity, an exception in a message is logged and the game goes on.
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
                return null;
            }
        }

        internal static void Send(GameObject g, string name, object arg)
        {
            if (!g.activeInHierarchy) return;
            foreach (Behaviour b in g.Behaviours()) Call(b, name, arg);
        }

        // Brings an object's behaviours up to date: the first Awake, then OnEnable or OnDisable.
        internal static void Refresh(GameObject g)
        {
            if (!Live(g)) return;
            List<Behaviour> behaviours = g.Behaviours();
            foreach (Behaviour b in behaviours)
            {
                if (!g.activeInHierarchy || g.destroyed) break;
                if (!b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            if (!g.activeInHierarchy)
                foreach (Behaviour b in behaviours) StopAll(b);
            foreach (Behaviour b in behaviours) Sync(b);
        }

        internal static void RefreshTree(Transform t)
        {
            Refresh(t.go);
            foreach (Transform child in t.children.ToArray()) RefreshTree(child);
        }

        internal static void Sync(Behaviour b)
        {
            if (b.destroyed || !Live(b.go)) return;
            bool on = b.awoken && b._enabled && b.go.activeInHierarchy;
            if (on == b.enabledSent) return;
            b.enabledSent = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        static bool Running(Behaviour b) { return !b.destroyed && b.awoken && b._enabled && Live(b.go) && b.go.activeInHierarchy; }

        /// <summary>
        /// Objects are visited in the order they were made, a fixed order that Unity doesn't
        /// promise between objects.
        /// </summary>
        static List<Behaviour> AllBehaviours() { return gameObjects.Where(Live).SelectMany(g => g.Behaviours()).ToList(); }

        static void Broadcast(string name)
        {
            foreach (Behaviour b in AllBehaviours())
                if (b.started && Running(b)) Call(b, name);
        }

        internal static void Frame()
        {
            frame++;
            Input.BeginFrame();
            Load[] requested = loads.ToArray();
            loads.Clear();
            // A requested load takes effect at the start of the next Frame and is done at once;
            // Unity may spread an asynchronous load over several frames.
            foreach (Load l in requested) DoLoad(l);
            for (bool more = true; more;)
            {
                more = false;
                foreach (Behaviour b in AllBehaviours())
                {
                    if (b.started || !Running(b)) continue;
                    b.started = more = true;
                    if (Call(b, "Start") is IEnumerator routine && b is MonoBehaviour m) m.StartCoroutine(routine);
                }
            }
            // One FixedUpdate and one physics step run per frame whenever time runs, and none
            // while timeScale is 0; Unity runs as many fixed steps as the elapsed time calls for,
            // which may be zero or several.
            if (Time.timeScale != 0)
            {
                Broadcast("FixedUpdate");
                Physics2D.Step();
            }
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            Broadcast("LateUpdate");
            while (toDestroy.Count > 0)
            {
                Object[] doomed = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in doomed) DestroyNow(o);
            }
            gameObjects.RemoveAll(g => g.destroyed);
            Input.EndFrame();
            // Delta time is always one frame time scaled, not measured, and fixedDeltaTime is put
            // back to the frame time every frame, so a value the game sets is overwritten before
            // the next FixedUpdate, unlike in Unity.
            Time.deltaTime = Host.frameTime * Time.timeScale;
            Time.fixedDeltaTime = Host.frameTime;
            time += Time.deltaTime;
            levelTime += Time.deltaTime;
        }

        // Scenes
        internal static AsyncOperation RequestLoad(int index, bool additive)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var l = new Load { index = index, additive = additive, op = new AsyncOperation() };
            loads.Add(l);
            return l.op;
        }

        internal static AsyncOperation RequestLoad(string name, bool additive)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return RequestLoad(index, additive);
        }

        static void DoLoad(Load l)
        {
            if (!l.additive)
            {
                foreach (GameObject g in gameObjects.ToArray())
                    if (!g.destroyed && !g.isAsset && !g.keep && g._transform.parentT is null) Kill(g);
                gameObjects.RemoveAll(g => g.destroyed);
                loadedScenes.Clear();
                Application.loadedLevel = l.index;
                levelTime = 0;
            }
            loadedScenes.Add(scenes[l.index].Key);
            assetPhase = false;
            building = true;
            try
            {
                scenes[l.index].Value();
            }
            finally
            {
                building = false;
            }
            GameObject[] made = pending.ToArray();
            pending.Clear();
            foreach (GameObject g in made) g.pending = false;
            foreach (GameObject g in made) Refresh(g);
            l.op.isDone = true;
        }

        // Destroying
        static void Kill(GameObject root)
        {
            if (root.destroyed) return;
            var tree = new List<GameObject>();
            Collect(root._transform, tree);
            foreach (GameObject g in tree)
                foreach (Behaviour b in g.Behaviours())
                {
                    if (b.enabledSent)
                    {
                        b.enabledSent = false;
                        Call(b, "OnDisable");
                    }
                    StopAll(b);
                }
            foreach (GameObject g in tree)
                foreach (Behaviour b in g.Behaviours())
                    if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            if (!(root._transform.parentT is null)) root._transform.parentT.children.Remove(root._transform);
        }

        static void Collect(Transform t, List<GameObject> tree)
        {
            tree.Add(t.go);
            foreach (Transform child in t.children) Collect(child, tree);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
                Kill(g);
            else if (o is Transform)
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.enabledSent)
                    {
                        b.enabledSent = false;
                        Call(b, "OnDisable");
                    }
                    StopAll(b);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
                o.destroyed = true;
        }

        // Instantiate: the whole tree, field by field, references inside the tree pointed at their copies.
        internal static Object Clone(Object original, Vector3? position)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.go;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject root = CopyTree(source, map, made);
            root._name = source._name + "(Clone)";
            if (position.HasValue) root._transform.lp = position.Value;
            foreach (GameObject g in made)
                foreach (Component c in g.components) Remap(c, map);
            foreach (GameObject g in made) Register(g);
            if (Live(root))
                foreach (GameObject g in made) Refresh(g);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var g = new GameObject(source._name, (Transform)null) { tag = source.tag, layer = source.layer, _active = source._active };
            map[source] = g;
            made.Add(g);
            foreach (Component c in source.components)
            {
                var copy = (Component)c.Copy();
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source._transform.children)
            {
                Transform t = CopyTree(child.go, map, made)._transform;
                t.parentT = g._transform;
                g._transform.children.Add(t);
            }
            return g;
        }

        static void Remap(object o, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in ReferenceFields(o.GetType()))
            {
                object value = f.GetValue(o), copy = CopyValue(value, map);
                if (!ReferenceEquals(value, copy)) f.SetValue(o, copy);
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            // Only Object references and one-dimensional arrays are replaced here; other
            // references, Lists included, are left as they are, whereas Unity's Instantiate copies
            // serialized Lists too.
            if (value is Array a && a.Rank == 1)
            {
                var b = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < b.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
                return b;
            }
            return value;
        }

        static FieldInfo[] ReferenceFields(Type type)
        {
            FieldInfo[] fields;
            if (referenceFields.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(Declared).Where(f => !f.FieldType.IsValueType && f.FieldType != typeof(string)));
            return referenceFields[type] = list.ToArray();
        }

        internal static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null) return f;
            }
            return null;
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopAll(Behaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
            }
            if (c.done) return;
            c.wait = c.routine.Current;
            c.frame = frame;
            c.since = time;
        }

        static bool Ready(Coroutine c)
        {
            if (c.owner.destroyed) return false;
            switch (c.wait)
            {
                case WaitForSeconds w: return time - c.since >= w.seconds - 1e-5;
                case AsyncOperation a: return a.isDone;
                case WWW w: return w.isDone;
                case Coroutine other: return other.done;
                // Any other yielded value, null included, resumes after Update of the next frame;
                // Unity resumes end-of-frame and fixed-update waits at other points of the frame.
                default: return frame > c.frame;
            }
        }
    }
}
