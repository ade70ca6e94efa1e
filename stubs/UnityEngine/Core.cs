// Stand-in for the game engine (not the engine itself): objects, components, the transform
// hierarchy, copying, destroying and the frame loop, with only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        /// <summary>
        /// Only a GameObject can be copied here: passing a component throws an invalid-cast
        /// exception, where Unity copies the component's whole object and returns the matching
        /// component of the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = (GameObject)Loop.Copy((GameObject)(Object)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Loop.Wake(copy);
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null) Loop.destroyQueue.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject { get { return this; } }

        public GameObject(string name = "GameObject") : this(name, true) { }
        internal GameObject(string name, bool atRoot)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (atRoot) Loop.roots.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        internal bool inScene
        {
            get { var t = transform; while (t.parent != null) t = t.parent; return Loop.roots.Contains(t.gameObject); }
        }

        /// <summary>
        /// Deactivating sends no OnDisable here, and reactivating sends OnEnable only to scripts
        /// that have never woken, where Unity sends OnDisable and OnEnable on every change of
        /// active state.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Loop.Wake(this);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!Loop.loading)
            {
                Loop.Serialize(c);
                Loop.Wake(this);
            }
            return c;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Loop.Walk(this, go => found.AddRange(go.components.OfType<T>()), true);
            return found.ToArray();
        }

        /// <summary>
        /// An unknown tag gives null in this stub, where Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject found = null;
            foreach (var root in Loop.roots.ToArray())
                Loop.Walk(root, go => { if (found == null && go.tag == tag) found = go; }, true);
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so changing it sends no OnEnable or OnDisable, where Unity's
        /// enabled property sends them.
        /// </summary>
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> ready;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Loop.Step(c);
            if (!c.done) Loop.coroutines.Add(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Loop.Method(GetType(), methodName, 0).Invoke(this, null));
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Loop.coroutines.Where(c => c.owner == (object)this)) c.done = true;
        }
    }

    /// <summary>The frame loop: what the engine does between and around the scripts' messages.</summary>
    public static class Loop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool loading;
        internal static string sceneToLoad;
        static int frame;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Runs one frame of the given length (for the host and the tests).</summary>
        public static void Frame(float deltaTime)
        {
            WWW.WaitForRequests();
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            var live = LiveBehaviours();
            foreach (var b in live) if (!b.started && Alive(b)) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, with the frame's own delta time, where
            // Unity runs it zero or more times a frame on a fixed time step.
            if (Time.timeScale > 0) foreach (var b in live) if (Alive(b)) Send(b, "FixedUpdate");
            Triggers();
            if (Input.pressed != null) foreach (var b in Input.pressed.components.OfType<MonoBehaviour>().ToArray()) if (Alive(b)) Send(b, "OnMouseDrag");
            foreach (var b in live) if (Alive(b)) Send(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.owner == null) { c.done = true; continue; }
                if (c.ready()) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            EndOfFrame();
        }

        /// <summary>Sends a message to every active script of the scene (for the host and the tests).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in LiveBehaviours()) Send(b, message, args);
        }

        static bool Alive(MonoBehaviour b) { return b != null && b.enabled && b.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var found = new List<MonoBehaviour>();
            foreach (var root in roots.ToArray())
                Walk(root, go => found.AddRange(go.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled)), true);
            return found;
        }

        internal static void Walk(GameObject go, Action<GameObject> visit, bool activeOnly)
        {
            if (activeOnly && !go.activeSelf) return;
            visit(go);
            foreach (var child in go.transform.children.ToArray()) Walk(child.gameObject, visit, activeOnly);
        }

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var m = Method(b.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                if (m.Invoke(b, args) is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!moved) { c.stack.Pop(); continue; }
                var now = frame;
                switch (top.Current)
                {
                    case IEnumerator inner: c.stack.Push(inner); continue;
                    case WaitForSeconds w: var until = Time.time + w.seconds; c.ready = () => Time.time >= until; return;
                    case WWW www: c.ready = () => www.isDone; return;
                    // Anything else, a yielded Coroutine included, waits one frame here, where
                    // Unity makes a yielded Coroutine wait until that coroutine ends.
                    default: c.ready = () => frame > now; return;
                }
            }
            c.done = true;
        }

        /// <summary>Awake and OnEnable for the scripts of an active object in the scene that have not woken.</summary>
        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy || !go.inScene) return;
            Walk(go, o =>
            {
                foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (b.awoken) continue;
                    b.awoken = true;
                    Send(b, "Awake");
                    if (b.enabled) Send(b, "OnEnable");
                }
            }, true);
        }

        /// <summary>The serializer's defaults: a public string left null is "", a public array left null is empty.</summary>
        internal static void Serialize(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var v = f.GetValue(c);
                if (f.FieldType == typeof(string) && v == null) f.SetValue(c, "");
                else if (f.FieldType.IsArray && v == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (v is string[] strings) for (int i = 0; i < strings.Length; i++) strings[i] = strings[i] ?? "";
            }
        }

        internal static Object Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            roots.Add(copy);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(c);
                        if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                        else if (v is Array a)
                        {
                            var arr = (Array)a.Clone();
                            for (int i = 0; i < arr.Length; i++)
                                if (arr.GetValue(i) is Object e && map.TryGetValue(e, out var me)) arr.SetValue(me, i);
                            f.SetValue(c, arr);
                        }
                    }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name, false) { tag = original.tag };
            if (!original.activeSelf) go.SetActive(false);
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)c.ShallowCopy();
                copy.gameObject = go;
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in original.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void Triggers()
        {
            var colliders = new List<Collider>();
            foreach (var root in roots.ToArray()) Walk(root, go => colliders.AddRange(go.components.OfType<Collider>()), true);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius) now.Add((a, b));
                }
            foreach (var pair in now) Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray()) Touch(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Touch((Collider a, Collider b) pair, string message)
        {
            if (pair.a == null || pair.b == null) return;
            // Disabled scripts get no trigger message here, where Unity still sends trigger events
            // to disabled scripts.
            foreach (var s in pair.a.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (Alive(s)) Send(s, message, pair.b);
            foreach (var s in pair.b.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (Alive(s)) Send(s, message, pair.a);
        }

        static void EndOfFrame()
        {
            foreach (var obj in destroyQueue.ToArray())
            {
                // A Transform passed to Destroy is skipped silently here, where Unity logs an
                // error instead.
                if (obj is GameObject go)
                {
                    // No OnDisable or OnDestroy is sent to destroyed objects or their scripts
                    // here, where Unity sends both.
                    MarkDestroyed(go);
                    if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                    roots.Remove(go);
                }
                else if (obj is Component c && !(c is Transform))
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            destroyQueue.Clear();
            if (sceneToLoad == null) return;
            roots.ForEach(MarkDestroyed);
            roots.Clear();
            coroutines.Clear();
            loading = true;
            SceneManagement.SceneManager.builders[sceneToLoad]();
            SceneManagement.SceneManager.active = sceneToLoad;
            sceneToLoad = null;
            Built(roots);
            loading = false;
            foreach (var root in roots.ToArray()) Wake(root);
        }

        static void MarkDestroyed(GameObject go)
        {
            Walk(go, o => { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); }, false);
        }

        internal static void Built(IEnumerable<GameObject> built)
        {
            foreach (var root in built) Walk(root, go => go.components.ForEach(Serialize), false);
        }
    }
}
