// Stands in for UnityEngine's Object, GameObject, Component, Behaviour and MonoBehaviour (object model, lifecycle, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed, destroyQueued;
        [NonSerialized] string objName = "";
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string value) => objName = value ?? "";
        internal static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) { if (!IsNull(obj)) Host.QueueDestroy(obj); }
        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent, false, null, null);
        public static T[] FindObjectsOfType<T>() where T : Object => Host.FindAll<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object { var l = Host.FindAll<T>(); return l.Count > 0 ? l[0] : null; }
        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool active = true, isAsset;
        /// <summary>
        /// Any string is kept as the tag here, while Unity throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity only accepts layers from 0 to 31.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, false, components) { }
        internal GameObject(string name, bool asset, Type[] components)
        {
            this.name = name;
            isAsset = asset;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this; comps.Add(tr);
            if (!asset) Host.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && !isAsset && (tr.parent == null || tr.parent.go.activeInHierarchy);
        internal bool ActiveChain => active && (tr.parent == null || tr.parent.go.ActiveChain);
        internal bool Live => !destroyed && !isAsset;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was && !now) Host.DeactivateTree(this);
            else if (!was && now) Host.ActivateTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) { if (!(tr is RectTransform)) tr.ReplaceWith(new RectTransform()); return tr; }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t && !c.destroyed) l.Add(t); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            if (includeInactive || ActiveChain) Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> l, bool inactive)
        {
            foreach (var c in g.comps) if (c is T t && !c.destroyed) l.Add(t);
            foreach (var ch in g.tr.children) if (inactive || ch.go.active) Collect(ch.go, l, inactive);
        }

        public void SendMessage(string methodName) => Host.Send(this, methodName, null, true);

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string p = name.TrimStart('/'); int i = p.IndexOf('/');
                var root = Find(i < 0 ? p : p.Substring(0, i));
                if (root == null || i < 0) return root;
                var t = root.tr.Find(p.Substring(i + 1));
                return t != null && t.go.activeInHierarchy ? t.go : null;
            }
            foreach (var g in Host.objects) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
        /// <summary>
        /// A tag that is not defined just gives an empty array here, while Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in Host.objects) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
            return l.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb) Host.EnabledChanged(mb);
            }
        }
        internal void SetEnabledSilently(bool value) => on = value;
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Host.FindMethod(GetType(), methodName, null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { null } : null);
            return Host.StartCoroutine(this, e);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in Host.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }

        public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Host.time + time });
    }

    // Object.Instantiate: copies a hierarchy with its components and their serialized fields, remapping inner references
    static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Instantiate<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                // Objects that are neither a GameObject nor a component are copied member by
                // member, so a list, array or other reference field is shared with the original,
                // while Unity copies their serialized data into the new object.
                var o = original.ShallowCopy();
                o.destroyQueued = false;
                o.name = original.name + "(Clone)";
                return (T)o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var g = CopyTree(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, a.GetType(), map, 0);
            g.name = src.name + "(Clone)";
            var t = g.tr;
            if (parent != null)
            {
                t.parentT = parent; parent.children.Add(t);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (worldStays) { t.position = src.tr.position; t.rotation = src.tr.rotation; }
            }
            else { t.position = pos ?? src.tr.position; t.rotation = rot ?? src.tr.rotation; }
            bool asset = parent != null && parent.go.isAsset;
            if (asset) Host.assets.Add(g); else Host.SetAsset(g, false);
            if (g.activeInHierarchy) Host.ActivateTree(g);
            return original is GameObject ? (T)(Object)g : (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, true, src.tr is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.active = src.active; g.tag = src.tag; g.layer = src.layer;
            map[src] = g; map[src.tr] = g.tr;
            g.tr.CopyLocal(src.tr);
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g; g.comps.Add(n); map[c] = n;
                if (c is Behaviour b) ((Behaviour)n).SetEnabledSilently(b.enabled);
                if (n is MonoBehaviour mb) Host.behaviours.Add(mb);
                pairs.Add((c, n));
            }
            foreach (var ch in src.tr.children)
            {
                var cg = CopyTree(ch.go, map, pairs);
                cg.tr.parentT = g.tr; g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            return IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the clone, while Unity's serializer gives a null array,
            // List or serializable-class field a new empty instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (depth > 7) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            // A dictionary reached here is copied entry by entry with its keys kept, while Unity's
            // serializer stores no dictionaries, so a Unity clone keeps whatever its constructor
            // set.
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map, depth);
                return nd;
            }
            if ((IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false)) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
