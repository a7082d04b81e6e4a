// Stand-in for the Unity engine (UnityEngine): JsonUtility with the Unity serializer's rules (public or [SerializeField] fields, [Serializable] nested types, arrays and List<T>, enums as numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // FromJson builds an instance of any type, including types derived from
            // UnityEngine.Object. Unity's FromJson instead throws an ArgumentException for
            // MonoBehaviour or ScriptableObject types and accepts only plain classes and structs.
            object target = Create(type);
            FromJsonOverwrite(json, target);
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadObject(doc.RootElement, objectToOverwrite);
            }
        }

        // ---- which fields ----
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Supported(f.FieldType, true))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static bool Supported(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Supported(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && Supported(t.GetGenericArguments()[0], false);
            if (t.IsGenericType && !t.IsValueType && t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object Create(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        // ---- writing ----
        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.FieldType, f.GetValue(obj));
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, Type type, object value)
        {
            if (type == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type == typeof(float)) w.WriteNumberValue((float)value);
            else if (type == typeof(double)) w.WriteNumberValue((double)value);
            else if (type == typeof(ulong)) w.WriteNumberValue((ulong)value);
            else if (type.IsPrimitive || type.IsEnum) w.WriteNumberValue(Convert.ToInt64(value));
            else if (type.IsArray || IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (value != null)
                    foreach (var item in (IEnumerable)value) WriteValue(w, element, item);
                w.WriteEndArray();
            }
            else WriteObject(w, value ?? Create(type));
        }

        // ---- reading ----
        static void ReadObject(JsonElement json, object target)
        {
            foreach (var f in Fields(target.GetType()))
                if (json.TryGetProperty(f.Name, out var element))
                    f.SetValue(target, ReadValue(element, f.FieldType, f.GetValue(target)));
        }

        static object ReadValue(JsonElement e, Type type, object existing)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String when type == typeof(string):
                    return e.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return type == typeof(bool) ? e.GetBoolean() : existing;
                case JsonValueKind.Number when type.IsEnum:
                    return Enum.ToObject(type, e.TryGetInt64(out long n) ? n : (long)e.GetDouble());
                case JsonValueKind.Number when type == typeof(float) || type == typeof(double):
                    return Convert.ChangeType(e.GetDouble(), type);
                case JsonValueKind.Number when type.IsPrimitive:
                    return Convert.ChangeType(e.TryGetInt64(out long l) ? l : (long)e.GetDouble(), type);
                case JsonValueKind.Array when type.IsArray || IsList(type):
                {
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = new List<object>();
                    foreach (var item in e.EnumerateArray()) items.Add(ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : null));
                    if (type.IsArray)
                    {
                        var array = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        return array;
                    }
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in items) list.Add(item);
                    return list;
                }
                case JsonValueKind.Object when !type.IsPrimitive && type != typeof(string) && !type.IsArray && !IsList(type):
                {
                    object target = existing ?? Create(type);
                    ReadObject(e, target);
                    return target;
                }
            }
            return existing;
        }
    }
}
