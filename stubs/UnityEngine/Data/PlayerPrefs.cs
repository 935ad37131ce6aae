// Stand-in for Unity's UnityEngine.PlayerPrefs (Unity is not on this machine): kept in memory, saved as JSON to the prefs file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps preferences in an ordinal-sorted in-memory map. Load fills it from a JSON object file,
    /// reading strings as strings, whole numbers without '.', 'e' or 'E' as ints and anything else
    /// as floats. Save writes the map back with one key per line, and does nothing while no path is
    /// set.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(System.StringComparer.Ordinal);
        static string path;
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static IEnumerable<KeyValuePair<string, object>> All { get { return values; } }

        internal static void Load(string file)
        {
            path = file;
            values.Clear();
            if (file == null || !File.Exists(file))
                return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    string raw = p.Value.GetRawText();
                    int i;
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                        : raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && int.TryParse(raw, out i) ? i : (object)p.Value.GetSingle();
                }
            }
        }

        public static void Save()
        {
            if (path != null)
                File.WriteAllText(path, "{\n" + string.Join(",\n", values.Select(kv => "  " + JsonSerializer.Serialize(kv.Key, opts) + ": " + Json(kv.Value))) + "\n}\n");
        }

        static string Json(object v)
        {
            if (v is int)
                return v.ToString();
            if (!(v is float))
                return JsonSerializer.Serialize((string)v, opts);
            string s = float.IsFinite((float)v) ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : "0";
            return s.IndexOfAny(new[] { '.', 'E' }) < 0 ? s + ".0" : s;
        }

        static T Get<T>(string key, T def)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : def;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
        public static void DeleteAll() { values.Clear(); }
    }
}
