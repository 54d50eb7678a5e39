// Stand-in for the Unity engine, which these machines lack: only the members that src/, example/
// and tests/ call, each doing its work in the plainest way, with a small player loop (Engine.Frame).
// No renderer, no real physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Copies a GameObject with its children, as Unity does a prefab: fields that point into the
        // copied tree point at the copies, and List fields are new lists.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            foreach (var g in Tree((GameObject)original).ToList())
            {
                var copy = new GameObject(g.name);
                copy.components.Clear();
                copy.SetActive(g.activeSelf);
                map[g] = copy;
                foreach (var c in g.components)
                {
                    var cc = (Component)c.MemberwiseClone();
                    cc.gameObject = copy;
                    copy.components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (var c in map.Values.OfType<Component>().ToList())
                foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var v = f.GetValue(c);
                    if (v != null && map.TryGetValue(v, out var m))
                        f.SetValue(c, m);
                    else if (v is IList list && f.FieldType.IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in list)
                            copy.Add(e != null && map.TryGetValue(e, out var me) ? me : e);
                        f.SetValue(c, copy);
                    }
                }
            var root = (GameObject)map[original];
            root.name += "(Clone)";
            // The clone is always made active here, unlike Unity, where the clone keeps the
            // original's active state; the inactive car templates rely on this.
            root.SetActive(true);
            root.transform.position = position;
            root.transform.rotation = rotation;
            return root;
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            return new[] { g }.Concat(GameObject.all.Where(c => c.transform.parent == g.transform).ToList().SelectMany(Tree));
        }

        public static Object FindObjectOfType(Type type)
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// A method that no component has is skipped silently here, unlike Unity's default
        /// SendMessage, which logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToList())
                Call(c, methodName, value);
        }

        internal static void Call(Component c, string methodName, object value = null)
        {
            c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(c, value == null ? null : new[] { value });
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

        public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    // A struct here, so that each copied renderer has a material of its own, as Unity's .material gives.
    public struct Material { public Color color; }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public override string ToString() { return $"RGBA({r}, {g}, {b}, {a})"; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return $"({x:F1}, {y:F1}, {z:F1})"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        N.Quaternion n { get { return new N.Quaternion(x, y, z, w); } }
        static Quaternion From(N.Quaternion q) { return new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W }; }

        public static Quaternion identity { get { return From(N.Quaternion.Identity); } }

        // Unity's order: z, then x, then y, in degrees.
        public static Quaternion Euler(float x, float y, float z)
        {
            const float rad = MathF.PI / 180;
            return From(N.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad));
        }

        // Back to Unity's Euler angles in degrees, each in 0..360.
        public Vector3 eulerAngles
        {
            get
            {
                const float deg = 180 / MathF.PI;
                float sinX = 2 * (w * x - y * z);
                float ex = MathF.Asin(Math.Clamp(sinX, -1, 1)) * deg;
                float ey = MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * deg;
                float ez = MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * deg;
                // Looking straight up or down, y and z turn about one axis: all of it goes to y.
                if (MathF.Abs(sinX) > 0.9999f) { ey = 2 * MathF.Atan2(y, w) * deg; ez = 0; }
                return new Vector3((ex + 360) % 360, (ey + 360) % 360, (ez + 360) % 360);
            }
        }

        public static Quaternion Inverse(Quaternion q) { return From(N.Quaternion.Inverse(q.n)); }
        public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.n * b.n); }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.n);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
        public override string ToString() { return $"(x:{x:F0}, y:{y:F0}, width:{width:F0}, height:{height:F0})"; }
    }

    public struct Matrix4x4
    {
        public N.Matrix4x4 m;

        public static Matrix4x4 TRS(Vector3 t, Quaternion q, Vector3 s)
        {
            return new Matrix4x4 { m = N.Matrix4x4.CreateScale(s.x, s.y, s.z) * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w)) * N.Matrix4x4.CreateTranslation(t.x, t.y, t.z) };
        }
    }

    public static class GUI { public static Matrix4x4 matrix; }

    public static class Mathf
    {
        public static float Round(float f) { return MathF.Round(f); }
    }

    public class GUIElement : Behaviour
    {
        public Rect pixelInset;

        // The element stands at transform.position as a fraction of the screen, offset by its pixelInset.
        public bool HitTest(Vector3 screenPosition)
        {
            var p = transform.position;
            return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height)
                .Contains(new Vector2(screenPosition.x, screenPosition.y));
        }
    }

    public class GUITexture : GUIElement { }

    public class GUIText : GUIElement
    {
        public string text = "";
        public int fontSize;
        public Vector2 pixelOffset;
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float end;

        public bool isPlaying { get { return Time.realtimeSinceStartup < end; } }

        public void Play()
        {
            end = Time.realtimeSinceStartup + clip.length;
            Console.WriteLine("music: " + clip.name + " starts");
        }
    }

    public class SphereCollider : Component { public float radius; }

    public class Collision { public GameObject gameObject; }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The prefs live only in memory for this process, unlike Unity's PlayerPrefs, which
        /// persist between runs.
        /// </summary>
        static Dictionary<string, int> prefs = new Dictionary<string, int>();
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static int GetInt(string key) { return prefs.GetValueOrDefault(key); }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Screen
    {
        public static int width, height;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Time
    {
        public static float time, timeScale = 1, timeSinceLevelLoad, deltaTime, realtimeSinceStartup;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape }

    public enum RuntimePlatform { Android, WindowsEditor }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host feeds the frame's touches and keys here, and the axes, which hold until changed.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static float GetAxis(string axisName) { return axes.GetValueOrDefault(axisName); }
    }

    public static class Application
    {
        public static RuntimePlatform platform;
        public static string loadedLevelName;

        public static void LoadLevel(string name)
        {
            // The level change only empties the object list and sets the name, with no scene
            // content loaded, unlike Unity, which builds the named scene and switches to it when
            // the frame ends.
            GameObject.all.Clear();
            Time.timeSinceLevelLoad = 0;
            loadedLevelName = name;
            Console.WriteLine("level: " + name);
        }

        /// <summary>
        /// Loading happens at once here, unlike Unity, which loads over later frames and returns an
        /// AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) { LoadLevel(name); }
    }

    // The player loop: one frame of 0.02 s of real time, scaled by Time.timeScale for game time.
    public static class Engine
    {
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        static List<GameObject> Live() { return GameObject.all.Where(g => g.activeInHierarchy).ToList(); }

        static void Send(string methodName) { foreach (var g in Live()) g.SendMessage(methodName); }

        public static void Frame()
        {
            // Each frame runs exactly one FixedUpdate step, unlike Unity, which runs as many fixed
            // steps as the elapsed time needs.
            Time.realtimeSinceStartup += 0.02f;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            // Behaviours created by a Start start in the same frame.
            List<MonoBehaviour> fresh;
            while ((fresh = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => !b.started).ToList()).Count > 0)
                foreach (var b in fresh)
                {
                    b.started = true;
                    GameObject.Call(b, "Start");
                }
            if (Time.timeScale > 0)
            {
                Send("FixedUpdate");
                var colliders = Live().SelectMany(g => g.components).OfType<SphereCollider>().ToList();
                for (int i = 0; i < colliders.Count; i++)
                    for (int j = i + 1; j < colliders.Count; j++)
                    {
                        var a = colliders[i];
                        var b = colliders[j];
                        // Any two overlapping sphere colliders count as a collision here, with no
                        // Rigidbody needed as Unity requires. A pair fires OnCollisionEnter only
                        // on the frame it starts touching and can fire again only after it
                        // separates.
                        if ((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius)
                            touching.Remove((a, b));
                        else if (touching.Add((a, b)))
                        {
                            a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
                            b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
                        }
                    }
            }
            Send("Update");
            Send("LateUpdate");
            Input.touches = new Touch[0];
            Input.keys.Clear();
        }
    }
}
