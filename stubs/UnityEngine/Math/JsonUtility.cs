// Stand-in for the Unity engine: JsonUtility, over System.Text.Json with Unity's field rules. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // Serialized: public fields and [SerializeField] fields (any access), not [NonSerialized], readonly or static ones;
    // of primitive, string, enum (as number), [Serializable] class/struct, T[] and List<T> of those. Properties, dictionaries
    // and references to engine objects are not written. Null strings, arrays, lists and classes are written empty, as Unity does.
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> s_Fields = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly Assembly s_Engine = typeof(JsonUtility).Assembly;

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Unity also offers FromJsonOverwrite, which fills an object that already exists; this
        /// stub has only ToJson and FromJson, and FromJson always builds a new instance.
        /// </summary>
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (IsEngineObject(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                object target = New(type);
                Populate(doc.RootElement, target, type);
                return target;
            }
        }

        static bool IsEngineObject(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Object" && t.Assembly == s_Engine) return true;
            return false;
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static FieldInfo[] Fields(Type type) => s_Fields.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType) chain.Insert(0, c);
            var list = new List<FieldInfo>();
            foreach (Type c in chain)
            {
                if (c.Assembly == s_Engine && IsEngineObject(c)) continue;
                foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSupported(f.FieldType, true)) list.Add(f);
                }
            }
            return list.ToArray();
        });

        static bool IsLeaf(Type t) => t.IsPrimitive || t == typeof(string) || t.IsEnum;
        static Type ListElement(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool IsSupported(Type t, bool allowCollection)
        {
            if (IsLeaf(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (allowCollection)
            {
                if (t.IsArray) return t.GetArrayRank() == 1 && IsSupported(t.GetElementType(), false);
                Type e = ListElement(t);
                if (e != null) return IsSupported(e, false);
            }
            if (t.IsArray || ListElement(t) != null) return false;
            if (IsEngineObject(t) || t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(t))
            {
                if (depth >= MaxDepth && !IsLeaf(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t.IsEnum) { w.WriteRawValue(Convert.ToString(Convert.ChangeType(v, Enum.GetUnderlyingType(t)), CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive) { WritePrimitive(w, v); return; }
            Type elem = t.IsArray ? t.GetElementType() : ListElement(t);
            if (elem != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (object e in (IEnumerable)v) WriteValue(w, e, elem, depth);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v ?? New(t), t, depth);
        }

        // Stand-in choice: NaN and infinities, which JSON numbers can't hold, are written as strings.
        static void WritePrimitive(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case bool b: w.WriteBooleanValue(b); break;
                case float f: if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture)); break;
                case double d: if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture)); break;
                case char c: w.WriteNumberValue((int)c); break;
                case ulong u: w.WriteNumberValue(u); break;
                default: w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
            }
        }

        static void Populate(JsonElement obj, object target, Type t)
        {
            foreach (FieldInfo f in Fields(t))
                if (obj.TryGetProperty(f.Name, out JsonElement e) && TryRead(e, f.FieldType, f.GetValue(target), out object v))
                    f.SetValue(target, v);
        }

        static bool TryRead(JsonElement e, Type t, object existing, out object value)
        {
            value = null;
            try
            {
                if (t == typeof(string))
                {
                    if (e.ValueKind == JsonValueKind.String) value = e.GetString();
                    else if (e.ValueKind == JsonValueKind.Number) value = e.GetRawText();
                    else return false;
                    return true;
                }
                if (t.IsEnum)
                {
                    if (e.ValueKind == JsonValueKind.Number) value = Enum.ToObject(t, e.TryGetInt64(out long l) ? l : (long)e.GetDouble());
                    else if (e.ValueKind == JsonValueKind.String) value = Enum.Parse(t, e.GetString(), true);
                    else return false;
                    return true;
                }
                if (t == typeof(bool))
                {
                    if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) value = e.GetBoolean();
                    else if (e.ValueKind == JsonValueKind.Number) value = e.GetDouble() != 0;
                    else return false;
                    return true;
                }
                if (t.IsPrimitive)
                {
                    if (e.ValueKind == JsonValueKind.String)
                    {
                        if (t != typeof(float) && t != typeof(double)) return false;
                        double d = double.Parse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                        value = t == typeof(float) ? (object)(float)d : d;
                        return true;
                    }
                    if (e.ValueKind != JsonValueKind.Number) return false;
                    if (t == typeof(float)) value = e.GetSingle();
                    else if (t == typeof(double)) value = e.GetDouble();
                    else if (t == typeof(ulong)) value = e.GetUInt64();
                    else if (t == typeof(char)) value = (char)e.GetInt32();
                    else value = Convert.ChangeType(e.TryGetInt64(out long l) ? l : (long)e.GetDouble(), t, CultureInfo.InvariantCulture);
                    return true;
                }
                Type elem = t.IsArray ? t.GetElementType() : ListElement(t);
                if (elem != null)
                {
                    if (e.ValueKind != JsonValueKind.Array) return false;
                    var items = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        items.Add(TryRead(item, elem, null, out object iv) ? iv : (elem.IsValueType ? Activator.CreateInstance(elem) : (IsLeaf(elem) ? null : New(elem))));
                    if (t.IsArray)
                    {
                        Array arr = Array.CreateInstance(elem, items.Count);
                        for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                        value = arr;
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(t);
                        foreach (object o in items) list.Add(o);
                        value = list;
                    }
                    return true;
                }
                if (e.ValueKind != JsonValueKind.Object) return false;
                object target = existing ?? New(t);
                Populate(e, target, t);
                value = target;
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidOperationException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
