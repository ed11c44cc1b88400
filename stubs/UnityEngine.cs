// Stand-in for the Unity engine (not rebuilt here): a small headless engine with the members the
// game's scripts call. Objects, components, hierarchy, lifecycle messages by reflection, invokes,
// coroutines, scene loading, 2D triggers and simulated time. The host drives it through Engine.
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
        private string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Compares references only, so a destroyed object does not equal null here, unlike Unity's
        /// Equals, which treats it like the == above.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Engine.Clone(original);
            Transform t = clone is GameObject ? ((GameObject)clone).transform : ((Component)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Only a GameObject is destroyed here: a component passed in is ignored and stays on its
        /// object, whereas Unity removes that component.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).gameObject : (GameObject)obj;
            go.transform.root.gameObject.persistent = true;
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal bool activeField = true;
        internal bool persistent;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            prefab = Engine.mode == Engine.BuildMode.Prefab;
            if (withTransform) transform = AddComponent<Transform>();
            if (!prefab) Engine.objects.Add(this);
        }

        public bool activeSelf { get { return activeField; } }

        public bool activeInHierarchy
        {
            get { return activeField && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            List<MonoBehaviour> before = Behaviours(true).Where(b => b.isActiveAndEnabled).ToList();
            activeField = value;
            if (prefab || Engine.mode != Engine.BuildMode.Runtime) return;
            foreach (MonoBehaviour b in before) if (!b.isActiveAndEnabled) Engine.Call(b, "OnDisable");
            foreach (MonoBehaviour b in Behaviours(true)) if (b.isActiveAndEnabled && !before.Contains(b)) Engine.Activate(b);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            if (!prefab && Engine.mode == Engine.BuildMode.Runtime && component is MonoBehaviour && activeInHierarchy)
                Engine.Activate((MonoBehaviour)(object)component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject go in child.gameObject.Tree()) yield return go;
        }

        internal IEnumerable<MonoBehaviour> Behaviours(bool withChildren)
        {
            IEnumerable<GameObject> all = withChildren ? Tree() : new[] { this };
            return all.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour b in Behaviours(false))
                received |= Engine.Call(b, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Matches the object's name alone, while Unity's GameObject.Find also accepts a path
            // through the hierarchy separated by slashes.
            return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws for an
            // undefined tag.
            return Engine.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                bool was = isActiveAndEnabled;
                enabledField = value;
                MonoBehaviour b = this as MonoBehaviour;
                if (b == null || gameObject.prefab || Engine.mode != Engine.BuildMode.Runtime) return;
                if (was && !isActiveAndEnabled) Engine.Call(b, "OnDisable");
                if (!was && isActiveAndEnabled) Engine.Activate(b);
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Find(GetType(), methodName, 0).Invoke(this, null));
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Reads 0.9 at once until the load is done, while Unity's progress climbs from 0 towards
        /// 0.9 as the scene loads.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
        internal string scene;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo { }

    /// <summary>Keeps its triggers; each frame hands the set ones to the controller that the host gave it,
    /// which stands in for the animator controller asset and says whether it took the trigger.</summary>
    public class Animator : Behaviour
    {
        public Func<Animator, string, bool> controller;
        [NonSerialized] internal List<string> triggers = new List<string>();

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public bool GetTrigger(string name) { return triggers.Contains(name); }

        internal void Step()
        {
            if (controller == null) return;
            foreach (string trigger in triggers.ToList())
                if (triggers.Contains(trigger) && controller(this, trigger)) triggers.Remove(trigger);
        }
    }

    /// <summary>The host-facing part of the engine stand-in: scenes, frames, input, time and output.</summary>
    public static class Engine
    {
        internal enum BuildMode { Runtime, Scene, Prefab }

        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float due; public float repeat; }

        internal static BuildMode mode = BuildMode.Runtime;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
        internal static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        internal static AsyncOperation pendingLoad;
        internal static KeyCode keyDown = KeyCode.None;

        public static string activeScene;
        public static bool held;
        public static bool quitRequested;
        public static NetworkReachability? reachability;
        public static List<string> output = new List<string>();
        public static HashSet<string> installedApps = new HashSet<string>();

        public static void Print(string line)
        {
            output.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>The objects of the scene, active or not.</summary>
        public static List<GameObject> Objects() { return objects.ToList(); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Builds objects that are not in the scene (prefabs): no messages reach them.</summary>
        public static T Prefab<T>(Func<T> build)
        {
            BuildMode before = mode;
            mode = BuildMode.Prefab;
            try { return build(); } finally { mode = before; }
        }

        public static void PressKey(KeyCode key) { keyDown = key; }

        /// <summary>Runs an action after that many real seconds (the device's own timing).</summary>
        public static void Later(float realSeconds, Action action)
        {
            later.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + realSeconds, action));
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in AllBehaviours()) Call(b, "OnApplicationPause", paused);
        }

        public static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.transform.root.gameObject.persistent).ToList())
                DestroyNow(go);
            activeScene = name;
            int first = objects.Count;
            mode = BuildMode.Scene;
            try { build(); } finally { mode = BuildMode.Runtime; }
            foreach (GameObject go in objects.Skip(first).ToList())
                foreach (MonoBehaviour b in go.Behaviours(false))
                    if (b.isActiveAndEnabled && !b.awoken) Activate(b);
        }

        internal static void RequestLoad(AsyncOperation operation)
        {
            if (!scenes.ContainsKey(operation.scene))
            {
                Debug.LogError("Level '" + operation.scene + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLoad = operation;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        private static void Frame()
        {
            // Every frame lasts exactly 1/60 of a second of simulated time, where Unity measures
            // the real time between frames.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;

            List<MonoBehaviour> fresh;
            while ((fresh = AllBehaviours().Where(b => !b.started && b.isActiveAndEnabled).ToList()).Count > 0)
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    Call(b, "Start");
                }

            Triggers();
            foreach (MonoBehaviour b in AllBehaviours())
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            keyDown = KeyCode.None;

            foreach (PendingInvoke inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || inv.due > Time.time) continue;
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                if (!inv.owner.destroyed && !Call(inv.owner, inv.method))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            foreach (Coroutine c in coroutines.ToList()) if (Ready(c.waitingFor)) Advance(c);
            foreach (GameObject go in objects.ToList())
                foreach (Animator a in go.GetComponents<Animator>())
                    if (!go.destroyed && a.isActiveAndEnabled) a.Step();
            foreach (KeyValuePair<float, Action> l in later.Where(l => l.Key <= Time.realtimeSinceStartup).ToList())
            {
                later.Remove(l);
                l.Value();
            }

            foreach (GameObject go in toDestroy.ToList()) DestroyNow(go);
            toDestroy.Clear();
            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                AsyncOperation op = pendingLoad;
                pendingLoad = null;
                LoadScene(op.scene);
                op.isDone = true;
            }
        }

        internal static List<MonoBehaviour> AllBehaviours()
        {
            return objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void Activate(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.isActiveAndEnabled) Call(b, "OnEnable");
        }

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (parameters < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == parameters));
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Sends a message to one behaviour; false when it has no such method.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = Find(b.GetType(), name, arg == null ? -1 : 1);
            if (m == null) return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type p = m.GetParameters()[0].ParameterType;
                args = new[] { arg == null || p.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture) };
            }
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
            return true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static bool Ready(object waitingFor)
        {
            if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
            if (waitingFor is AsyncOperation) return ((AsyncOperation)waitingFor).isDone;
            // Any yielded value other than a Coroutine or an AsyncOperation resumes on the next
            // frame, so a wait object such as WaitForSeconds does not delay here as it does in
            // Unity.
            return true;
        }

        private static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                // A coroutine whose owner was deactivated or destroyed is dropped only when it
                // next tries to advance, whereas Unity stops it as soon as the object is
                // deactivated.
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    c.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                c.waitingFor = top.Current;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        private static void Triggers()
        {
            List<Collider2D> colliders = objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            // A pair whose collider became disabled, inactive or destroyed is dropped without
            // OnTriggerExit2D, while Unity by default sends the exit message in that case.
            touching.RemoveWhere(p => !colliders.Contains(p.Item1) || !colliders.Contains(p.Item2));
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject.destroyed || b.gameObject.destroyed) continue;
                    Tuple<Collider2D, Collider2D> pair = Tuple.Create(a, b);
                    // Any two enabled, overlapping colliders raise the trigger messages, whether
                    // or not either one is a trigger or has a Rigidbody2D, both of which Unity
                    // requires.
                    bool overlap = a.Overlaps(b);
                    if (overlap == touching.Contains(pair)) continue;
                    string message = overlap ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                    if (overlap) touching.Add(pair); else touching.Remove(pair);
                    // Only active and enabled behaviours receive the trigger messages, whereas
                    // Unity sends them to disabled behaviours as well.
                    foreach (MonoBehaviour m in a.gameObject.Behaviours(false)) if (m.isActiveAndEnabled) Call(m, message, b);
                    foreach (MonoBehaviour m in b.gameObject.Behaviours(false)) if (m.isActiveAndEnabled) Call(m, message, a);
                }
        }

        internal static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null) return;
            if (go.prefab) DestroyNow(go);
            else if (!toDestroy.Contains(go)) toDestroy.Add(go);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            List<GameObject> tree = go.Tree().ToList();
            foreach (MonoBehaviour b in go.Behaviours(true).Where(b => b.isActiveAndEnabled).ToList()) Call(b, "OnDisable");
            foreach (MonoBehaviour b in go.Behaviours(true).Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + " (Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            copy.transform.localScale = source.transform.lossyScale;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (mode == BuildMode.Runtime && !copy.prefab)
                foreach (MonoBehaviour b in copy.Behaviours(true)) if (b.isActiveAndEnabled) Activate(b);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeField = source.activeField;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                if (c is Transform) copy.transform = (Transform)cc;
                map[c] = cc;
            }
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null)
            {
                t.parentField = parent;
                parent.children.Add(t);
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, t, map);
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineField = t.Assembly == typeof(Engine).Assembly;
                    // Private fields of game scripts are skipped even when Unity would serialize
                    // them through SerializeField, so the clone keeps their initial values.
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !engineField)) continue;
                    f.SetValue(copy, Remap(f.GetValue(source), map));
                }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null) return map.ContainsKey(o) ? map[o] : o;
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            // Lists, arrays of non-engine types and other reference values go to the clone as the
            // same instance, so source and clone share them, and a list of objects is not
            // remapped; Unity gives the clone its own copy of serialized arrays and lists.
            return value;
        }
    }
}
