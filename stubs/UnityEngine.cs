// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems), not the engine:
// only the members that the scripts and the example use, doing just enough for the scripts to run.
// The host's part (frames, mouse, horizontal axis, screen, clearing the scene) is the static class Engine.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The host's part: runs a frame, hands in the mouse, the horizontal axis and the screen, clears the scene.</summary>
    public static class Engine
    {
        public static Vector3 mousePosition;
        public static bool mouseDown;
        public static float horizontal;
        public static int screenWidth = 500, screenHeight = 500;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frame;
        static float physicsTime;

        class Routine { public MonoBehaviour owner; public IEnumerator it; public int frame; public float until; }

        /// <summary>One frame of unscaled seconds: Awake, pending Start, physics in steps of 0.02 s of game time, Update, then coroutines.</summary>
        public static void Frame(float seconds) {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) Awake(b);
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started)) {
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            for (physicsTime += Time.deltaTime; physicsTime >= 0.02f; physicsTime -= 0.02f) Physics.Step(0.02f);
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) {
                if (b.started && Live(b)) Call(b, "Update");
            }
            foreach (var r in routines.ToArray()) {
                if (r.owner.destroyed) routines.Remove(r);
                else if (Live(r.owner) && Ready(r)) Advance(r);
            }
            mouseDown = false;
        }

        public static void Clear() {
            foreach (var o in objects.ToArray()) Object.DestroyImmediate(o);
            routines.Clear();
            Physics.contacts.Clear();
            Time.time = physicsTime = 0;
            Time.timeScale = 1;
            mouseDown = false;
            horizontal = 0;
        }

        internal static void Awake(MonoBehaviour b) {
            if (b.awoken || !Live(b)) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static object Call(MonoBehaviour b, string method, params object[] args) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator it) {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Advance(r);
        }

        internal static void StopCoroutine(IEnumerator it) => routines.RemoveAll(r => r.it == it);

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        static bool Ready(Routine r) {
            switch (r.it.Current) {
                case WaitForSeconds _: return Time.time >= r.until;
                case WaitUntil w: return w.predicate();
                default: return r.frame < frame;
            }
        }

        static void Advance(Routine r) {
            if (!r.it.MoveNext()) {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.until = Time.time + ((r.it.Current as WaitForSeconds)?.seconds ?? 0);
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, t => { t.position = position; t.rotation = rotation; });

        /// <summary>A copy of the original's object at the scene's root, with its components and their public fields; then Awake.</summary>
        static T Instantiate<T>(T original, System.Action<Transform> place) where T : Object {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            // Unity names a copy with "(Clone)" after the original's name; this stub keeps the
            // name unchanged.
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            // Unity clones the whole hierarchy, children included, and copies serialized fields,
            // private ones marked for it too. This stub copies only the object's own components
            // and their public fields, leaving children out.
            foreach (var c in source.components) {
                var n = c is Transform ? copy.transform : copy.AddComponent(c.GetType());
                foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(n, f.GetValue(c));
            }
            place?.Invoke(copy.transform);
            foreach (var b in copy.GetComponents<MonoBehaviour>()) Engine.Awake(b);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        /// <summary>
        /// Unity's Destroy waits until the end of the frame; this stub destroys at once, like
        /// DestroyImmediate.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj) {
            // Unity can destroy a single component; here anything but a GameObject throws at this
            // cast.
            var go = (GameObject)obj;
            if (go.destroyed) return;
            foreach (Transform child in go.transform) DestroyImmediate(child.gameObject);
            go.transform.SetParent(null);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            Engine.objects.Remove(go);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        bool active = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Unity also calls OnEnable or OnDisable on the behaviours; this stub only sets the flag.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(System.Type type) {
            var c = (Component)System.Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Position follows the parent; rotation and scale are the object's own.</summary>
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;

        /// <summary>Moves under the parent, keeping the world position.</summary>
        public void SetParent(Transform parent) {
            var world = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            position = world;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Runs to the first yield at once; yield null, WaitForSeconds, WaitUntil and WWW resume it in later frames.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);
        public static void print(object message) => Debug.Log(message);
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static int touchCount => 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? Engine.horizontal : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath =>
            Directory.CreateDirectory(Path.Combine(System.AppContext.BaseDirectory, "PersistentData")).FullName;
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;

        /// <summary>No browser here: prints the address.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        /// <summary>
        /// Unity's JsonUtility handles fields only; System.Text.Json also writes and reads public
        /// properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly System.Func<bool> predicate;
        public WaitUntil(System.Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>Reads a file:// address at once; yielding it waits a frame. It holds nothing to release.</summary>
    public class WWW : System.IDisposable
    {
        public readonly string text;
        public WWW(string url) { text = File.ReadAllText(new System.Uri(url).LocalPath); }
        public void Dispose() { }
    }

    public class AudioClip : Object { }

    /// <summary>No sound here: prints the clip's name.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) {
            if (clip != null) Debug.Log("sound " + clip.name);
        }
    }

    /// <summary>Nothing is drawn here.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
        public int pixelWidth => Engine.screenWidth;
        public int pixelHeight => Engine.screenHeight;

        /// <summary>The ray from the camera through a pixel, in a perspective of fieldOfView degrees from bottom to top.</summary>
        public Ray ScreenPointToRay(Vector3 pos) {
            var k = (float)System.Math.Tan(fieldOfView * System.Math.PI / 360) * 2 / pixelHeight;
            // Unity starts the ray on the camera's near clip plane; this stub starts it at the
            // camera's position.
            return new Ray(transform.position, transform.rotation * new Vector3((pos.x - pixelWidth / 2f) * k, (pos.y - pixelHeight / 2f) * k, 1));
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public enum ForceMode { Impulse }

    public class Collision
    {
        public Transform transform;
    }

    /// <summary>A body of unit mass that gravity pulls.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    /// <summary>An axis-aligned box the size of its object's scale.</summary>
    public class BoxCollider : Component
    {
        internal bool Overlaps(BoxCollider other) {
            for (var i = 0; i < 3; i++) {
                if (System.Math.Abs(transform.position[i] - other.transform.position[i]) * 2 > transform.localScale[i] + other.transform.localScale[i]) return false;
            }
            return true;
        }

        internal bool Raycast(Ray ray, out float distance) {
            float near = 0, far = float.MaxValue;
            for (var i = 0; i < 3; i++) {
                float low = transform.position[i] - transform.localScale[i] / 2, high = low + transform.localScale[i];
                float a = (low - ray.origin[i]) / ray.direction[i], b = (high - ray.origin[i]) / ray.direction[i];
                if (float.IsNaN(a) || float.IsNaN(b)) continue;
                near = System.Math.Max(near, System.Math.Min(a, b));
                far = System.Math.Min(far, System.Math.Max(a, b));
            }
            // A ray that starts inside a box hits it at distance 0 here; Unity's Physics.Raycast
            // does not report colliders that contain the ray's origin.
            distance = near;
            return near <= far;
        }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>The nearest active box on the mask's layers within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
            hit = default;
            foreach (var c in Object.FindObjectsOfType<BoxCollider>()) {
                if ((layerMask >> c.gameObject.layer & 1) == 1 && c.Raycast(ray, out var d) && d <= maxDistance) {
                    maxDistance = d;
                    hit = new RaycastHit { point = ray.origin + ray.direction * d, transform = c.transform };
                }
            }
            return hit.transform != null;
        }

        /// <summary>Gravity moves each body; when a body's box starts to overlap another box, both get OnCollisionEnter.</summary>
        internal static void Step(float deltaTime) {
            var colliders = Object.FindObjectsOfType<BoxCollider>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) {
                body.velocity += gravity * deltaTime;
                // Unity also stops or bounces bodies on contact. Here there is no response, so a
                // body falls through boxes and only OnCollisionEnter marks the touch.
                body.position += body.velocity * deltaTime;
                var own = body.GetComponent<BoxCollider>();
                foreach (var other in colliders) {
                    if (body.destroyed || own == null) break;
                    if (other.destroyed || other == own) continue;
                    if (!own.Overlaps(other)) contacts.Remove((own, other));
                    else if (contacts.Add((own, other))) {
                        Collide(body.gameObject, other.transform);
                        Collide(other.gameObject, body.transform);
                    }
                }
            }
        }

        static void Collide(GameObject target, Transform other) {
            foreach (var b in target.GetComponents<MonoBehaviour>()) Engine.Call(b, "OnCollisionEnter", new Collision { transform = other });
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>No UI pointer here.</summary>
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public bool IsPointerOverGameObject() => false;
    }
}
