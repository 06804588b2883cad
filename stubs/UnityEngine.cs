/*
 * Stand-in for the Unity engine, which can't be had here. It holds only the members that the game's
 * scripts and the start call, and a plain frame loop (Engine) that the start drives in Unity's place:
 * no rendering, axis-aligned 2D boxes for physics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's side: the levels, the objects in play and one frame of the loop.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Action[] levels;
        internal static int loaded, next;
        public static bool quit;

        // A new launch: PlayerPrefs are read anew from their file and level 0 is built.
        public static void Launch(params Action[] scenes)
        {
            levels = scenes;
            quit = false;
            PlayerPrefs.prefs = null;
            Load(0);
        }

        static void Load(int level)
        {
            objects.Clear(); doomed.Clear(); routines.Clear(); touching.Clear();
            loaded = level;
            next = -1;
            levels[level]();
        }

        // A prefab stays out of play: only its clones run.
        public static GameObject Prefab(GameObject g)
        {
            objects.Remove(g);
            return g;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var scripts = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var s in scripts.Where(s => s.enabled && !s.started))
            {
                s.started = true;
                Send(s, "Start");
            }
            foreach (var s in scripts.Where(s => s.enabled && s.gameObject.activeInHierarchy))
                Send(s, "Update");
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                body.transform.position += body.velocity * deltaTime;
            Contacts();
            foreach (var r in routines.ToList())
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy || !r.routine.MoveNext()) routines.Remove(r);
            foreach (var g in doomed.ToList()) Drop(g);
            doomed.Clear();
            if (next >= 0) Load(next);
        }

        // Starts of overlap between two enabled boxes, one of them on a body at least.
        static void Contacts()
        {
            var boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (a.GetComponent<Rigidbody2D>() is null && b.GetComponent<Rigidbody2D>() is null) continue;
                    Vector3 d = a.transform.position - b.transform.position;
                    // Boxes are compared as axis-aligned rectangles at their transform positions,
                    // with no rotation or scale and no collider offset, unlike Unity. Only the
                    // start of an overlap is reported; there are no stay or exit messages.
                    if (Math.Abs(d.x) >= (a.size.x + b.size.x) / 2 || Math.Abs(d.y) >= (a.size.y + b.size.y) / 2) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    SendAll(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D(b.gameObject));
                    SendAll(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D(a.gameObject));
                }
            touching = now;
        }

        static void SendAll(GameObject g, string message, object arg)
        {
            foreach (var s in g.components.OfType<MonoBehaviour>().ToList()) Send(s, message, arg);
        }

        // Scripts' messages are private methods, found by name.
        static void Send(MonoBehaviour s, string message, params object[] args) =>
            s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(s, args);

        static void Drop(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (var child in objects.Where(o => ReferenceEquals(o.transform.parent, g.transform)).ToList()) Drop(child);
        }
    }

    public class Object
    {
        public string name;
        internal virtual bool alive => true;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = (GameObject)original;
            var g = new GameObject(o.name + "(Clone)") { tag = o.tag, layer = o.layer };
            // Only the object's own components are copied, and by memberwise clone, so its child
            // objects are not cloned and references are not remapped, unlike Unity, which clones
            // the whole hierarchy.
            foreach (var c in o.components.Skip(1))
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = g;
                if (copy is MonoBehaviour m) m.started = false;
                g.components.Add(copy);
            }
            g.transform.position = position;
            return g;
        }

        // Taken out of play at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Destroying a component does nothing here, unlike Unity, which removes the component
            // from its object.
            if (obj is GameObject g) Engine.doomed.Add(g);
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null || !a.alive ? b is null || !b.alive : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        internal bool destroyed;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal override bool alive => !destroyed;
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool alive => gameObject.alive;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs to the first yield now; each yield waits one frame.
        public void StartCoroutine(IEnumerator routine)
        {
            // A yielded value is ignored, so WaitForSeconds and the like wait just one frame,
            // unlike Unity.
            if (routine.MoveNext()) Engine.routines.Add((this, routine));
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
        public void Translate(Vector3 translation) => position += translation;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Floor(float value) => MathF.Floor(value);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    // Kept across a level reload, and in a file (PLAYERPREFS_FILE, else playerprefs.txt) across launches.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, double> prefs;
        static string file => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
        static Dictionary<string, double> all => prefs ??= !File.Exists(file) ? new Dictionary<string, double>() :
            File.ReadLines(file).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => double.Parse(p[1], CultureInfo.InvariantCulture));

        public static int GetInt(string key) => (int)all.GetValueOrDefault(key);
        public static float GetFloat(string key) => (float)all.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => all[key] = value;
        public static void SetFloat(string key, float value) => all[key] = value;
        public static void Save() => File.WriteAllLines(file, all.Select(p => p.Key + " " + p.Value.ToString("R", CultureInfo.InvariantCulture)));
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loaded;
        public static void LoadLevel(int index) => Engine.next = index;
        public static void Quit() => Engine.quit = true;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class Canvas : Behaviour { }

    // A blank placeholder for the missing art, with a name.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        internal Collision2D(GameObject other) { gameObject = other; }
    }

    public static class Physics2D
    {
        // Whether the segment crosses an enabled box on a layer in the mask.
        public static bool Linecast(Vector2 start, Vector2 end, int layerMask) =>
            Object.FindObjectsOfType<BoxCollider2D>().Any(b => b.enabled && (layerMask & 1 << b.gameObject.layer) != 0 && Crosses(start, end, b));

        static bool Crosses(Vector2 start, Vector2 end, BoxCollider2D box)
        {
            Vector2 c = box.transform.position;
            float t0 = 0, t1 = 1;
            foreach (var (s, e, mid, half) in new[] { (start.x, end.x, c.x, box.size.x / 2), (start.y, end.y, c.y, box.size.y / 2) })
            {
                if (s == e)
                {
                    if (Math.Abs(s - mid) > half) return false;
                    continue;
                }
                float a = (mid - half - s) / (e - s), b = (mid + half - s) / (e - s);
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
            }
            return t0 <= t1;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Color color;
        public Transform rectTransform => transform;
    }

    public class Button : Behaviour { }
}
