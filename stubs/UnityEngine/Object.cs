// Stand-in for the Unity engine: the base object (name, identity, "destroyed equals null", Destroy,
// Instantiate, FindObjectOfType) and ScriptableObject. Live objects are kept in one list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        static readonly List<(Object obj, float at)> pending = new List<(Object, float)>();
        static int lastId;
        int id = --lastId;
        string objectName = "";
        internal bool destroyed;

        public HideFlags hideFlags { get; set; }

        public Object() { live.Add(this); }

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        // Unity's null: a destroyed object compares equal to null.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            if (x is null || y is null) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => exists != null;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) pending.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        // Runs the Destroy calls that are due (end of frame).
        internal static void ProcessDestroys()
        {
            var due = pending.Where(p => p.at <= Time.time).ToList();
            pending.RemoveAll(p => p.at <= Time.time);
            foreach (var p in due) DestroyNow(p.obj);
            if (live.Any(o => o.destroyed)) live.RemoveAll(o => o.destroyed);
            MonoBehaviour.all.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Transform) EngineLog.Error("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        // Live objects of a type; components only on active objects unless asked (Unity's FindObjectsOfType).
        internal static IEnumerable<T> Live<T>(bool includeInactive)
        {
            foreach (var o in live.ToArray())
            {
                if (o.destroyed || !(o is T t)) continue;
                if (!includeInactive && o is Component c && !(c.go?.activeInHierarchy ?? false)) continue;
                if (!includeInactive && o is GameObject g && !g.activeInHierarchy) continue;
                yield return t;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => Live<T>(false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Live<T>(false).ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Live<T>(includeInactive).ToArray();
        public static Object[] FindObjectsOfType(Type type) => Live<Object>(false).Where(type.IsInstanceOfType).ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

        // A copy of a plain object (material, mesh, asset): every field copied, a new identity.
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = --lastId;
            live.Add(copy);
            return copy;
        }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = GameObject.CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            Transform t = clone.transform;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null || worldPositionStays) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            clone.Wake();
            return map.TryGetValue(original, out var result) ? result : clone;
        }

        // Copies what Unity serializes: public fields, and every field of the engine's own components;
        // references into the copied tree point at the copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields marked SerializeField are skipped here, though Unity's
                    // Instantiate copies them; a public List field ends up shared with the
                    // original, where Unity's serialization gives the copy its own list; and a
                    // public Dictionary is copied across here, though Unity does not serialize it
                    // and leaves the copy's field as its initializer set it. Only arrays get their
                    // own shallow copy.
                    if (f.IsNotSerialized || !(f.IsPublic || type.Namespace?.StartsWith("UnityEngine") == true)) continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) value = mapped;
                    else if (value is Array a) value = a.Clone();
                    f.SetValue(to, value);
                }
            if (from is Behaviour b) ((Behaviour)to).enabledSelf = b.enabledSelf;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(o, "Awake");
            Messages.Call(o, "OnEnable");
            return o;
        }
    }

    public class UnityException : Exception { }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrderAttribute : Attribute
    {
        public int order { get; }
        public DefaultExecutionOrderAttribute(int order) { this.order = order; }
    }

    // A component that needs others: AddComponent adds them first (Unity's RequireComponent).
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    // The engine's own log (errors and exceptions from scripts): printed on standard error.
    internal static class EngineLog
    {
        public static void Error(string message) => Console.Error.WriteLine("[engine] " + message);
        public static void Exception(Exception e) => Console.Error.WriteLine("[engine] " + (e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e));
    }
}
