// Stand-in for the Unity engine: objects, game objects, components and behaviours, with cloning,
// destruction and the message calls that the engine makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's flags are declared here: HideInInspector, DontSaveInBuild,
    /// DontUnloadUnusedAsset and HideAndDontSave are missing, although DontSave keeps Unity's
    /// combined value of 52.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52 }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        string m_Name = "";
        internal bool destroyed;
        internal bool pendingDestroy;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public HideFlags hideFlags { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent, true);

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            obj.pendingDestroy = true;
            Host.toDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        /// <summary>
        /// Only components are collected, so asking for typeof(GameObject) gives an empty array
        /// here, while Unity returns the active game objects themselves.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) =>
            Host.objects.OfType<GameObject>().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        internal int scene;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            scene = Host.SceneForNewObjects;
            Host.objects.Add(this);
            m_Transform = new Transform();
            m_Transform.Attach(this);
            components.Add(m_Transform);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            var wereActive = Host.Tree(transform, false).ToArray();
            m_Active = value;
            if (wereActive.Length == 0 && activeInHierarchy) Host.Activate(this);
            else Host.Deactivate(wereActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            Component c = Host.Create(type);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy) Host.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();

        /// <summary>
        /// The whole name is compared, so a name containing '/' matches only an object literally
        /// named that way; Unity treats '/' as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Host.objects.OfType<GameObject>().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        /// <summary>
        /// A message that no component handles is skipped silently here; Unity's default
        /// RequireReceiver option logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                Host.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        GameObject m_GameObject;
        internal virtual void Attach(GameObject go) { m_GameObject = go; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public Component GetComponentInChildren(Type type) => Host.Tree(transform, false).Select(t => t.gameObject.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => Host.Tree(transform, false).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null && t.gameObject.activeInHierarchy) return (T)(object)c;
            }
            return default;
        }
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !(this is MonoBehaviour mb) || !mb.awoken) return;
                Host.Call(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
        internal bool enabledRaw { set => m_Enabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    /// <summary>The engine's part: object registry, message calls, cloning, destruction.</summary>
    public static partial class Host
    {
        internal static readonly List<Object> objects = new List<Object>();
        internal static readonly List<Object> toDestroy = new List<Object>();

        internal static Component Create(Type type)
        {
            // Field initializers hold when there is a parameterless constructor, as in the engine.
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var c = (Component)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type));
            if (c is Behaviour behaviour) behaviour.enabledRaw = true; // a new component is enabled
            // The serializer gives every serialized UnityEvent field an empty event.
            foreach (var f in Fields(type))
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && Serialized(f) && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            objects.Add(c);
            return c;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly == typeof(Host).Assembly);

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name; an exception inside it is logged and the frame goes on.</summary>
        internal static void Call(Component c, string name, object arg)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
                m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static IEnumerable<Transform> Tree(Transform root, bool includeInactive)
        {
            if (root == null || (!includeInactive && !root.gameObject.activeInHierarchy)) yield break;
            yield return root;
            foreach (var child in root.children.ToArray())
                foreach (var t in Tree(child, includeInactive)) yield return t;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(c, "Awake", null); }
            if (mb.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var t in Tree(go.transform, false).ToArray())
                foreach (var c in t.gameObject.components.ToArray())
                    if (t.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Deactivate(IEnumerable<Transform> wereActive)
        {
            foreach (var t in wereActive)
                foreach (var c in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (c.awoken && c.enabled) Call(c, "OnDisable", null);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                Deactivate(Tree(go.transform, false).ToArray());
                foreach (var t in Tree(go.transform, true).Reverse().ToArray())
                {
                    foreach (var c in t.gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken) Call(c, "OnDestroy", null);
                        c.destroyed = true;
                        objects.Remove(c);
                    }
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.SetParentRaw(null);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable", null);
                    Call(c, "OnDestroy", null);
                }
                // A Transform is removed here like any other component; Unity refuses to destroy a
                // Transform component and logs an error instead.
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
            objects.Remove(obj);
        }

        /// <summary>Clones a game object with its children and components; references inside the
        /// cloned hierarchy are pointed at the clone's parts, other references are kept.</summary>
        internal static T Clone<T>(T original, Transform parent, bool keepLocal) where T : Object
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), original);
                return (T)copy;
            }
            GameObject srcRoot = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var cloneRoot = CloneTree(srcRoot, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform))
                    foreach (var f in Fields(sc.GetType()))
                        if (Serialized(f) && f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Behaviour) && f.DeclaringType != typeof(MonoBehaviour))
                            f.SetValue(pair.Value, Remap(f.GetValue(sc), map));
            var tr = cloneRoot.transform;
            if (keepLocal)
            {
                tr.SetParentRaw(parent);
                tr.localPosition = srcRoot.transform.localPosition;
                tr.localRotation = srcRoot.transform.localRotation;
                tr.localScale = srcRoot.transform.localScale;
            }
            else
            {
                tr.localPosition = srcRoot.transform.position;
                tr.localRotation = srcRoot.transform.rotation;
                tr.localScale = srcRoot.transform.lossyScale;
            }
            if (cloneRoot.activeInHierarchy) Activate(cloneRoot);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(map.Count == 0 ? src.name + "(Clone)" : src.name) { tag = src.tag, hideFlags = src.hideFlags };
            go.m_Active = src.m_Active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var cc = Create(c.GetType());
                cc.Attach(go);
                go.components.Add(cc);
                if (c is Behaviour b) ((Behaviour)cc).enabledRaw = b.enabled;
                map[c] = cc;
            }
            foreach (var child in src.transform.children.ToArray())
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var e in l) list.Add(Remap(e, map));
                    return list;
                // Any other value, including an instance of a plain serializable class, is shared
                // by reference between the original and the clone, and Object references inside it
                // are not remapped. Unity's serializer copies such nested objects by value.
                default: return value;
            }
        }
    }
}
