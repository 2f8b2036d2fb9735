// Stand-in for Unity's JsonUtility (not the engine): public and [SerializeField] fields of serializable types, enums as numbers, Object references skipped.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            var obj = Serial.Create(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            try
            {
                // A root that is not a JSON object is silently ignored in this stub, unlike Unity,
                // which throws an ArgumentException.
                using (var doc = JsonDocument.Parse(json))
                    if (doc.RootElement.ValueKind == JsonValueKind.Object) ReadInto(objectToOverwrite, doc.RootElement);
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }

        static bool Skipped(Type t)
        {
            var e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t;
            return typeof(Object).IsAssignableFrom(t) || (t != e && typeof(Object).IsAssignableFrom(e));
        }

        static void Newline(StringBuilder sb, bool pretty, int indent) { if (pretty) sb.Append('\n').Append(' ', indent * 4); }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            if (depth < 10)
                foreach (var f in Serial.Saved(obj.GetType()))
                {
                    if (Skipped(f.FieldType)) continue;
                    if (!first) sb.Append(',');
                    first = false;
                    Newline(sb, pretty, depth + 1);
                    sb.Append('"').Append(f.Name).Append(pretty ? "\": " : "\":");
                    WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
                }
            if (!first) Newline(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int depth)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (v is float f) { sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return; }
            if (v is double d) { sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { sb.Append((int)(char)v); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                int i = 0;
                if (v != null)
                    foreach (var item in (IList)v)
                    {
                        if (i++ > 0) sb.Append(',');
                        Newline(sb, pretty, depth + 1);
                        WriteValue(sb, item, et, pretty, depth + 1);
                    }
                if (i > 0) Newline(sb, pretty, depth);
                sb.Append(']');
                return;
            }
            // A null nested object is written as an empty JSON object in this stub, whereas Unity
            // writes a default instance with all its fields.
            if (v == null) { sb.Append("{}"); return; }
            WriteObject(sb, v, pretty, depth);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        static void ReadInto(object target, JsonElement el)
        {
            foreach (var f in Serial.Saved(target.GetType()))
            {
                if (Skipped(f.FieldType)) continue;
                if (!el.TryGetProperty(f.Name, out var v))
                {
                    bool found = false;
                    foreach (var old in f.GetCustomAttributes<FormerlySerializedAsAttribute>())
                        if (el.TryGetProperty(old.oldName, out v)) { found = true; break; }
                    if (!found) continue;
                }
                f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
            }
        }

        static object ReadValue(JsonElement el, Type t, object existing)
        {
            if (el.ValueKind == JsonValueKind.Null) return t.IsValueType ? existing : null;
            if (t == typeof(string)) return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (t == typeof(bool)) return el.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return el.ValueKind == JsonValueKind.String ? Enum.Parse(t, el.GetString()) : Enum.ToObject(t, Number(el));
            if (t == typeof(float)) return (float)el.GetDouble();
            if (t == typeof(double)) return el.GetDouble();
            if (t == typeof(char)) return (char)Number(el);
            if (t == typeof(ulong)) return el.TryGetUInt64(out var u) ? u : (ulong)el.GetDouble();
            if (t.IsPrimitive) return Convert.ChangeType(Number(el), t, CultureInfo.InvariantCulture);
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new ArrayList();
                if (el.ValueKind == JsonValueKind.Array)
                    foreach (var item in el.EnumerateArray()) items.Add(ReadValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    items.CopyTo(a);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (el.ValueKind != JsonValueKind.Object) return existing;
            var obj = existing ?? Serial.Create(t);
            ReadInto(obj, el);
            Serial.FillNulls(obj);
            return obj;
        }

        static long Number(JsonElement el)
        {
            if (el.ValueKind == JsonValueKind.Number) return el.TryGetInt64(out var l) ? l : (long)el.GetDouble();
            return el.ValueKind == JsonValueKind.True ? 1 : 0;
        }
    }
}
