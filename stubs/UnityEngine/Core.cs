// Stand-in of the Unity engine: objects, game objects, components and transforms.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        // Destroys at once: OnDisable runs, then the object compares == null.
        public static void Destroy(Object o)
        {
            // A Transform is only marked destroyed while its object lives on, where Unity refuses
            // to destroy a Transform and logs an error.
            if (Dead(o)) return;
            if (o is GameObject g) { Engine.Kill(g); g.transform.Link(null, false); }
            else if (o is Component c && !(c is Transform))
            {
                Engine.Off(c);
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.persistent = true;
        }

        // Copies a game object (or a component's object) with its components and children;
        // references inside the copy point into the copy.
        public static T Instantiate<T>(T original) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = Copy(src, null, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            foreach (var kv in map.ToList())
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            Engine.Refresh(root);
            return (T)map[original];
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, active = src.active };
            g.transform.Link(parent, false);
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform r) ((RectTransform)g.transform).sizeDelta = r.sizeDelta;
            foreach (var c in src.comps)
                if (!(c is Transform)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var ch in src.transform.children) Copy(ch.gameObject, g.transform, map);
            return g;
        }

        // Like Unity: scripts copy their public and [SerializeField] fields; engine widgets copy their
        // state. Events, delegates and other non-serialized values stay as the new instance made them.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var ft = f.FieldType;
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // Fields of other class types, even [Serializable] ones, keep the new
                    // instance's values, where Unity copies serializable classes into the clone.
                    if (!(ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray
                        || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) n.Add(Remap(e, map));
                return n;
            }
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, persistent;
        public Transform transform { get; }
        /// <summary>
        /// Any string is taken as a tag, where Unity throws for an undefined tag.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every game object gets a RectTransform, where Unity gives a new one a plain
            // Transform.
            transform = (Transform)Attach(new RectTransform());
            Engine.roots.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            if (c is MonoBehaviour b && Engine.loading) Engine.fresh.Add(b);
            return c;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type, true));
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        // Only objects active in the hierarchy are found, as in Unity.
        public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    // Plain transform: no rotation; the world position is the parent's plus the local one.
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 position
        {
            // Scale is ignored here, where Unity scales a child's offset by its parents' scale.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child named exactly so is found, so a path such as "a/b", which Unity
        /// follows down the hierarchy, finds nothing.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Link(p, worldPositionStays);
            Engine.Refresh(gameObject);
        }

        internal void Link(Transform p, bool keepWorld)
        {
            var pos = position;
            if (_parent != null) _parent.children.Remove(this); else Engine.roots.Remove(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this); else if (!gameObject.destroyed) Engine.roots.Add(gameObject);
            if (keepWorld) position = pos;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // This is the same as localPosition here, where Unity measures anchoredPosition from
            // the anchors rather than from the parent's pivot.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
