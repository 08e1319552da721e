// Stand-in for the Unity engine's core (UnityEngine.Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, coroutines, Time, Debug, Application, Screen, SceneManager, serialization attributes).
// No rendering and no editor: the class Engine at the bottom is the engine's own loop, which the host
// program (example/) drives: it lays out scenes, runs frames and reads what the scripts did.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;

        // A destroyed object compares equal to null and is false, as in the engine.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => id;

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null, null, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, position, rotation, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) =>
            Engine.Clone(original, position, rotation, parent);

        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Engine.now + t));

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live().SelectMany(go => go.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            // The serializer makes every serializable class field, so none is null.
            foreach (FieldInfo f in Engine.SerializedFields(type))
                if (f.GetValue(c) == null && Engine.IsPlainSerializable(f.FieldType))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
            components.Add(c);
            Engine.Wake(c);
            return c;
        }

        Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            Engine.Tree(this).Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(go => go.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(go => go.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledCalled, started;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag => go.tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
            Engine.Refresh(gameObject);
        }

        public Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent is null) { localPosition = value; return; }
                Vector3 s = parent.lossyScale, p = Quaternion.Inverse(parent.rotation) * (value - parent.position);
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            if (Vector3.Distance(worldPosition, position) > 1e-5f) forward = worldPosition - position;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; Engine.Wake(this); }
        }
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
            return new Coroutine();
        }

        public Coroutine StartCoroutine(string methodName, object value = null) =>
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName, value == null ? 0 : 1).Invoke(this, value == null ? null : new[] { value }));

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            MethodInfo method = Engine.Method(GetType(), methodName, 0);
            Engine.Schedule(this, Engine.now + time, () =>
            {
                Engine.Call(this, method);
                return repeatRate > 0 ? Engine.now + repeatRate : null;
            });
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
        public static float time => (float)Engine.now;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host stops when it sees it.</summary>
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    /// <summary>
    /// The engine's own part: the object list, the life cycle and the frame loop. The host lays a scene
    /// out between BeginLoad and EndLoad, then calls Step for each frame.
    /// </summary>
    public static class Engine
    {
        public static float deltaTime = 1f / 30f;
        public static int frameCount;
        internal static double now => frameCount * (double)deltaTime;
        static bool Due(double due) => due <= now + 1e-4;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly List<(MonoBehaviour owner, double due, Func<double?> run)> timers = new List<(MonoBehaviour, double, Func<double?>)>();
        static bool loading;
        static int? sceneToLoad;

        /// <summary>The host's part of SceneManager.LoadScene: lays out the scene of that index.</summary>
        public static Action<int> layOutScene;

        internal static IEnumerable<GameObject> Live() => objects.Where(go => go.activeInHierarchy);

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(c => Tree(c.gameObject)));

        /// <summary>Clears every object, timer and setting, as at the start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            destroys.Clear();
            timers.Clear();
            frameCount = 0;
            sceneToLoad = null;
            Application.quitRequested = false;
            Physics.Reset();
        }

        /// <summary>Objects made until EndLoad wake only then, with their serialized fields set.</summary>
        public static void BeginLoad() => loading = true;

        public static void EndLoad()
        {
            loading = false;
            foreach (Component c in objects.SelectMany(go => go.components).ToList()) Wake(c);
        }

        internal static void RequestScene(int index) => sceneToLoad = index;

        internal static void Refresh(GameObject root)
        {
            foreach (GameObject go in Tree(root).ToList())
                foreach (Component c in go.components.ToList()) Wake(c);
        }

        /// <summary>Awake once and OnEnable when the component becomes live; OnDisable when it stops.</summary>
        internal static void Wake(Component c)
        {
            if (loading) return;
            bool live = !c.destroyed && c.go.activeInHierarchy;
            if (live && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool enabled = live && (!(c is Behaviour b) || b.enabled);
            if (enabled != c.enabledCalled)
            {
                c.enabledCalled = enabled;
                Send(c, enabled ? "OnEnable" : "OnDisable");
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Calls a script's method; an exception is logged and the frame goes on, as in the engine.</summary>
        internal static void Call(Component c, MethodInfo method, params object[] args)
        {
            try { method?.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Send(Component c, string message, params object[] args) => Call(c, Method(c.GetType(), message, args.Length), args);

        /// <summary>Sends a message to every live component on the object.</summary>
        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToList())
                if (c.enabledCalled) Send(c, message, arg);
        }

        internal static void Schedule(MonoBehaviour owner, double due, Func<double?> run) => timers.Add((owner, due, run));

        /// <summary>Runs a coroutine to its next yield and schedules the rest.</summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e) { Debug.LogException(e); return; }
            double due = routine.Current is WaitForSeconds w ? now + w.seconds : now;
            Schedule(owner, due, () => { Resume(owner, routine); return null; });
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && IsSerializable(f.FieldType))
                        yield return f;
        }

        static bool IsSerializable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && IsSerializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]))
            || IsPlainSerializable(t);

        internal static bool IsPlainSerializable(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && t.Assembly != typeof(object).Assembly;

        /// <summary>Instantiate: copies the hierarchy and its serialized values; inner references point at the copies.</summary>
        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading;
            loading = true;
            GameObject root = CopyTree(original, map);
            foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                foreach (FieldInfo f in SerializedFields(from.GetType()))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
            root.name = original.name + "(Clone)";
            root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            loading = wasLoading;
            Refresh(root);
            return root;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case null: return null;
                case string _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            if (value.GetType().IsValueType) return value;
            object plain = Activator.CreateInstance(value.GetType(), true);
            foreach (FieldInfo f in SerializedFields(value.GetType())) f.SetValue(plain, CopyValue(f.GetValue(value), map));
            return plain;
        }

        /// <summary>One frame: Start, FixedUpdate and a physics step, Update, due coroutines and invokes, then destroys.</summary>
        public static void Step()
        {
            List<Component> live = Live().SelectMany(go => go.components).Where(c => c.enabledCalled).ToList();
            foreach (Component c in live.Where(c => !c.started && c.enabledCalled))
            {
                c.started = true;
                Send(c, "Start");
            }
            foreach (Component c in live.Where(c => c.enabledCalled)) Send(c, "FixedUpdate");
            Physics.Step(deltaTime);
            foreach (Component c in live.Where(c => c.enabledCalled)) Send(c, "Update");

            var dueTimers = timers.Where(t => Due(t.due)).ToList();
            timers.RemoveAll(t => Due(t.due) || t.owner.destroyed);
            foreach (var timer in dueTimers.Where(t => !t.owner.destroyed))
            {
                if (!timer.owner.go.activeInHierarchy) { timers.Add(timer); continue; }
                double? next = timer.run();
                if (next.HasValue) timers.Add((timer.owner, next.Value, timer.run));
            }

            var dueDestroys = destroys.Where(d => Due(d.due)).ToList();
            destroys.RemoveAll(d => Due(d.due));
            dueDestroys.ForEach(d => DestroyNow(d.obj));
            UnityEngine.InputSystem.InputSystem.EndFrame();
            frameCount++;

            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                foreach (GameObject go in objects.ToList()) DestroyNow(go);
                destroys.Clear();
                timers.Clear();
                layOutScene(index);
            }
        }

        /// <summary>Runs frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / deltaTime); i++) Step();
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c)
            {
                Retire(c);
                c.go.components.Remove(c);
                return;
            }
            var root = (GameObject)obj;
            foreach (GameObject go in Tree(root).ToList())
            {
                go.destroyed = true;
                foreach (Component part in go.components) Retire(part);
                objects.Remove(go);
            }
            root.transform.parent?.children.Remove(root.transform);
        }

        /// <summary>Marks a component destroyed: OnDisable if it was live, then OnDestroy if it had awoken.</summary>
        static void Retire(Component c)
        {
            c.destroyed = true;
            Wake(c);
            if (c.awoken) Send(c, "OnDestroy");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Ends the frame, destroys the scene's objects and has the host lay out the scene.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
