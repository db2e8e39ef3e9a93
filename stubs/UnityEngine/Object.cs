// Stand-in for the Unity engine (UnityEngine): the object model. Objects, components and
// transforms are kept in plain lists; Host.cs runs their scripts frame by frame. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objName = string.Empty;

        public virtual string name { get { return objName; } set { objName = value; } }

        // As in Unity, a destroyed Object compares equal to null.
        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) { return IsNull(a) && IsNull(b); }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// This stub destroys at once, so OnDisable and OnDestroy run inside the call and the
        /// object compares equal to null straight after; Unity delays Destroy until after the
        /// current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) { return; }
            if (obj is GameObject go) { go.DestroyObject(); }
            else if (obj is Component c) { c.gameObject.RemoveComponent(c); }
            else { obj.destroyed = true; }
        }

        // Scenes are never swapped here; Host.Clear ends every object alike.
        public static void DontDestroyOnLoad(Object obj) { }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) { throw new ArgumentException("The Object you want to instantiate is null."); }
            // Unity also instantiates a component, by copying its GameObject and returning the
            // copied component, and non-GameObject assets; this stub throws for anything but a
            // GameObject.
            if (!(original is GameObject go)) { throw new ArgumentException("Only GameObjects are instantiated here."); }
            return go.Clone();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original);
            Transform t = ((GameObject)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        internal bool inScene = true;   // false for an asset (prefab) kept out of the scene
        internal bool wasActive;        // activeInHierarchy as last told to its scripts

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Host.roots.Add(this);
            wasActive = !Host.loading;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return active && !destroyed && (p == null ? inScene : p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) { return; }
            active = value;
            Host.Refresh(this);
        }

        /// <summary>
        /// This stub matches the exact name only; Unity's Find also takes a path such as
        /// "Parent/Child".
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Host.roots.ToArray())
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
                {
                    if (t.gameObject.name == name) { return t.gameObject; }
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (wasActive && c is MonoBehaviour mb) { Host.Wake(mb); }
            return c;
        }

        private void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) { if (c is T t) { return t; } }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) { if (type.IsInstanceOfType(c)) { return c; } }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) { return; }
            foreach (Component c in go.components) { if (c is T t) { found.Add(t); } }
            foreach (Transform child in go.transform.children) { Collect(child.gameObject, includeInactive, found); }
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) { Host.Retire(mb, wasActive); }
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyObject()
        {
            if (destroyed) { return; }
            foreach (Transform child in transform.children.ToArray()) { child.gameObject.DestroyObject(); }
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb) { Host.Retire(mb, wasActive); }
                c.destroyed = true;
            }
            Transform p = transform.parent;
            if (p != null) { p.children.Remove(transform); }
            Host.roots.Remove(this);
            Host.assets.Remove(this);
            destroyed = true;
        }

        // Unity's Instantiate: the object is copied with its children and components, their
        // fields copied (references into the copied tree pointing at the copies), then the copies wake.
        internal GameObject Clone()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = Host.loading;
            Host.loading = true;
            GameObject copy = CopyTree(this, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component src && !(src is Transform)) { CopyFields(src, (Component)pair.Value, map); }
            }
            copy.name = name + "(Clone)";
            Host.loading = wasLoading;
            if (!wasLoading) { Host.Refresh(copy); }
            return copy;
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(src.name);
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.active = src.active;
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.rotation = src.transform.rotation;
            copy.transform.localScale = src.transform.localScale;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) { continue; }
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children)
            {
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // This stub copies every instance field, private and unserialized ones included,
                // and shares lists and arrays with the source. Unity's Instantiate copies only
                // serialized fields, gives the copy its own lists and arrays, and leaves the other
                // fields as the new instance starts them.
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(src);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) { v = mapped; }
                    f.SetValue(dst, v);
                }
            }
            if (src is Behaviour b) { ((Behaviour)dst).enabledField = b.enabledField; }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) { return; }
                enabledField = value;
                EnabledChanged();
            }
        }

        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        internal override void EnabledChanged()
        {
            if (awoken && go.wasActive) { Host.Send(this, enabled ? "OnEnable" : "OnDisable"); }
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        /// <summary>
        /// Unlike Unity, this stub stores rotation on each transform and never combines it with the
        /// parent's, and there is no localRotation; rotation and localScale never move the position
        /// of a child.
        /// </summary>
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        // World position: the parent's position plus the local position (no rotation or scale).
        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        // As in Unity, a new parent keeps the world position.
        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 world = position;
                if (parentT != null) { parentT.children.Remove(this); } else { Host.roots.Remove(go); }
                parentT = value;
                if (value != null) { value.children.Add(this); } else if (go.inScene) { Host.roots.Add(go); }
                position = world;
                Host.Refresh(go);
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
