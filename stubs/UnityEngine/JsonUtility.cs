// Stand-in for the Unity engine: JsonUtility over the fields Unity serializes (public or [SerializeField]).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                    WriteObject(w, obj, obj.GetType());
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        /// <summary>
        /// Unity refuses types derived from UnityEngine.Object here with an ArgumentException, but
        /// this stub creates an instance of any type through Activator.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object obj = Activator.CreateInstance(type, true);
            using (JsonDocument doc = JsonDocument.Parse(json)) ReadObject(doc.RootElement, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) ReadObject(doc.RootElement, objectToOverwrite);
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type)
        {
            if (obj == null) obj = Activator.CreateInstance(type, true);
            w.WriteStartObject();
            foreach (FieldInfo f in Ser.Fields(type))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        /// <summary>
        /// A field holding a UnityEngine.Object is always written as an instanceID of 0 in this
        /// stub, where Unity writes the referenced object's actual instance ID.
        /// </summary>
        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                else if (t == typeof(float)) w.WriteNumberValue((float)v);
                else w.WriteNumberValue(d);
            }
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", 0); w.WriteEndObject(); }
            else if (Ser.ElementType(t) is Type et)
            {
                w.WriteStartArray();
                if (v != null) foreach (object e in (IEnumerable)v) WriteValue(w, e, et);
                w.WriteEndArray();
            }
            else WriteObject(w, v, t);
        }

        static void ReadObject(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Ser.Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v))
                {
                    object value = ReadValue(v, f.FieldType, f.GetValue(obj), out bool ok);
                    if (ok) f.SetValue(obj, value);
                }
        }

        static object ReadValue(JsonElement e, Type t, object existing, out bool ok)
        {
            ok = true;
            try
            {
                if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? "" : e.GetRawText();
                if (t == typeof(bool))
                    return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
                if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : e.GetInt64());
                if (t.IsPrimitive)
                {
                    if (e.ValueKind == JsonValueKind.String) return Convert.ChangeType(double.Parse(e.GetString(), CultureInfo.InvariantCulture), t);
                    if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(e.GetDouble(), t);
                    if (t == typeof(ulong)) return e.GetUInt64();
                    return Convert.ChangeType(e.TryGetInt64(out long l) ? l : (long)e.GetDouble(), t);
                }
                if (typeof(Object).IsAssignableFrom(t)) { ok = false; return null; }
                if (Ser.ElementType(t) is Type et)
                {
                    if (e.ValueKind != JsonValueKind.Array) { ok = false; return null; }
                    var items = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        object value = ReadValue(item, et, null, out bool itemOk);
                        items.Add(itemOk ? value : (et.IsValueType ? Activator.CreateInstance(et) : null));
                    }
                    if (t.IsArray)
                    {
                        Array a = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                        return a;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object item in items) list.Add(item);
                    return list;
                }
                if (e.ValueKind != JsonValueKind.Object) { ok = false; return null; }
                object obj = existing ?? Activator.CreateInstance(t, true);
                ReadObject(e, obj);
                return obj;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is ArgumentException)
            {
                ok = false;
                return null;
            }
        }
    }

    // Which fields Unity serializes (JsonUtility and Instantiate share this).
    internal static class Ser
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] Fields(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
                fields = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(IsSerializedField).ToArray();
                return cache[type] = fields;
            }
        }

        public static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType);
        }

        public static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool IsSerializableType(Type t)
        {
            Type et = ElementType(t);
            if (et != null) return ElementType(et) == null && IsPlain(et);
            if (t.IsArray) return false;
            return IsPlain(t);
        }

        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (t.Assembly == typeof(Object).Assembly) return true;
            return t.IsSerializable;
        }
    }
}
