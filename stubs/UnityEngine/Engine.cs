// Stand-in for Unity's engine: the player loop that the host drives (lifecycle messages,
// coroutines, deferred destroys, scene loads) and Instantiate's copying of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<KeyValuePair<GameObject, float>> doomed = new List<KeyValuePair<GameObject, float>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool loading;
        internal static string scene = "", nextScene;
        static int frame;

        /// <summary>The builder of each scene, by the name that SceneManager.LoadScene takes.</summary>
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Exceptions that scripts threw; as in Unity, each is logged and the frame goes on.</summary>
        public static List<Exception> errors = new List<Exception>();

        /// <summary>Runs one frame: Start, Update, coroutines, end of frame, destroys, then a pending scene load.</summary>
        public static void RunFrame()
        {
            frame++;
            // Game time comes from the frame count times Time.deltaTime, not from a clock as in
            // Unity.
            Time.time = frame * Time.deltaTime;
            Input.NextFrame();
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Behaviours()) Call(b, "Update");
            // A coroutine that yields any other value, such as 0, never resumes here, while Unity
            // resumes it on the next frame.
            Resume(c => c.frame < frame && (c.wait == null || (c.wait is WaitForSeconds && ((WaitForSeconds)c.wait).until <= Time.time + 1e-4f)
                || (c.wait is Coroutine && ((Coroutine)c.wait).done)));
            Resume(c => c.wait is WaitForEndOfFrame);
            routines.RemoveAll(c => c.done);
            foreach (KeyValuePair<GameObject, float> d in doomed.Where(d => d.Value <= Time.time + 1e-4f).ToList())
            {
                doomed.Remove(d);
                Kill(d.Key);
            }
            if (nextScene != null) LoadNow();
        }

        /// <summary>Empties the world, kept objects too, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            errors.Clear();
            scene = "";
            nextScene = null;
            frame = 0;
            Time.time = 0;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>()
                .Where(b => b.awoken && b.enabled && b.gameObject.activeInHierarchy);
        }

        static void LoadNow()
        {
            string name = nextScene;
            nextScene = null;
            if (!scenes.ContainsKey(name))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded");
                return;
            }
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) Kill(g);
            scene = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            // Kept objects are in this list too, so their enabled scripts get OnEnable again on
            // every scene load, which Unity does not do.
            foreach (GameObject g in objects.ToList()) WakeOne(g);
        }

        /// <summary>The GameObject itself, or a component's object.</summary>
        internal static GameObject Holder(Object o)
        {
            return o as GameObject ?? ((Component)o).gameObject;
        }

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            return new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));
        }

        /// <summary>Awake, then OnEnable, for each component of an object now active.</summary>
        internal static void Wake(GameObject g)
        {
            if (!loading) foreach (GameObject o in Tree(g).ToList()) WakeOne(o);
        }

        static void WakeOne(GameObject g)
        {
            if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Wake(c);
        }

        /// <summary>Awake the first time, then OnEnable while enabled.</summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (!(c is Behaviour) || ((Behaviour)c).enabled) Call(c, "OnEnable");
        }

        internal static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                }
                methods[key] = m;
            }
            return m;
        }

        /// <summary>Sends a message as Unity does: the method is called if the object has one.</summary>
        internal static void Call(Object target, string name, params object[] args)
        {
            MethodInfo m = Method(target.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }

        static void Fail(Exception e)
        {
            errors.Add(e);
            Debug.Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = owner };
            Step(c);
            if (!c.done) routines.Add(c);
            return c;
        }

        /// <summary>Runs a coroutine to its next yield; it ends with its object.</summary>
        static void Step(Coroutine c)
        {
            try
            {
                c.done = !c.owner || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                c.done = true;
                Fail(e);
            }
            if (!c.done) c.wait = c.routine.Current;
            c.frame = frame;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in routines.ToList()) if (!c.done && ready(c)) Step(c);
        }

        internal static void Destroy(GameObject g, float t)
        {
            doomed.Add(new KeyValuePair<GameObject, float>(g, Time.time + t));
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            foreach (GameObject o in Tree(g).ToList())
            {
                o.destroyed = true;
                objects.Remove(o);
                foreach (Component c in o.components.Where(c => c.awoken)) Call(c, "OnDestroy");
            }
            g.transform.SetParent(null, false);
        }

        /// <summary>
        /// Copies an object with its children and components. Fields that point inside the copied
        /// object point to the copy's parts; the rest stay. Scripts' fields are copied when public
        /// or [SerializeField], as Unity serializes them. The copy wakes before it is returned.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            GameObject source = Holder(original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            Func<object, object> remap = null;
            remap = v => v is Object && map.ContainsKey((Object)v) ? map[(Object)v]
                : v is Events.UnityEvent ? ((Events.UnityEvent)v).Copy(remap) : v;
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    bool engineType = t.Assembly == typeof(Engine).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                            f.SetValue(pair.Value, remap(f.GetValue(pair.Key)));
                    }
                }
                if (pair.Key is Behaviour) ((Behaviour)pair.Value)._enabled = ((Behaviour)pair.Key)._enabled;
            }
            if (position.HasValue) copy.transform.position = position.Value;
            // While a scene builder runs, Wake holds back, so a copy instantiated then is not
            // awake when returned, unlike Unity, whose Instantiate runs Awake at once.
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name, parent);
            g.active = source.active;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }
    }
}
