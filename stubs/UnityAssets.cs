// Stand-in for Unity's asset and rendering types and particles: plain holders that keep what is
// set (nothing is rendered), PlayerPrefs kept in a file under
// Application.persistentDataPath, and JsonUtility over System.Text.Json with fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum RenderTextureFormat { ARGB32, Depth, Default }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The same Material on every read here; Unity hands out a per-renderer copy on first read.
        /// </summary>
        public Material material;
    }

    [Serializable]
    public class AnimationCurve { }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return prefs;
            }
        }

        internal static void Reload() { prefs = null; }

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            // Every set writes the file at once; Unity writes only on Save or on quit.
            Save();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Prefs.ContainsKey(key) && int.TryParse(Prefs[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return Prefs.ContainsKey(key) && float.TryParse(Prefs[key], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        /// <summary>
        /// Public properties are written too and private [SerializeField] fields are not; Unity
        /// writes such fields and skips properties.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false) { return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options); }

        // Overwrites only the public fields that the text holds.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    FieldInfo f = objectToOverwrite.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (f != null) f.SetValue(objectToOverwrite, p.Value.Deserialize(f.FieldType, options));
                }
            }
        }
    }
}
