// Stand-in for the Unity engine (not rebuilt here): objects, components, the life cycle and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        public virtual string name { get; set; }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        // An active copy at the root: children, components and public fields, references into the copy pointing at their copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<object, object>();
            var copy = Clone((GameObject)(object)original, map);
            copy.name += "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                foreach (var f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                }
            }
            copy.SetActive(true);
            return (T)(object)copy;
        }

        static GameObject Clone(GameObject o, Dictionary<object, object> map)
        {
            var g = new GameObject(o.name) { tag = o.tag };
            g.SetActive(false);
            map[o] = g;
            map[o.transform] = g.transform;
            foreach (var c in o.components.Skip(1))
            {
                map[c] = g.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (var t in o.transform.children)
            {
                Clone(t.gameObject, map).transform.parent = g.transform;
            }
            g.activeSelf = o.activeSelf;
            return g;
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++)
                {
                    b.SetValue(Map(b.GetValue(i), map), i);
                }
                return b;
            }
            return v != null && map.TryGetValue(v, out var m) ? m : v;
        }

        public static void Destroy(Object o)
        {
            var g = (GameObject)o;
            g.transform.parent = null;
            foreach (var x in g.Tree().ToList())
            {
                x.dead = true;
                x.components.ForEach(c => c.dead = true);
                GameObject.all.Remove(x);
            }
        }

        public static T FindObjectOfType<T>() where T : Component => GameObject.Active<T>().FirstOrDefault();

        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf = true;
        public string tag;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            Add(transform = new Transform());
            all.Add(this);
        }

        public bool activeInHierarchy => !dead && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        // Awake runs on the behaviours that this makes active for the first time.
        public void SetActive(bool value)
        {
            activeSelf = value;
            foreach (var c in GetComponentsInChildren<Component>().Where(c => !c.awoken))
            {
                c.awoken = true;
                c.Call("Awake");
            }
        }

        public T AddComponent<T>() where T : Component, new() => Add(new T());

        internal T Add<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
            {
                c.awoken = true;
                c.Call("Awake");
            }
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

        internal static IEnumerable<T> Active<T>() => all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => gameObject.GetComponentsInChildren<T>(includeInactive);

        // Calls the script's own life-cycle method; an exception is written out and the frame goes on.
        internal void Call(string method)
        {
            try
            {
                GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Frames.Resume(new Frames.Routine { owner = this, steps = routine });
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform up;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation;

        // Setting the parent keeps the local values.
        public Transform parent
        {
            get => up;
            set
            {
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
            }
        }

        public Vector3 position => (up is null ? Vector3.zero : up.position) + localPosition;

        public void Rotate(Vector3 axis, float angle) => rotation.eulerAngles = rotation.eulerAngles + axis * angle;
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 1 / 30f;
        internal static int frameCount;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    // The host's side of the engine: one frame at a time, and a fresh scene.
    public static class Frames
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public float until;
        }

        static List<Routine> routines = new List<Routine>();

        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Each("Start");
            Each("Update");
            Run(false);
            Each("Animate");
            Each("LateUpdate");
            Run(true);
            Input.Clear();
        }

        public static void Reset()
        {
            GameObject.all.ToList().ForEach(Object.Destroy);
            routines.Clear();
            Resources.assets.Clear();
            Input.Clear();
            Time.time = Time.frameCount = 0;
        }

        // Start runs once before the first Update; inactive or disabled behaviours get neither.
        static void Each(string method)
        {
            foreach (var b in GameObject.Active<Behaviour>().ToList())
            {
                if (!b.dead && b.enabled && b.gameObject.activeInHierarchy && b.started != (method == "Start"))
                {
                    b.started = true;
                    b.Call(method);
                }
            }
        }

        static void Run(bool endOfFrame)
        {
            routines.RemoveAll(r => r.owner.dead);
            foreach (var r in routines.ToList())
            {
                if (r.steps.Current is WaitForEndOfFrame == endOfFrame && (endOfFrame || Time.frameCount > r.frame && Time.time >= r.until))
                {
                    routines.Remove(r);
                    Resume(r);
                }
            }
        }

        internal static void Resume(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return;
            }
            r.frame = Time.frameCount;
            r.until = Time.time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(r);
        }
    }
}
