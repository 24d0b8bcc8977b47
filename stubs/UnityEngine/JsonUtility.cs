// Stand-in for UnityEngine.JsonUtility (Unity engine): Unity's serializer rules walked by reflection
// (public and [SerializeField] fields of [Serializable] types, no properties, no [NonSerialized], lists and
// arrays of those, enums as ints), text written and read with System.Text.Json. A field that references an
// engine object (component, GameObject, ScriptableObject, Sprite...) is not followed: it is written as
// {"instanceID": N} (0 for null) and read back as the live object of that id (scene object, asset or
// ScriptableObject), or null when none lives, as Unity does within one run.
using System;
using System.Collections;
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
    public static class JsonUtility
    {
        // Unity stops nesting serializable classes at this depth.
        private const int MaxDepth = 10;

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            var options = new JsonWriterOptions
            {
                Indented = prettyPrint,
                IndentSize = 4,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };
            using (var writer = new Utf8JsonWriter(stream, options))
            {
                WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                // Unity throws for MonoBehaviour and ScriptableObject types here; this stub builds
                // an instance through the constructor, or uninitialized when there is none.
                object obj = Create(typeof(T));
                ReadObject(doc.RootElement, obj, 0);
                return (T)obj;
            }
        }

        // ---- field rules ----

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsEngineBase(t); t = t.BaseType)
                chain.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        // The engine's own Object/Component/Behaviour/MonoBehaviour carry no serialized fields.
        private static bool IsEngineBase(Type t) => typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly;

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t == typeof(string) || t.IsEnum) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t.Assembly == typeof(object).Assembly) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Unity's own structs (Vector3, Quaternion, Color...) serialize by their fields.
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        // Element type of T[] or List<T>; null for anything else.
        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        private static object Create(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- writing ----

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
            {
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.FieldType, f.GetValue(obj), depth);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, Type type, object value, int depth)
        {
            Type element = ElementType(type);
            if (type == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type == typeof(float) || type == typeof(double))
            {
                double d = Convert.ToDouble(value);
                if (double.IsFinite(d))
                {
                    if (type == typeof(float)) w.WriteNumberValue((float)value);
                    else w.WriteNumberValue(d);
                }
                else w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
            }
            else if (type == typeof(ulong)) w.WriteNumberValue((ulong)value);
            else if (type.IsPrimitive || type.IsEnum) w.WriteNumberValue(Convert.ToInt64(value));
            else if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", Object.IsNull((Object)value) ? 0 : ((Object)value).GetInstanceID());
                w.WriteEndObject();
            }
            else if (element != null)
            {
                // A null list or array is written empty, as Unity does.
                w.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value) WriteValue(w, element, item, depth);
                }
                w.WriteEndArray();
            }
            else
            {
                // Unity has no null for serializable classes: a null one is written as a fresh instance.
                WriteObject(w, value ?? Create(type), depth + 1);
            }
        }

        // ---- reading ----

        private static void ReadObject(JsonElement e, object obj, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out JsonElement value) || value.ValueKind == JsonValueKind.Null) continue;
                f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj), depth));
            }
        }

        private static object ReadValue(JsonElement e, Type type, object current, int depth)
        {
            Type element = ElementType(type);
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type == typeof(float) || type == typeof(double))
            {
                double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                return Convert.ChangeType(d, type);
            }
            if (type == typeof(ulong)) return e.GetUInt64();
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.TryGetInt64(out long n) ? n : (long)e.GetDouble(), type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                int id = e.TryGetProperty("instanceID", out JsonElement idElement) ? idElement.GetInt32() : 0;
                return id == 0 ? null : Object.All.Find(o => o.GetInstanceID() == id && type.IsInstanceOfType(o));
            }
            if (element != null)
            {
                var items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                    items.Add(item.ValueKind == JsonValueKind.Null ? null : ReadValue(item, element, null, depth));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            // Nested objects are filled in place, keeping the values their constructor set for missing fields.
            object target = current ?? Create(type);
            ReadObject(e, target, depth + 1);
            return target;
        }
    }
}
