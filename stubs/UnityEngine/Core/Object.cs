// Stand-in for the Unity engine: Object (identity, null semantics, Destroy, Instantiate, Find). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID;
        internal bool m_Destroyed;
        internal bool m_AssetFlag;
        string m_Name = "";

        public Object()
        {
            m_InstanceID = NextId();
            Registry.Add(this);
        }

        /// <summary>
        /// IDs here are always positive and go up by one per object. Unity gives objects made at
        /// run time negative instance IDs.
        /// </summary>
        internal static int NextId() => ++s_NextId;

        public string name
        {
            get => GetNameInternal();
            set => SetNameInternal(value);
        }

        internal virtual string GetNameInternal() => m_Name;
        internal virtual void SetNameInternal(string value) => m_Name = value ?? "";

        public int GetInstanceID() => m_InstanceID;

        // True for prefab assets and their parts: they take no messages and are not found.
        internal virtual bool IsAsset => m_AssetFlag;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        /// <summary>
        /// Equals compares references only, so here a destroyed object equals neither null nor
        /// another destroyed object. Unity's Equals follows the == rules and treats destroyed
        /// objects as null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => m_InstanceID;
        public override string ToString() => (IsNull(this) ? "null" : name) + " (" + GetType().FullName + ")";

        // ---- destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (obj.IsAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            Lifecycle.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (obj.IsAsset && !allowDestroyingAssets)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            Lifecycle.DestroyNow(obj);
        }

        // Called by Lifecycle when the object goes away; GameObject and Component override it.
        internal virtual void DestroyInternal()
        {
            m_Destroyed = true;
            Registry.Remove(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here a child GameObject, or a component on one, marks its root to be kept. Unity
            // keeps only root GameObjects and components on them, and gives a warning for any
            // other target.
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // ---- instantiate ----

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, false, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, position, rotation);

        // Shallow copy for plain objects (meshes, materials...); Cloner fixes the copy up.
        internal Object ShallowCloneInternal() => (Object)MemberwiseClone();

        // ---- find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in Registry.Live<T>())
                if (IsFindable(o)) return o;
            return null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Registry.Live(type))
                if (IsFindable(o)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Registry.Live<T>())
                if (IsFindable(o)) list.Add(o);
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var o in Registry.Live(type))
                if (IsFindable(o)) list.Add(o);
            return list.ToArray();
        }

        // Like Unity, Find* skips objects of inactive GameObjects.
        static bool IsFindable(Object o)
        {
            if (o is GameObject go) return go.activeInHierarchy;
            if (o is Component c) return c.gameObject.activeInHierarchy;
            return true;
        }

        // Every live (not destroyed) object of a type, inactive ones included, prefab assets not.
        internal static IEnumerable<T> LiveObjects<T>() where T : class => Registry.Live<T>();
    }

    // Live objects by exact type, so that a query for one base type only walks the types under it.
    internal static class Registry
    {
        static readonly Dictionary<Type, HashSet<Object>> s_ByType = new Dictionary<Type, HashSet<Object>>();
        static readonly Dictionary<Type, List<HashSet<Object>>> s_Assignable = new Dictionary<Type, List<HashSet<Object>>>();

        internal static void Add(Object o)
        {
            var t = o.GetType();
            if (!s_ByType.TryGetValue(t, out var set))
            {
                set = new HashSet<Object>();
                s_ByType.Add(t, set);
                s_Assignable.Clear();
            }
            set.Add(o);
        }

        internal static void Remove(Object o)
        {
            if (s_ByType.TryGetValue(o.GetType(), out var set)) set.Remove(o);
        }

        static List<HashSet<Object>> SetsFor(Type t)
        {
            if (!s_Assignable.TryGetValue(t, out var sets))
            {
                sets = new List<HashSet<Object>>();
                foreach (var kv in s_ByType)
                    if (t.IsAssignableFrom(kv.Key)) sets.Add(kv.Value);
                s_Assignable.Add(t, sets);
            }
            return sets;
        }

        // Stand-in only: the objects left after a reset, in the order they were made, in new sets,
        // so what is found next is found in the order it is made, whatever came before.
        internal static void Reset()
        {
            var live = All();
            live.Sort((a, b) => a.m_InstanceID.CompareTo(b.m_InstanceID));
            s_ByType.Clear();
            s_Assignable.Clear();
            foreach (var o in live) Add(o);
        }

        // A snapshot, so callers may create and destroy objects while they walk it.
        internal static List<T> Live<T>() where T : class
        {
            var list = new List<T>();
            foreach (var set in SetsFor(typeof(T)))
                foreach (var o in set)
                    if (!o.m_Destroyed && !o.IsAsset) list.Add((T)(object)o);
            return list;
        }

        internal static List<Object> Live(Type type)
        {
            var list = new List<Object>();
            foreach (var set in SetsFor(type))
                foreach (var o in set)
                    if (!o.m_Destroyed && !o.IsAsset) list.Add(o);
            return list;
        }

        internal static List<Object> All()
        {
            var list = new List<Object>();
            foreach (var set in s_ByType.Values) list.AddRange(set);
            return list;
        }
    }
}
