// A plain stand-in for the Unity engine, not Unity itself: objects, messages, coroutines, frames,
// physics and scenes, with the few calls a host needs (Host) to build scenes and run frames.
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
        internal bool dead;

        static bool Gone(Object o) => ReferenceEquals(o, null) || o.dead;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o) => Host.doomed.Add(o);
        public static void DestroyImmediate(Object o) => Host.Kill(o);
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Activate(value);
        }

        void Activate(bool on)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                if (on) b.Wake(); else b.routines.Clear();
            foreach (var child in transform.children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.Activate(on);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        /// <summary>Calls the method, private ones too, on each of this object's MonoBehaviours.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A message nobody handles is silently dropped, where Unity's default logs an error,
            // and it reaches inactive objects too, which Unity skips.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Send(methodName, value);
        }

        public static GameObject Find(string name) => All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        internal static IEnumerable<GameObject> All() => Host.roots.ToList().SelectMany(r => r.Tree());
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition, eulerAngles;

        public Vector3 position
        {
            // Adds the parent's position only; unlike Unity, parent rotation and scale are
            // ignored.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        public Quaternion rotation => Quaternion.Euler(eulerAngles);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// localPosition is kept, so the world position moves with the new parent; Unity's
        /// SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parent == null) Host.roots.Remove(gameObject); else parent.children.Remove(this);
            parent = p;
            if (p == null) Host.roots.Add(gameObject); else p.children.Add(this);
        }

        public void Translate(Vector3 v) => localPosition += v;

        public void Rotate(float x, float y, float z)
        {
            var e = eulerAngles + new Vector3(x, y, z);
            // Adds the angles and takes each mod 360, so -30 stays -30 and 370 gives 10; Unity
            // turns about local axes and reports angles from 0 to 360.
            eulerAngles = new Vector3(e.x % 360, e.y % 360, e.z % 360);
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && gameObject.activeInHierarchy) (this as MonoBehaviour)?.Send("OnEnable");
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal object wait;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        internal List<Coroutine> routines = new List<Coroutine>();
        internal bool Live => this && enabled && gameObject.activeInHierarchy;

        internal void Wake()
        {
            if (!awake) { awake = true; Send("Awake"); }
            if (enabled) Send("OnEnable");
        }

        /// <summary>Calls a message if this script has it; what it throws is logged in one line, as Unity does.</summary>
        internal void Send(string method, params object[] args)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Host.Log(e.InnerException); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            routines.Add(c);
            Advance(c);
            return c;
        }

        void Advance(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext()) { c.wait = c.routine.Current; return; }
            }
            catch (Exception e) { Host.Log(e); }
            routines.Remove(c);
        }

        internal void Step()
        {
            foreach (var c in routines.ToList())
            {
                // A yield of anything else, a Coroutine included, resumes the next frame; Unity
                // waits for a yielded coroutine to finish.
                bool ready = c.wait switch
                {
                    WaitForSeconds w => (w.left -= Time.deltaTime) <= 0,
                    AsyncOperation op => op.isDone,
                    _ => true,
                };
                if (ready) Advance(c);
            }
        }
    }

    /// <summary>Waits scaled time, so a zero timeScale holds it.</summary>
    public class WaitForSeconds
    {
        internal float left;
        public WaitForSeconds(float seconds) => left = seconds;
    }

    public class AsyncOperation
    {
        public virtual bool isDone => true;
    }

    /// <summary>The host's side of the engine: scene builders by build index, frames, mouse and quit.</summary>
    public static class Host
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static bool quit;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static int scene, next = -1;

        /// <summary>One frame of 1/60 s: Start, Update, physics, coroutines, then destroys and a pending scene load.</summary>
        public static void Frame()
        {
            Time.deltaTime = Time.timeScale / 60f;
            var live = GameObject.All().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.Live).ToList();
            foreach (var b in live.Where(b => !b.started && b.Live)) { b.started = true; b.Send("Start"); }
            foreach (var b in live.Where(b => b.Live)) b.Send("Update");
            // Bodies move after Update rather than before it as in Unity, and only a freeze on all
            // three axes stops them; a partial freeze still moves every axis.
            foreach (var r in Object.FindObjectsOfType<Rigidbody>())
                if ((r.constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition)
                    r.transform.position += r.velocity * Time.deltaTime;
            foreach (var b in live.Where(b => b.Live)) b.Step();
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
            Input.down = false;
            if (next >= 0) Load(next);
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the scene at once.</summary>
        public static void Load(int buildIndex)
        {
            next = -1;
            foreach (var g in roots.Where(g => !g.kept).ToList()) Kill(g);
            scene = buildIndex;
            scenes[buildIndex]();
        }

        public static void Mouse(bool held, float x)
        {
            Input.down |= held && !Input.held;
            Input.held = held;
            Input.mousePosition = new Vector3(x, 0, 0);
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent, unlike Unity.
        /// </summary>
        internal static void Kill(Object o)
        {
            if (o is Component c)
            {
                c.dead = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)o;
            foreach (var x in g.Tree().ToList())
            {
                x.dead = true;
                x.components.ForEach(k => k.dead = true);
            }
            if (g.transform.parent == null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
        }

        internal static void Log(Exception e) => Debug.Log(e.GetType().Name + ": " + e.Message.Split('\n')[0]);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        /// <summary>
        /// Includes objects kept by DontDestroyOnLoad, which Unity leaves out of the active scene.
        /// </summary>
        public GameObject[] GetRootGameObjects() => Host.roots.ToArray();
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Host.scenes.Count;
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.next = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.scene };
    }
}
