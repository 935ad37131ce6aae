// Stand-in for Unity's UnityEngine.JsonUtility (Unity is not on this machine): Unity's field rules over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type) { return string.IsNullOrEmpty(json) ? null : Read(json, Serial.New(type)); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj, obj.GetType(), 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        static object Read(string json, object o)
        {
            try
            {
                using (var doc = JsonDocument.Parse(json))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                        throw new ArgumentException("JSON must represent an object type.");
                    return ReadInto(doc.RootElement, o, o.GetType());
                }
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }

        static bool Serializable(Type t)
        {
            Type e = Serial.Element(t);
            if (e != null)
                return Serial.Element(e) == null && Serializable(e) && (!t.IsArray || t.GetArrayRank() == 1);
            // Fields of UnityEngine.Object types are skipped in this stub, unlike Unity's
            // JsonUtility, which writes such references as instance IDs.
            return t.IsPrimitive || t == typeof(string) || t.IsEnum
                || (!t.IsGenericType && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static void Write(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string))
                w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool))
                w.WriteBooleanValue((bool)v);
            else if (t.IsEnum || t == typeof(char))
                w.WriteNumberValue(System.Convert.ToInt64(v));
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = System.Convert.ToDouble(v);
                w.WriteRawValue(!double.IsFinite(d) ? "0" : t == typeof(float) ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (t.IsPrimitive)
                w.WriteRawValue(System.Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (Serial.Element(t) != null)
            {
                w.WriteStartArray();
                foreach (object e in (IList)v ?? new object[0])
                    Write(w, e, Serial.Element(t), depth + 1);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                v = v ?? (depth < 10 ? Serial.New(t) : null);
                foreach (FieldInfo f in v == null ? new FieldInfo[0] : Serial.Fields(t))
                {
                    if (Serializable(f.FieldType))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(v), f.FieldType, depth + 1);
                    }
                }
                w.WriteEndObject();
            }
        }

        static object ReadInto(JsonElement e, object o, Type t)
        {
            var fields = Serial.Fields(t);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = Array.FindLast(fields, x => x.Name == p.Name);
                if (f != null && Serializable(f.FieldType))
                    f.SetValue(o, ReadValue(p.Value, f.FieldType, f.GetValue(o)));
            }
            return o;
        }

        static object ReadValue(JsonElement e, Type t, object old)
        {
            var k = e.ValueKind;
            string s = k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? null : e.GetRawText();
            if (t == typeof(string))
                return s;
            if (t == typeof(bool))
                return s == "true" || (k == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum && k == JsonValueKind.String)
                return Enum.Parse(t, s);
            if (t.IsPrimitive || t.IsEnum)
            {
                double d;
                double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                if (t.IsEnum)
                    return Enum.ToObject(t, (long)d);
                return System.Convert.ChangeType(t == typeof(float) || t == typeof(double) ? d : Math.Truncate(d), t, CultureInfo.InvariantCulture);
            }
            Type elem = Serial.Element(t);
            if (elem != null)
            {
                var items = new List<object>();
                if (k == JsonValueKind.Array)
                    foreach (JsonElement x in e.EnumerateArray())
                        items.Add(ReadValue(x, elem, null));
                return Serial.MakeList(t, elem, items);
            }
            object o = old ?? Serial.New(t);
            return k == JsonValueKind.Object ? ReadInto(e, o, t) : o;
        }
    }
}
