// Stand-in for Unity's PlayerPrefs and JsonUtility (UnityEngine), written for this project:
// prefs are kept in the player's --prefs file as JSON, key to value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(Host.PrefsPath))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Host.PrefsPath)))
                        {
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            {
                                values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? (object)p.Value.GetString() : p.Value.GetDouble();
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && !(v is string) ? (int)Convert.ToDouble(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && !(v is string) ? (float)Convert.ToDouble(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            File.WriteAllText(Host.PrefsPath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }

    /// <summary>Public fields to and from JSON; a quoted number fills an int field.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            T result = Activator.CreateInstance<T>();
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                // Only public fields are read, and a field of a class, array or list type cannot
                // be converted here; Unity's JsonUtility also fills [SerializeField] private
                // fields and nested serializable types.
                foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    JsonElement e;
                    if (!doc.RootElement.TryGetProperty(f.Name, out e)) { continue; }
                    string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                    f.SetValue(result, f.FieldType == typeof(string) ? text : Convert.ChangeType(text, f.FieldType, CultureInfo.InvariantCulture));
                }
            }
            return result;
        }

        public static string ToJson(object obj)
        {
            var fields = new Dictionary<string, object>();
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) { fields[f.Name] = f.GetValue(obj); }
            return JsonSerializer.Serialize(fields, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
