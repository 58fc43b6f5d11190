// Stand-in for the game engine (namespace UnityEngine), not the engine itself: a plain host that
// lets the game's scripts run. It keeps the objects of the scenes, calls Awake, Start, Update and
// Invoke as the engine does, places transforms in 2D (every rotation is about z) and draws nothing.
// Engine is the host's side: a host program registers the scenes, runs the frames and shows them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly HashSet<string> keys = new HashSet<string>();
        internal static bool building;
        internal static int pending = -1, loaded = -1;
        internal static float time;

        public static readonly List<Transform> roots = new List<Transform>();
        // The sounds played since the host last emptied it.
        public static readonly List<AudioSource> played = new List<AudioSource>();

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static string SceneName(int index) => index < 0 ? "" : scenes[index].name;

        // Destroys every object, kept ones too, and drops all tweens and invokes.
        public static void Reset() {
            foreach (var r in roots.ToArray()) Object.Destroy(r.gameObject);
            invokes.Clear();
            DG.Tweening.DOTween.active.Clear();
            played.Clear();
            Time.timeScale = 1;
            pending = -1;
        }

        // One frame of dt seconds, with key down during it; a level asked for loads at its end.
        public static void Frame(float dt, string key = null) {
            if (key != null) keys.Add(key);
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            // Only Start, Update and due invokes are sent, then tweens step; Unity also sends
            // messages such as LateUpdate and OnEnable, which this stub never calls.
            foreach (var b in all.OfType<MonoBehaviour>().ToArray())
                if (b.Live && !b.started) {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in all.OfType<MonoBehaviour>().ToArray())
                if (b.Live && b.started) Call(b, "Update");
            foreach (var i in invokes.Where(i => i.at <= time).ToArray()) {
                invokes.Remove(i);
                if (i.target) Call(i.target, i.method);
            }
            DG.Tweening.DOTween.Step(Time.deltaTime);
            keys.Clear();
            if (pending >= 0) Load();
        }

        static void Load() {
            loaded = pending;
            pending = -1;
            foreach (var r in roots.ToArray())
                if (!r.gameObject.kept) Object.Destroy(r.gameObject);
            building = true;
            try { scenes[loaded].build(); } finally { building = false; }
            AwakePending();
        }

        // Every active object's components that have not woken yet, in the order they were added.
        internal static void AwakePending() {
            if (building) return;
            foreach (var b in all.OfType<MonoBehaviour>().ToArray())
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) {
                    b.awoken = true;
                    Call(b, "Awake");
                }
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, time + delay));

        // Calls a message such as Update where the script has it; what it throws is logged, as the engine does.
        public static void Call(object target, string name) {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m)) {
                for (var t = key.Item1; m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            try { m?.Invoke(target, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static IEnumerable<GameObject> Hierarchy(IEnumerable<Transform> level) =>
            level.SelectMany(t => Hierarchy(t.children).Prepend(t.gameObject));
    }

    public class Object {
        static int ids;
        int id = ++ids;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() => id;

        public override string ToString() => name;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Removes the object at once, unlike Unity, which destroys at the end of the frame and
        /// calls OnDestroy; no OnDestroy is ever sent here.
        /// </summary>
        public static void Destroy(Object o) {
            if (o is Component c) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Engine.all.Remove(c);
                return;
            }
            var go = (GameObject)o;
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
            go.transform.Siblings.Remove(go.transform);
            go.destroyed = true;
            foreach (var each in go.components) {
                each.destroyed = true;
                Engine.all.Remove(each);
            }
        }

        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.all.Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();

        // Clones the whole hierarchy; references among the original's own objects point into the clone.
        public static T Instantiate<T>(T original) where T : Object {
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = Engine.building;
            Engine.building = true;
            var go = original as GameObject ?? ((Component)(Object)original).gameObject;
            Clone(go, null, map).name += "(Clone)";
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
            Engine.building = wasBuilding;
            Engine.AwakePending();
            return (T)map[original];
        }

        static GameObject Clone(GameObject o, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(o.name);
            go.activeSelf = o.activeSelf;
            map[o] = go;
            map[o.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = o.transform.localPosition;
            go.transform.angle = o.transform.angle;
            go.transform.localScale = o.transform.localScale;
            foreach (var c in o.components.Skip(1)) {
                // MemberwiseClone copies every field, private and unserialized ones too, whereas
                // Unity's Instantiate copies only serialized fields.
                var copy = (Component)c.MemberwiseClone();
                copy.id = ++ids;
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                copy.Attach(go);
                map[c] = copy;
            }
            foreach (var child in o.transform.children) Clone(child.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (value is Delegate) return null;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType) {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var e in list) copy.Add(Remap(e, map));
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(transform);
        }

        public static GameObject Find(string name) =>
            Engine.Hierarchy(Engine.roots).FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Only Awake is sent on activation; Unity would also send OnEnable here, and OnDisable
        /// when deactivating.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
            if (value) Engine.AwakePending();
        }

        public T AddComponent<T>() where T : Component, new() {
            var c = new T();
            c.Attach(this);
            Engine.AwakePending();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal void Attach(GameObject go) {
            gameObject = go;
            go.components.Add(this);
            Engine.all.Add(this);
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // The components on this object and its children, active ones only.
        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            foreach (var go in Engine.Hierarchy(new[] { transform }))
                if (go.activeInHierarchy) found.AddRange(go.components.OfType<T>());
            return found.ToArray();
        }
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;
        internal bool Live => !destroyed && awoken && enabled && gameObject.activeInHierarchy;

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public class Transform : Component {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal float angle;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        internal List<Transform> Siblings => parentTransform?.children ?? Engine.roots;

        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index) {
            Siblings.Remove(this);
            Siblings.Insert(Math.Clamp(index, 0, Siblings.Count), this);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true) {
            Vector3 pos = position, scale = lossyScale;
            float z = eulerZ;
            Siblings.Remove(this);
            parentTransform = parent;
            Siblings.Add(this);
            if (!worldPositionStays) return;
            var ps = parent?.lossyScale ?? Vector3.one;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            eulerZ = z;
            position = pos;
        }

        internal float eulerZ {
            get => (parentTransform?.eulerZ ?? 0) + angle;
            set => angle = value - (parentTransform?.eulerZ ?? 0);
        }

        internal Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position {
            get => parentTransform?.TransformPoint(localPosition) ?? localPosition;
            set => localPosition = parentTransform?.InverseTransformPoint(value) ?? value;
        }

        Vector3 TransformPoint(Vector3 v) {
            var p = localPosition + Vector3.Rotate(Vector3.Scale(localScale, v), angle);
            return parentTransform?.TransformPoint(p) ?? p;
        }

        Vector3 InverseTransformPoint(Vector3 w) {
            var v = Vector3.Rotate((parentTransform?.InverseTransformPoint(w) ?? w) - localPosition, -angle);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Vector3 localEulerAngles {
            get => new Vector3(0, 0, (angle % 360 + 360) % 360);
            // Only z is kept, unlike Unity, which keeps all three angles.
            set => angle = value.z;
        }

        public Quaternion rotation {
            get => new Quaternion(eulerZ);
            set => eulerZ = value.z;
        }

        public Vector3 right {
            get => Vector3.Rotate(Vector3.right, eulerZ);
            set => eulerZ = MathF.Atan2(value.y, value.x) * 180 / MathF.PI;
        }

        public Vector3 up => Vector3.Rotate(Vector3.up, eulerZ);

        /// <summary>
        /// Only z is used and x and y are ignored, where Unity would also rotate about those axes.
        /// </summary>
        public void Rotate(float x, float y, float z) => angle += z;
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 down => new Vector3(0, -1);
        public static Vector3 left => new Vector3(-1, 0);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float sqrMagnitude => Dot(this, this);
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        internal static Vector3 Rotate(Vector3 v, float degrees) {
            float r = degrees * MathF.PI / 180, c = MathF.Cos(r), s = MathF.Sin(r);
            return new Vector3(c * v.x - s * v.y, s * v.x + c * v.y, v.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
    }

    // A rotation about z alone.
    public struct Quaternion {
        /// <summary>
        /// z holds an angle in degrees, not the quaternion component that Unity's z is.
        /// </summary>
        internal float z;

        internal Quaternion(float z) => this.z = z;

        public static Quaternion FromToRotation(Vector3 from, Vector3 to) =>
            new Quaternion(MathF.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / MathF.PI);

        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.Rotate(v, q.z);
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin => x;
        public float xMax => x + width;
        public float yMin => y;
        public float yMax => y + height;
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color grey => new Color(.5f, .5f, .5f);
        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Abs(int value) => Math.Abs(value);
    }

    public static class Random {
        static readonly System.Random rng = new System.Random();

        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static float value => (float)rng.NextDouble();
    }

    public static class Debug {
        // The engine's console is not the screen: messages go to standard error.
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application {
        public static int loadedLevel => Engine.loaded;
        public static string loadedLevelName => Engine.SceneName(Engine.loaded);

        public static void LoadLevel(int index) => Engine.pending = index;
        /// <summary>
        /// A name that was never registered gives -1, so nothing loads and nothing is logged,
        /// whereas Unity logs an error.
        /// </summary>
        public static void LoadLevel(string name) => Engine.pending = Engine.SceneIndex(name);
    }

    public static class Input {
        // Where the host has put the mouse, in screen pixels.
        public static Vector3 mousePosition;

        public static bool GetKeyDown(string name) => Engine.keys.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 800 by 600, where Unity reports the actual window size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public class Camera : Behaviour {
        // The one camera, at the origin, showing the world 1:1.
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
    }

    public class AudioSource : Behaviour {
        public bool mute;

        // Nothing is heard: the host shows what was played.
        public void Play() => Engine.played.Add(this);
    }

    public class ParticleSystem : Component {
        /// <summary>
        /// Starts stopped, unlike a new Unity ParticleSystem, which plays on awake by default.
        /// </summary>
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        // No particles are simulated, so there are none to clear.
        public void Clear() { }
    }

    public class Sprite : Object { }

    public enum TextAnchor { UpperLeft, MiddleCenter }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum KeyCode { None, Space, R }

    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) { }
    }
}
