// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour (components,
// activation, Awake/OnEnable/OnDisable/OnDestroy found by name, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        internal int sceneHandle = SceneManagement.SceneManager.ActiveHandle;

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), false, false);
            foreach (var type in components) if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public SceneManagement.Scene scene => new SceneManagement.Scene(transform.root.gameObject.sceneHandle);
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Propagate(!was);
        }

        // Runs OnEnable (and a first Awake) or OnDisable here and down the children that are active themselves.
        internal void Propagate(bool on)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (on) b.Wake();
                    else if (b.awoken && b.enabledSelf) Messages.Call(b, "OnDisable");
                }
            foreach (var child in transform.children.ToArray()) if (child.gameObject.active) child.gameObject.Propagate(on);
        }

        // Awake and OnEnable for every component of the active part of a new (cloned) tree.
        internal void Wake() { if (activeInHierarchy) Propagate(true); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// Adding typeof(Transform) here puts a second Transform after the first; Unity refuses to
        /// add a Transform to an object that already has one.
        /// </summary>
        public Component AddComponent(Type componentType) => Add(componentType, true);

        // Adds a component (and first those it requires); a new script wakes if the object is active.
        internal Component Add(Type type, bool wake, bool required = true)
        {
            if (required)
                foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var need in new[] { r.m_Type0, r.m_Type1 })
                        if (need != null && GetComponent(need) == null) Add(need, wake);
            if (type == typeof(RectTransform) && components.Count > 0) return ((Transform)components[0]).MakeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                MonoBehaviour.all.Add(b);
                if (wake && activeInHierarchy) b.Wake();
            }
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => Tree(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent(typeof(T));
                    if (c != null) return (T)(object)c;
                }
            return default;
        }

        // This object and its descendants, depth first; inactive ones only when asked.
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        /// <summary>
        /// Only an exact name matches here, so a name with '/' finds only an object named that way;
        /// Unity treats a '/' in the name as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Live<GameObject>(false).FirstOrDefault(g => g.name == name);
        /// <summary>
        /// Any tag string is compared as it stands in both tag searches, so an unknown tag gives no
        /// objects; Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live<GameObject>(false).Where(g => g.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => Live<GameObject>(false).FirstOrDefault(g => g.tag == tag);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a bounds box of the primitive's size is set on the mesh here; Unity's
            // primitives come with full geometry.
            var mesh = new Mesh { name = type.ToString() };
            Vector3 size = type == PrimitiveType.Quad ? new Vector3(1f, 1f, 0f) : type == PrimitiveType.Plane ? new Vector3(10f, 0f, 10f)
                : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? new Vector3(1f, 2f, 1f) : Vector3.one;
            mesh.bounds = new Bounds(Vector3.zero, size);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = Material.Default;
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                case PrimitiveType.Capsule: case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break;
            }
            return go;
        }

        // A tree of new objects with new components of the same types (fields are copied by Instantiate).
        internal static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            if (from is RectTransform) to = to.MakeRect();
            to.CopyLocal(from);
            map[from] = to;
            foreach (var c in source.components.Skip(1)) if (!c.destroyed) map[c] = copy.Add(c.GetType(), false, false);
            foreach (var child in from.children.ToArray())
                CopyTree(child.gameObject, map).transform.SetParent(to, false);
            return copy;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            if (activeInHierarchy) Propagate(false);
            transform.Detach();
            Kill();
        }

        void Kill()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.Kill();
            foreach (var c in components.ToArray().Reverse())
            {
                if (c is MonoBehaviour b && b.awoken) Messages.Call(b, "OnDestroy");
                c.destroyed = true;
            }
            destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go?.name;
        internal override void SetName(string value) => go.name = value;
        public bool CompareTag(string tag) => go.tag == tag;

        public T GetComponent<T>() => go.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);

        internal void DestroyComponent()
        {
            if (this is MonoBehaviour b && b.awoken)
            {
                if (b.enabledSelf && go.activeInHierarchy) Messages.Call(b, "OnDisable");
                Messages.Call(b, "OnDestroy");
            }
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (this is MonoBehaviour b && b.awoken && go.activeInHierarchy) Messages.Call(b, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => enabledSelf && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal bool awoken, started;

        // First activation runs Awake; every activation of an enabled script runs OnEnable.
        internal void Wake()
        {
            if (!awoken) { awoken = true; Messages.Call(this, "Awake"); }
            if (enabledSelf && !destroyed) Messages.Call(this, "OnEnable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                EngineLog.Error("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    }

    // Unity's messages: instance methods found by name on the script's class or its bases.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (found.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return found[(type, name)] = m;
        }

        // Calls the message; an exception is logged and the frame goes on, as in Unity. A Start that
        // returns IEnumerator runs as a coroutine.
        internal static void Call(Object target, string name)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour b) b.StartCoroutine(routine);
            }
            catch (Exception e) { EngineLog.Exception(e); }
        }
    }
}
