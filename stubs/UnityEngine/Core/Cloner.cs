// Stand-in for the Unity engine: what Instantiate does (clone a GameObject hierarchy, copy field
// values, point references into the hierarchy at the clones). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (Object.IsNull(parent)) parent = null;
            switch (original)
            {
                case GameObject go:
                    return CloneHierarchy(go, parent, worldStays, pos, rot, out _);
                case Component c:
                    CloneHierarchy(c.m_GameObject, parent, worldStays, pos, rot, out var map);
                    return (Object)map[c];
                default:
                    var copy = original.ShallowCloneInternal();
                    copy.m_InstanceID = Object.NextId();
                    copy.m_Destroyed = false;
                    copy.m_AssetFlag = false;
                    Registry.Add(copy);
                    copy.name = original.name + "(Clone)";
                    CopyFields(original, copy, new Context(new Dictionary<object, object>()));
                    return copy;
            }
        }

        static GameObject CloneHierarchy(GameObject original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            var pairs = new List<(Component from, Component to)>();
            var root = CloneObject(original, map, pairs);
            var ctx = new Context(map);
            foreach (var (from, to) in pairs) CopyFields(from, to, ctx);

            var rt = root.m_Transform;
            var ot = original.m_Transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            if (pos.HasValue)
            {
                rt.position = pos.Value;
                rt.rotation = rot ?? Quaternion.identity;
            }
            else if (parent != null && worldStays)
            {
                rt.position = ot.position;
                rt.rotation = ot.rotation;
                rt.m_LocalScale = Transform.Div(ot.lossyScale, parent.lossyScale);
            }
            root.name = original.name + "(Clone)";
            if (root.activeInHierarchy) Lifecycle.HierarchyActiveChanged(root, true);
            return root;
        }

        // New GameObjects and components for the hierarchy, with no messages yet.
        static GameObject CloneObject(GameObject o, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(o.name);
            g.m_ActiveSelf = o.m_ActiveSelf;
            g.tag = o.tag;
            g.layer = o.layer;
            if (o.m_Transform is RectTransform ort)
                ((RectTransform)g.AddComponent(typeof(RectTransform))).CopyRectFrom(ort);
            g.m_Transform.CopyLocalFrom(o.m_Transform);
            map[o] = g;
            map[o.m_Transform] = g.m_Transform;
            foreach (var c in o.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var cc = Lifecycle.CreateComponent(g, c.GetType());
                g.m_Components.Add(cc);
                if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (var ch in o.m_Transform.m_Children)
            {
                var cg = CloneObject(ch.m_GameObject, map, pairs);
                cg.m_Transform.m_Parent = g.m_Transform;
                g.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return g;
        }

        // ---- field copying ----

        sealed class Context
        {
            internal readonly Dictionary<object, object> Map;
            internal readonly Dictionary<object, object> Memo = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            internal Context(Dictionary<object, object> map) { Map = map; }
        }

        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly HashSet<Type> s_CoreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour),
            typeof(GameObject), typeof(Transform), typeof(RectTransform),
        };
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_HasRefs = new Dictionary<Type, bool>();

        // Engine types keep all their state; game types copy what Unity serializes (public or
        // [SerializeField], not [NonSerialized] or readonly, of a serializable type) plus any field
        // the host set with SerializedFields.Set.
        static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (s_CoreTypes.Contains(t)) continue;
                bool engine = t.Assembly == s_Engine;
                foreach (var f in t.GetFields(flags))
                    if (engine || IsSerialized(f)) list.Add(f);
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !HasAttribute(f, "SerializeField")) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        static bool HasAttribute(MemberInfo m, string name)
        {
            foreach (var cad in m.CustomAttributes)
                if (cad.AttributeType.Name == name || cad.AttributeType.Name == name + "Attribute") return true;
            return false;
        }

        static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || t.Assembly == s_Engine) return true;
            if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], 1);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (IsFramework(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static readonly ConditionalWeakTable<object, HashSet<FieldInfo>> s_HostSet = new ConditionalWeakTable<object, HashSet<FieldInfo>>();

        internal static void NoteHostSet(object target, FieldInfo f)
        {
            s_HostSet.GetOrCreateValue(target).Add(f);
        }

        static void CopyFields(object from, object to, Context ctx)
        {
            foreach (var f in FieldsOf(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), ctx));
            // Fields set through SerializedFields.Set are copied even when Unity would not
            // serialize them; in a Unity clone such a field would start at its default.
            if (s_HostSet.TryGetValue(from, out var extra))
                foreach (var f in extra)
                    if (f.DeclaringType.IsInstanceOfType(to)) f.SetValue(to, CopyValue(f.GetValue(from), ctx));
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopyValue(object v, Context ctx)
        {
            if (v == null) return null;
            if (v is Object o) return ctx.Map.TryGetValue(o, out var m) ? m : o;
            if (v is Delegate d) return Repoint(d, ctx);
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Type) return v;
            if (t.IsValueType)
            {
                if (!HasRefs(t)) return v;
                var box = s_MemberwiseClone.Invoke(v, null);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.FieldType.IsPrimitive) f.SetValue(box, CopyValue(f.GetValue(v), ctx));
                return box;
            }
            // Copies already made in this clone are reused, so an object shared by two fields
            // stays shared and cycles end. Unity's serializer stores a [Serializable] class by
            // value at each field, so in a Unity clone those two fields get separate copies.
            if (ctx.Memo.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                ctx.Memo[v] = na;
                if (et.IsPrimitive || et.IsEnum || et == typeof(string)) Array.Copy(a, na, a.Length);
                else for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), ctx), i);
                return na;
            }
            if (t.IsGenericType)
            {
                var def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    var src = (IList)v;
                    var nl = (IList)Activator.CreateInstance(t, src.Count);
                    ctx.Memo[v] = nl;
                    foreach (var item in src) nl.Add(CopyValue(item, ctx));
                    return nl;
                }
                if (def == typeof(Dictionary<,>))
                {
                    var src = (IDictionary)v;
                    var nd = (IDictionary)Activator.CreateInstance(t);
                    ctx.Memo[v] = nd;
                    foreach (DictionaryEntry e in src) nd[CopyValue(e.Key, ctx)] = CopyValue(e.Value, ctx);
                    return nd;
                }
                if (def == typeof(HashSet<>))
                {
                    var ns = Activator.CreateInstance(t);
                    ctx.Memo[v] = ns;
                    var add = t.GetMethod("Add");
                    foreach (var item in (IEnumerable)v) add.Invoke(ns, new[] { CopyValue(item, ctx) });
                    return ns;
                }
            }
            bool deep = t.Assembly == s_Engine || (!IsFramework(t) && t.IsDefined(typeof(SerializableAttribute), false));
            if (!deep) return v;
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            ctx.Memo[v] = copy;
            CopyFields(v, copy, ctx);
            return copy;
        }

        // A call on an object of the copied hierarchy goes to its copy.
        static Delegate Repoint(Delegate d, Context ctx)
        {
            Delegate result = null;
            foreach (var call in d.GetInvocationList())
                result = Delegate.Combine(result, call.Target is Object o && ctx.Map.TryGetValue(o, out var m)
                    ? Delegate.CreateDelegate(call.GetType(), m, call.Method) : call);
            return result;
        }

        // As Unity's serializer does for a new component: a serialized field of a game script is
        // never null (strings empty, arrays and lists empty, [Serializable] classes and UnityEvents
        // made), down to Unity's depth limit.
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7 || target.GetType().Assembly == s_Engine) return;
            foreach (var f in FieldsOf(target.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(target) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                object v;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) v = Activator.CreateInstance(t, true);
                else continue;
                f.SetValue(target, v);
                if (!t.IsArray && t != typeof(string) && !t.IsGenericType) FillSerializedDefaults(v, depth + 1);
            }
        }

        static bool IsFramework(Type t)
        {
            var n = t.Assembly.GetName().Name ?? "";
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System", StringComparison.Ordinal) || n == "netstandard" || n == "mscorlib";
        }

        static bool HasRefs(Type t)
        {
            if (s_HasRefs.TryGetValue(t, out var r)) return r;
            s_HasRefs[t] = false;
            r = false;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum) continue;
                if (!ft.IsValueType || HasRefs(ft)) { r = true; break; }
            }
            s_HasRefs[t] = r;
            return r;
        }
    }
}
