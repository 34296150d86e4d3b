// Stand-in for the Unity engine: sets serialized fields the way scene and prefab loading does
// (stand-in only, for the host and the tests). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public static class SerializedFields
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static FieldInfo FindField(object target, string field)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Flags);
                if (f != null) return f;
            }
            throw new MissingFieldException(target.GetType().FullName, field);
        }

        // Sets a field of any access level up the class chain. Values are converted where a scene
        // would hold them another way: numbers, enums, arrays and lists of another element type,
        // a GameObject for a component field (its component of that type) and the reverse.
        public static void Set(object target, string field, object value)
        {
            var f = FindField(target, field);
            f.SetValue(target, Convert(value, f.FieldType, target.GetType().Name + "." + field));
            Cloner.NoteHostSet(target, f);
        }

        public static object Get(object target, string field) => FindField(target, field).GetValue(target);

        public static T Get<T>(object target, string field) => (T)Get(target, field);

        static object Convert(object value, Type to, string what)
        {
            if (value == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
            if (to.IsInstanceOfType(value)) return value;
            if (to.IsEnum)
                return value is string s ? Enum.Parse(to, s) : Enum.ToObject(to, value);
            if ((to.IsPrimitive || to == typeof(string) || to == typeof(decimal)) && value is IConvertible)
                return System.Convert.ChangeType(value, to, CultureInfo.InvariantCulture);
            if (value is GameObject go && typeof(Component).IsAssignableFrom(to))
                return go.GetComponent(to) ?? throw new ArgumentException(what + ": " + go.name + " has no " + to.Name);
            if (value is Component c && to == typeof(GameObject)) return c.gameObject;
            if (value is IEnumerable items && !(value is string))
            {
                if (to.IsArray)
                {
                    var et = to.GetElementType();
                    var list = new List<object>();
                    foreach (var item in items) list.Add(Convert(item, et, what));
                    var arr = Array.CreateInstance(et, list.Count);
                    for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
                    return arr;
                }
                if (to.IsGenericType && to.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var et = to.GetGenericArguments()[0];
                    var nl = (IList)Activator.CreateInstance(to);
                    foreach (var item in items) nl.Add(Convert(item, et, what));
                    return nl;
                }
            }
            throw new ArgumentException(what + ": can't set a " + to.Name + " from a " + value.GetType().Name);
        }
    }
}
