// Stand-in for UnityEngine's assets and their components: Resources (read from the Resources folders
// that the build copies beside the program), PlayerPrefs (kept in a file), sprites, renderers, line
// renderers, animators, audio (no sound: a source keeps its clip and whether it plays), the clipboard,
// the touch keyboard and JsonUtility. Web requests are in Networking.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class AudioClip : Object { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public static class Resources
    {
        static Dictionary<string, string> files;

        // Every file under a Resources folder, by its path below that folder without extension
        static Dictionary<string, string> Files()
        {
            if (files != null) return files;
            files = new Dictionary<string, string>();
            string top = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(top)) return files;
            foreach (string file in Directory.GetFiles(top, "*", SearchOption.AllDirectories))
            {
                string rel = file.Substring(top.Length).Replace('\\', '/');
                int at = rel.LastIndexOf("/Resources/", StringComparison.Ordinal);
                string key = rel.Substring(at + "/Resources/".Length);
                files[key] = file;
            }
            return files;
        }

        public static T Load<T>(string path) where T : Object
        {
            // Only a .txt file loads as a TextAsset in this stub, while Unity also reads other
            // text extensions such as .json, .csv and .bytes.
            if (typeof(T) == typeof(TextAsset) && Files().TryGetValue(path + ".txt", out string text))
                return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(text) } as T;
            if (typeof(T) == typeof(AudioClip) && new[] { ".wav", ".ogg", ".mp3" }.Any(e => Files().ContainsKey(path + e)))
                return new AudioClip { name = path } as T;
            return null;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reload() => values = null;

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] kv = line.Split('\t');
                    if (kv.Length == 2) values[kv[0]] = kv[1];
                }
            return values;
        }

        public static float GetFloat(string key, float defaultValue = 0) =>
            Values().TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static void SetFloat(string key, float value) => Values()[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values().Select(kv => kv.Key + "\t" + kv.Value));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material material_;
        public Material material { get { return material_ ? material_ : material_ = new Material(); } set { material_ = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public Bounds bounds
        {
            get
            {
                // The size comes only from the lossy scale, as if every sprite were one unit
                // square, and its depth is 0. In Unity the bounds come from the sprite's own size
                // times the scale.
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> positions = new List<Vector3>();
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount
        {
            get { return positions.Count; }
            set { while (positions.Count < value) positions.Add(Vector3.zero); positions.RemoveRange(value, positions.Count - value); }
        }
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state = "";
        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public enum TouchScreenKeyboardType { Default }

    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure) =>
            new TouchScreenKeyboard();
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
