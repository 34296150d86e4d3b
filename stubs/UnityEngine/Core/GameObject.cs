// Stand-in for the Unity engine: GameObject (components, activation, tags, lookup). Not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        string m_Tag = "Untagged";
        string m_GoName = "New Game Object";

        public GameObject() : this(null, null) { }
        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            if (name != null) m_GoName = name;
            m_Transform = (Transform)Lifecycle.CreateComponent(this, typeof(Transform));
            m_Components.Add(m_Transform);
            if (components != null)
                foreach (var t in components) AddComponent(t);
        }

        internal override string GetNameInternal() => m_GoName;
        internal override void SetNameInternal(string value) => m_GoName = value ?? "";
        internal override bool IsAsset => m_Transform == null ? m_AssetFlag : m_Transform.root.m_GameObject.m_AssetFlag;

        public Transform transform => m_Transform;
        public GameObject gameObject => this;

        public string tag
        {
            get => m_Tag;
            // Any string is accepted, and null becomes "Untagged"; Unity instead throws a
            // UnityException when the tag is not defined in its tag manager.
            set => m_Tag = value ?? "Untagged";
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        /// <summary>
        /// Any int is stored in this stub, unlike Unity, which rejects layers outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer { get; set; }

        // ---- activation ----

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive) Lifecycle.HierarchyActiveChanged(this, isActive);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed || componentType == null) return null;
            if (componentType.IsAbstract || componentType.IsInterface || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: '" + componentType.Name + "' is not a component type that can be added.");
                return null;
            }
            if (componentType == typeof(Transform)) return null;
            if (componentType == typeof(RectTransform))
                return m_Transform as RectTransform ?? ReplaceTransformWithRect();
            foreach (var req in RequiredComponents(componentType))
                if (GetComponent(req) == null) AddComponent(req);
            var c = Lifecycle.CreateComponent(this, componentType);
            m_Components.Add(c);
            Lifecycle.ComponentAdded(c);
            return c;
        }

        // A RectTransform takes the place of the plain Transform, keeping its place in the hierarchy.
        RectTransform ReplaceTransformWithRect()
        {
            var old = m_Transform;
            var rt = (RectTransform)Lifecycle.CreateComponent(this, typeof(RectTransform));
            rt.CopyLocalFrom(old);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
            old.m_Children.Clear();
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.DestroyInternal();
            return rt;
        }

        static readonly Dictionary<Type, List<Type>> s_Required = new Dictionary<Type, List<Type>>();

        // [RequireComponent] read by name, so it works with whatever fields the attribute has.
        static List<Type> RequiredComponents(Type t)
        {
            if (s_Required.TryGetValue(t, out var list)) return list;
            list = new List<Type>();
            for (var bt = t; bt != null && bt != typeof(Component); bt = bt.BaseType)
                foreach (var cad in CustomAttributeData.GetCustomAttributes(bt))
                {
                    if (cad.AttributeType.Name != "RequireComponent") continue;
                    foreach (var arg in cad.ConstructorArguments)
                        if (arg.Value is Type rt && rt != t && !list.Contains(rt)) list.Add(rt);
                }
            s_Required[t] = list;
            return list;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var c = FindInChildren(this, typeof(T), includeInactive);
            return c == null ? default : (T)(object)c;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive) => FindInChildren(this, type, includeInactive);

        static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return null;
            return FindBelow(go, type, includeInactive);
        }

        // Below a GameObject already known to qualify, only each child's own flag matters.
        static Component FindBelow(GameObject go, Type type, bool includeInactive)
        {
            foreach (var c in go.m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            foreach (var ch in go.m_Transform.m_Children)
            {
                if (!includeInactive && !ch.m_GameObject.m_ActiveSelf) continue;
                var r = FindBelow(ch.m_GameObject, type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results);
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            CollectBelow(go, includeInactive, results);
        }

        static void CollectBelow<T>(GameObject go, bool includeInactive, List<T> results)
        {
            foreach (var c in go.m_Components)
                if (c is T t && !c.m_Destroyed) results.Add(t);
            foreach (var ch in go.m_Transform.m_Children)
                if (includeInactive || ch.m_GameObject.m_ActiveSelf) CollectBelow(ch.m_GameObject, includeInactive, results);
        }

        // Like Unity here, only active GameObjects are searched.
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is T r && !c.m_Destroyed) return r;
            }
            return default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is T r && !c.m_Destroyed) list.Add(r);
            }
            return list.ToArray();
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var go in Registry.Live<GameObject>())
                    if (go.m_Transform.m_Parent == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        if (parts.Length == 1) return go;
                        var t = go.m_Transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var go in Registry.Live<GameObject>())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // Sends a message (by name, any access level, 0 or 1 parameter) to every behaviour here.
        // As in Unity, trigger and collision messages reach disabled behaviours too.
        internal void SendMessageToComponents(string method, object arg)
        {
            if (m_Destroyed || IsAsset) return;
            foreach (var c in m_Components.ToArray())
                if (c is Behaviour b && !b.m_Destroyed)
                    Messages.Send(b, method, arg);
        }
    }
}
