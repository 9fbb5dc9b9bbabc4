// Stands in for Unity's object model: Object (with Unity's null), GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, and the small asset, attribute and enum types the game names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each Object gets a counter-based id and a destroyed flag, and its ==, Equals and bool
    /// conversion treat a destroyed object as equal to null. A GameObject keeps its components in a
    /// list that starts with its Transform. Transforms link parents and children, and scene roots
    /// live in Engine.roots. Adding a component, enabling a behaviour, activating an object and
    /// reparenting all call into Engine so lifecycle messages follow. Destroy only queues the
    /// object, and Engine removes it later in the frame.
    /// </summary>
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string m_name = "";
        internal bool destroyed, destroyQueued;

        public virtual string name { get => m_name; set => m_name = value; }
        public int GetInstanceID() => id;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);
        public static Object Instantiate(Object original) => Cloner.Instantiate(original);
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.All(false).SelectMany(g => g.components).OfType<T>().ToArray();
        public static void DontDestroyOnLoad(Object obj)
        {
            var t = (obj as GameObject)?.transform ?? (obj as Component)?.transform;
            while (t != null && t.parentT != null) t = t.parentT;
            if (t != null) t.gameObject.kept = true;
        }

        internal Object CopyAsset()
        {
            var c = (Object)MemberwiseClone();
            c.id = ++lastId;
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, kept, m_Active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            Attach(transform = new Transform());
            if (inScene) Engine.roots.Add(transform);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any string is compared as it is in this stub, whereas Unity reports an error for a tag
        /// that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) SwapToRect();
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.OnAdded();
            Engine.Refresh(c);
            return c;
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        // Gives the object a RectTransform in place of its Transform, keeping its place in the tree.
        internal void SwapToRect()
        {
            var old = transform;
            var rt = new RectTransform { parentT = old.parentT, m_LocalPosition = old.m_LocalPosition, m_LocalScale = old.m_LocalScale };
            rt.gameObject = this;
            var siblings = old.Siblings;
            if (siblings != null) siblings[siblings.IndexOf(old)] = rt;
            foreach (var c in old.children) { c.parentT = rt; rt.children.Add(c); }
            components[components.IndexOf(old)] = rt;
            transform = rt;
            old.destroyed = true;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();

        // This object and its descendants, depth-first, self first; inactive ones only when asked.
        internal List<GameObject> Tree(bool includeInactive)
        {
            var list = new List<GameObject>();
            if (includeInactive || activeInHierarchy) Collect(list, includeInactive);
            return list;
        }
        internal void Collect(List<GameObject> list, bool includeInactive)
        {
            if (!includeInactive && !m_Active) return;
            list.Add(this);
            foreach (var c in transform.children.ToArray()) c.gameObject.Collect(list, includeInactive);
        }

        /// <summary>
        /// Only an exact name among active objects matches here, whereas Unity also reads a name
        /// containing '/' as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.All(false).FirstOrDefault(g => g.name == name);

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            if (activeInHierarchy)
                foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) Engine.Send(mb, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }
        internal List<Transform> Siblings => parentT != null ? parentT.children : gameObject.inScene ? Engine.roots : null;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null;
            Vector3 pos = position, scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            Siblings?.Remove(this);
            parentT = p;
            Siblings?.Add(this);
            if (worldPositionStays)
            {
                m_LocalScale = p == null ? scale : Vector3.Unscale(scale, p.lossyScale);
                position = pos;
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.RefreshTree(gameObject);
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        internal Vector3 lossyScale => parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);
        public Vector3 position
        {
            get => parentT == null ? m_LocalPosition : parentT.position + Vector3.Scale(parentT.lossyScale, m_LocalPosition);
            set => m_LocalPosition = parentT == null ? value : Vector3.Unscale(value - parentT.position, parentT.lossyScale);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public Transform FindChild(string path) => Find(path);
        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (s == null) return;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
    }

    // The pivot is the centre: anchoredPosition is the local x/y and sizeDelta the full size.
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta;
        internal RectTransform() { }

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 anchoredPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
        // Full-stretch anchors: the offsets are the edges' distances from the parent's edges.
        public Vector2 offsetMin { set => Stretch(value, anchoredPosition + (sizeDelta - ParentSize) * 0.5f); }
        /// <summary>
        /// Both offsets are write-only here and always assume anchors stretched over the parent
        /// with a centre pivot. Unity's offsets can be read and follow the rect's real anchors and
        /// pivot.
        /// </summary>
        public Vector2 offsetMax { set => Stretch(anchoredPosition - (sizeDelta - ParentSize) * 0.5f, value); }
        Vector2 ParentSize => parentT is RectTransform p ? p.sizeDelta : Vector2.zero;
        void Stretch(Vector2 min, Vector2 max)
        {
            sizeDelta = ParentSize + max - min;
            anchoredPosition = (min + max) * 0.5f;
        }

        // The rectangle on screen (canvases are screen-space, so world units are pixels).
        internal Rect ScreenRect
        {
            get
            {
                Vector3 p = position, s = lossyScale;
                float w = Math.Abs(m_SizeDelta.x * s.x), h = Math.Abs(m_SizeDelta.y * s.y);
                return new Rect(p.x - w / 2, p.y - h / 2, w, h);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// This stub always gives a zero-size box at the transform's position, whereas a Unity
        /// renderer's bounds enclose what it draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// The value is only stored; no animation state machine reads it, unlike Unity's Animator.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class ScriptableObject : Object { }
    public class AudioClip : Object { }
    public interface ILogger { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public enum SendMessageOptions { DontRequireReceiver }
    public enum TextAnchor { UpperLeft }
    public enum VerticalWrapMode { Truncate, Overflow }
}
