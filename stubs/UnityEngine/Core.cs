// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours, the message
// order, coroutines, Instantiate's copying, and the small host surface (Host) the start and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity's object model in memory: each GameObject holds its Transform first and its
    /// other components after it, and a static Engine keeps the live objects, the destroy queue and
    /// the running coroutines. Messages such as Awake, OnEnable, Start, Update and OnDestroy are
    /// found by reflection and invoked by name. Host.Frame advances one frame in this order:
    /// starts, fixed steps with physics, starts again, mouse messages, Update, coroutines,
    /// LateUpdate, due destructions, then SceneManager's end-of-frame step. Instantiate copies
    /// serialized fields, remaps references to objects inside the copied tree, and wakes the copy
    /// only once it is complete.
    /// </summary>
    public class Object
    {
        static int s_NextId;
        internal readonly int m_Id = Interlocked.Increment(ref s_NextId);
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.m_Name : m_Name;
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Engine.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Engine.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Engine.Clone(original, parent, true, (position, rotation));

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) Engine.s_DestroyQueue.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            // A child object is kept by marking its whole root hierarchy, unlike Unity, where
            // DontDestroyOnLoad works only on root objects and warns for any other.
            if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
            => Engine.Find(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.Find(type, false).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true, m_IsAsset, m_KeepOnLoad;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when a tag not
        /// defined in the tag manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            m_IsAsset = Engine.s_BuildingAsset > 0;
            var t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(t);
            if (!m_IsAsset) Engine.s_Objects.Add(this);
            foreach (var c in components) if (c != typeof(RectTransform) && c != typeof(Transform)) AddComponent(c);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform existing) return existing;
                var old = transform;
                var rt = new RectTransform { m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
                rt.m_GameObject = this;
                rt.m_Parent = old.m_Parent;
                if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
                rt.m_Children.AddRange(old.m_Children);
                foreach (var ch in rt.m_Children) ch.m_Parent = rt;
                m_Components[0] = rt;
                old.m_Destroyed = true;
                return rt;
            }
            // RequireComponent attributes on the type add nothing in this stub, unlike Unity,
            // which adds the required components along with this one.
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!m_IsAsset && Engine.s_Defer == 0 && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Engine.Collect(this, includeInactive, list);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.m_Parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var b in m_Components.OfType<MonoBehaviour>().ToArray())
                found |= Engine.Call(b, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so nothing is logged when no object up the chain
            // receives the message, unlike Unity with RequireReceiver.
            for (var t = transform; t != null; t = t.m_Parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so a broadcast that no behaviour receives logs
            // nothing, unlike Unity with RequireReceiver.
            foreach (var b in GetComponentsInChildren<MonoBehaviour>()) Engine.Call(b, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Trim('/').Split('/');
                var root = Find(parts[0]);
                var t = root?.transform.Find(string.Join("/", parts.Skip(1)));
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return Engine.Live(false).FirstOrDefault(g => g.m_Name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live(false).Where(g => g.tag == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string t) => m_GameObject.tag == t;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.BroadcastMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool m_Awoken, m_Started, m_OnEnabled;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Enable(this); else Engine.Disable(this);
                }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// The routine starts even on an inactive object, unlike Unity, which refuses with an
        /// error; in this stub it runs up to its first yield, and RunCoroutines then ends it on the
        /// next frame because the owner is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = this };
            co.m_Stack.Push(routine);
            Engine.Step(co);
            if (!co.m_Done) Engine.s_Coroutines.Add(co);
            return co;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the instance: Awake and OnEnable are not called, unlike Unity's
        /// CreateInstance, which calls them.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        float m_Progress;
        public bool isDone { get => m_IsDone; internal set => m_IsDone = value; }
        public float progress { get => Volatile.Read(ref m_Progress); internal set => Volatile.Write(ref m_Progress, value); }
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_Until;
        internal int m_Frame;
        internal bool m_Done;
    }

    /// <summary>What the start and the tests drive in place of the engine's own loop.</summary>
    public static class Host
    {
        /// <summary>Whether the last pointer press was on UI (EventSystem answers it).</summary>
        public static bool PointerOverUI;
        /// <summary>Builds the named scene's objects when it is loaded.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>The scenes in the build: SceneManager loads no other.</summary>
        public static readonly List<string> ScenesInBuild = new List<string>();

        public static void RegisterAsset(string path, Object asset)
        {
            Engine.s_Assets[path] = asset;
            if (asset is GameObject go) Engine.MarkAsset(go.transform);
        }
        /// <summary>Makes prefabs: objects made inside are assets from the start and run no scripts.</summary>
        public static void BuildAssets(Action build)
        {
            Engine.s_BuildingAsset++;
            try { build(); } finally { Engine.s_BuildingAsset--; }
        }
        public static void SetPointer(Vector2 position, bool pressed)
        {
            Input.s_MousePosition = position;
            Input.s_Mouse = pressed;
        }
        public static void PressKey(KeyCode key) => Input.s_Down.Add(key);
        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Engine.Behaviours()) Engine.Call(b, "OnApplicationPause", paused);
        }
        public static void Frame(float deltaTime) => Engine.Frame(deltaTime);
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        internal static readonly List<(Object obj, float time)> s_DestroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static int s_Defer, s_BuildingAsset;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float s_FixedAccumulator;
        static GameObject s_MouseTarget;

        internal static IEnumerable<GameObject> Live(bool includeInactive)
            => s_Objects.ToArray().Where(g => !g.m_Destroyed && (includeInactive || g.activeInHierarchy));

        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (var g in Live(includeInactive))
            {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
            => Live(false).SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToArray();

        internal static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components)
                if (!c.m_Destroyed && c is T t) list.Add(t);
            foreach (var ch in go.transform.m_Children.ToArray()) Collect(ch.gameObject, includeInactive, list);
        }

        internal static void MarkAsset(Transform t)
        {
            t.gameObject.m_IsAsset = true;
            s_Objects.Remove(t.gameObject);
            foreach (var ch in t.m_Children) MarkAsset(ch);
        }

        // ---- messages -------------------------------------------------------------------------
        static MethodInfo Method(Type type, string name, int args)
        {
            if (s_Methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return s_Methods[(type, name, args)] = m;
        }

        /// <summary>Calls a message method with or without its one argument; logs what it throws.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg)
        {
            var m = Method(b.GetType(), name, arg == null ? 0 : 1) ?? Method(b.GetType(), name, arg == null ? 1 : 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
        static void Send(MonoBehaviour b, string name) => Call(b, name, null);

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.m_Destroyed) return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.m_OnEnabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }
        internal static void Enable(Behaviour b)
        {
            b.m_OnEnabled = true;
            if (b is MonoBehaviour m) Send(m, "OnEnable");
        }
        internal static void Disable(Behaviour b)
        {
            b.m_OnEnabled = false;
            if (b is MonoBehaviour m) Send(m, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (go.m_IsAsset || s_Defer > 0) return;
            if (go.activeInHierarchy) WakeTree(go);
            else SleepTree(go);
        }
        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray()) Wake(c);
            foreach (var ch in go.transform.m_Children.ToArray()) WakeTree(ch.gameObject);
        }
        static void SleepTree(GameObject go)
        {
            foreach (var b in go.m_Components.OfType<Behaviour>().ToArray())
                if (b.m_OnEnabled) Disable(b);
            foreach (var ch in go.transform.m_Children.ToArray())
                if (ch.gameObject.m_Active) SleepTree(ch.gameObject);
        }

        // ---- Instantiate ------------------------------------------------------------------------
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? pose)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            s_Defer++;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src) CopyFields(src, pair.Value, map);
                root.m_Name = srcGo.m_Name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldStays && pose == null);
                if (pose != null)
                {
                    root.transform.position = pose.Value.pos;
                    root.transform.rotation = pose.Value.rot;
                }
            }
            finally { s_Defer--; }
            if (s_Defer == 0 && !root.m_IsAsset) WakeTree(root);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            { tag = src.tag, layer = src.layer, m_Active = src.m_Active };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components.Skip(1))
            {
                if (c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var ch in src.transform.m_Children)
            {
                var child = CloneTree(ch.gameObject, map);
                child.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(child.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var v = CloneValue(f.GetValue(src), f.FieldType, map);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static bool Serializable(Type t) => !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object CloneValue(object v, Type type, Dictionary<object, object> map)
        {
            if (typeof(Delegate).IsAssignableFrom(type)) return Skip;
            if (v == null)
            {
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (IsList(type)) return Activator.CreateInstance(type);
                return Serializable(type) ? Activator.CreateInstance(type, true) : null;
            }
            if (v is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : uo;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (t.IsArray)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), t.GetElementType(), map), i);
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(CloneValue(e, t.GetGenericArguments()[0], map));
                return n;
            }
            if (Serializable(t))
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map);
                return n;
            }
            return Skip;
        }

        // ---- destruction ------------------------------------------------------------------------
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            // Among the branches below, a Transform destroys its whole GameObject, unlike Unity,
            // which refuses to destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.m_IsAsset) SleepTree(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                Kill(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.m_OnEnabled) Disable(b);
                if (c is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy");
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }
        static void Kill(GameObject go)
        {
            foreach (var ch in go.transform.m_Children.ToArray()) Kill(ch.gameObject);
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy");
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        // ---- the frame ----------------------------------------------------------------------------
        internal static void Frame(float dt)
        {
            Time.frameCount++;
            // Delta time is not capped, unlike Unity's Time.maximumDeltaTime, and at most ten
            // fixed steps run per frame; for example dt 0.5 with fixedDeltaTime 0.02 is due 25
            // steps, 10 run, and the 0.3 left over is dropped.
            Time.s_DeltaTime = dt * Time.timeScale;
            Time.time += Time.s_DeltaTime;
            RunStarts();
            if (Time.fixedDeltaTime > 0)
            {
                s_FixedAccumulator += Time.s_DeltaTime;
                for (int steps = 0; s_FixedAccumulator >= Time.fixedDeltaTime && steps < 10; steps++)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    Each("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Time.s_InFixed = false;
                }
                if (s_FixedAccumulator > Time.fixedDeltaTime) s_FixedAccumulator = 0;
            }
            else s_FixedAccumulator = 0;
            RunStarts();
            MouseMessages();
            Each("Update");
            RunCoroutines();
            Each("LateUpdate");
            foreach (var d in s_DestroyQueue.ToArray())
                if (d.time <= Time.time)
                {
                    s_DestroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
            SceneManager.EndOfFrame();
            Input.s_MousePrevious = Input.s_Mouse;
            Input.s_Down.Clear();
        }

        static void RunStarts()
        {
            foreach (var b in Behaviours())
                if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
        }

        static void MouseMessages()
        {
            // A press over UI skips the raycast and OnMouseDown, unlike Unity, whose mouse
            // messages are not blocked by UI; only OnMouseDown and OnMouseUp are sent, none of
            // OnMouseDrag, OnMouseEnter, OnMouseOver, OnMouseExit or OnMouseUpAsButton.
            if (Input.GetMouseButtonDown(0) && !Host.PointerOverUI && Camera.main != null)
            {
                var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity);
                s_MouseTarget = hits.OrderBy(h => h.distance).Select(h => h.collider.gameObject).FirstOrDefault();
                MouseMessage("OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0))
            {
                MouseMessage("OnMouseUp");
                s_MouseTarget = null;
            }
        }
        static void MouseMessage(string name)
        {
            if (s_MouseTarget) SendToBody(s_MouseTarget, name, null);
        }

        /// <summary>A collider's message goes to its object and, when another, to its rigidbody's object.</summary>
        internal static void SendToBody(GameObject go, string name, object arg)
        {
            var rb = go.GetComponentInParent<Rigidbody>();
            foreach (var target in rb != null && rb.gameObject != go ? new[] { go, rb.gameObject } : new[] { go })
                foreach (var b in target.GetComponents<MonoBehaviour>())
                    if (b.m_Awoken && !b.m_Destroyed) Call(b, name, arg);
        }

        /// <summary>A per-frame message to every started, active and enabled behaviour.</summary>
        static void Each(string name)
        {
            foreach (var b in Behaviours()) if (b.isActiveAndEnabled && b.m_Started) Send(b, name);
        }

        internal static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (!moved) { co.m_Stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = top.Current;
                co.m_Frame = Time.frameCount;
                if (co.m_Wait is WaitForSeconds w) co.m_Until = Time.time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_Until;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.m_Done;
                // Any other yielded value, WaitForEndOfFrame and WaitForFixedUpdate included,
                // resumes after Update on a later frame, unlike Unity, which resumes those at the
                // end of the same frame or after the next fixed step.
                default: return Time.frameCount > co.m_Frame;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy)) co.m_Done = true;
                if (!co.m_Done && Ready(co)) Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>Loading a scene: everything not kept is destroyed, the builder makes the new objects, which then wake.</summary>
        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Live(true).Where(g => g.transform.m_Parent == null && !g.m_KeepOnLoad)) DestroyNow(go);
                s_DestroyQueue.RemoveAll(d => !d.obj);
            }
            s_Defer++;
            try { Host.SceneBuilder?.Invoke(name); }
            finally { s_Defer--; }
            foreach (var go in Live(false).Where(g => g.transform.m_Parent == null)) WakeTree(go);
        }
    }
}
