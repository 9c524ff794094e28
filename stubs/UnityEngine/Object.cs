// Stand-in for Unity's engine: the object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour), with only the members that the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string _name;

        public virtual string name { get { return _name; } set { _name = value; } }
        internal virtual bool dead { get { return false; } }

        // As in Unity, a destroyed object compares equal to null and tests false.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.dead; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null); }
        /// <summary>
        /// The rotation is ignored here, unlike Unity, which gives the clone that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, position); }

        /// <summary>Destroys a GameObject (or a component's object) at the end of the frame, or t seconds on.</summary>
        public static void Destroy(Object obj, float t = 0) { Engine.Destroy(Engine.Holder(obj), t); }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = Engine.Holder(target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, keep, prefab, destroyed;

        public Transform transform { get; private set; }
        internal override bool dead { get { return destroyed; } }

        /// <summary>A new object in the scene; under a prefab's transform it is part of that prefab.</summary>
        public GameObject(string name = "New Game Object", Transform parent = null)
        {
            this.name = name;
            // Every object gets a RectTransform, so UI scripts find one wherever they look.
            transform = new RectTransform();
            Attach(transform);
            prefab = parent != null && parent.gameObject.prefab;
            if (!prefab) Engine.objects.Add(this);
            if (parent != null) transform.SetParent(parent, false);
        }

        /// <summary>An object kept outside the scene: it never wakes or updates and outlives scene loads.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject g = new GameObject(name);
            Engine.objects.Remove(g);
            g.prefab = true;
            return g;
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Deactivating calls nothing here, unlike Unity, which sends OnDisable to the object's
            // enabled behaviours.
            if (value) Engine.Wake(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component
        {
            T c = Activator.CreateInstance<T>();
            Attach(c);
            if (activeInHierarchy && !Engine.loading) Engine.Wake(c);
            return c;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static GameObject Find(string name)
        {
            // The name is compared whole, so a path with slashes finds nothing here, unlike Unity,
            // which follows it down the hierarchy.
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>Calls the named method on every component that has one.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToList()) Engine.Call(c, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool dead { get { return gameObject.destroyed; } }
        [NonSerialized] internal bool awoken, started;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
        [NonSerialized] Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return _parent; } }

        /// <summary>World position: the parents' positions added up (no rotation or scale).</summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (!ReferenceEquals(_parent, null)) _parent.children.Remove(this);
            _parent = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
        /// <summary>
        /// Angles are added component by component with no wrapping, unlike Unity, which composes a
        /// rotation and reports eulerAngles within 0 to 360.
        /// </summary>
        public void Rotate(float x, float y, float z) { eulerAngles = eulerAngles + new Vector3(x, y, z); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Disabling calls nothing here, unlike Unity, which sends OnDisable.
                if (value && awoken && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName, 0).Invoke(this, null));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
