// Stand-in of Unity's objects, messages, coroutines, input, time and scenes, for running the game's scripts
// outside the engine; not Unity itself. Engine is the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => o is object && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Takes only a GameObject and removes it at the end of the frame, unlike Unity's Destroy,
        /// which also accepts a component or an asset.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (!obj.dying) { obj.dying = true; Engine.doomed.Add(obj); }
        }

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        /// <summary>
        /// The rotation argument is ignored, unlike Unity, which gives the clone that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Copy(original, map);
            clone.name += "(Clone)";
            clone.transform.position = position;
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
            foreach (var g in map.Values.OfType<GameObject>()) Engine.Awake(g);
            return clone;
        }

        static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
        {
            var n = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
            map[g] = n;
            map[g.transform] = n.transform;
            n.transform.localPosition = g.transform.localPosition;
            foreach (var c in g.components.Skip(1))
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = n;
                n.components.Add(k);
                map[c] = k;
            }
            foreach (var child in g.transform.children) Copy(child.gameObject, map).transform.SetParent(n.transform);
            return n;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal bool kept, dying;
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string tag) => this.tag == tag;
        /// <summary>
        /// Only sets the flag, unlike Unity, which also sends OnEnable or OnDisable to the
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool enabled = true;
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }
        // Keeps the local position, as the host sets it after.
        public void SetParent(Transform p)
        {
            parent = p;
            p.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        /// <summary>
        /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine that
        /// StopCoroutine can take.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Advance(new Engine.Routine { owner = this, it = routine });
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class SerializeField : Attribute { }
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    public class WaitForFixedUpdate { }
    public class WaitForSecondsRealtime
    {
        internal readonly float time;
        public WaitForSecondsRealtime(float time) { this.time = time; }
    }

    public enum KeyCode { LeftArrow, RightArrow, Z, Escape, E, C, Alpha1, Alpha2, Alpha3, Alpha4 }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        // The keys held in this frame; those not held in the last one are down.
        public static void Hold(IEnumerable<KeyCode> keys)
        {
            var now = new HashSet<KeyCode>(keys);
            down = new HashSet<KeyCode>(now.Except(held));
            held = now;
        }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log " + message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory for the run, unlike Unity, which saves PlayerPrefs between runs;
        /// only floats are kept.
        /// </summary>
        internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static float GetFloat(string key, float defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public static class Application
    {
        public static int? quitCode;
        public static void Quit() => Quit(0);
        /// <summary>
        /// Only records the code for the host, unlike Unity, where Quit ends the player.
        /// </summary>
        public static void Quit(int exitCode) => quitCode = exitCode;
    }

    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static int scene;
        internal static int? load;
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frame, step;
        static float real, due;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public object wait;
            public int frame, step;
            public float real;
        }

        // A new run: every object gone, time, input and PlayerPrefs as at the start.
        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            routines.Clear();
            doomed.Clear();
            PlayerPrefs.values.Clear();
            Input.Hold(new KeyCode[0]);
            Time.timeScale = 1;
            Application.quitCode = load = null;
            frame = step = 0;
            real = due = 0;
        }

        public static void Frame(float dt)
        {
            frame++;
            real += dt;
            Time.deltaTime = dt * Time.timeScale;
            for (due += Time.deltaTime; due > Time.fixedDeltaTime - 1e-4f; due -= Time.fixedDeltaTime)
            {
                step++;
                Send("FixedUpdate");
                Physics2D.Step();
                Resume(r => r.wait is WaitForFixedUpdate && step > r.step);
            }
            Send("Update");
            Resume(r => r.wait is null && frame > r.frame
                || r.wait is WaitForSecondsRealtime w && real - r.real > w.time - 1e-4f);
            EndFrame();
        }

        public static void EndFrame()
        {
            if (load is int i)
            {
                load = null;
                foreach (var g in objects.Where(g => g.transform.parent is null && !g.kept).ToList()) Kill(g);
                scene = i;
                int built = objects.Count;
                scenes[i]();
                foreach (var g in objects.Skip(built).ToList()) Awake(g);
            }
            while (doomed.Count > 0)
            {
                Kill(doomed[0]);
                doomed.RemoveAt(0);
            }
            routines.RemoveAll(r => r.owner.destroyed);
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnDestroy");
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            objects.Remove(g);
        }

        internal static IEnumerable<T> Live<T>() =>
            objects.Where(g => !g.dying && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static void Awake(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, "Awake");
        }

        // Start once before a behaviour's first update, then the message.
        static void Send(string message)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (b.enabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in Live<MonoBehaviour>())
                if (b.enabled && b.started) Call(b, message);
        }

        internal static void Call(Component c, string message, params object[] args) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void Advance(Routine r)
        {
            routines.Remove(r);
            if (!r.it.MoveNext()) return;
            r.wait = r.it.Current;
            r.frame = frame;
            r.step = step;
            r.real = real;
            routines.Add(r);
        }

        static void Resume(Func<Routine, bool> ready)
        {
            foreach (var r in routines.Where(ready).ToList()) Advance(r);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.load = sceneBuildIndex;
    }
}
