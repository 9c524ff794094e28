// Stand-in for Unity's engine: value types, static services (time, input, screen, log, URLs,
// PlayerPrefs, Resources), assets and the built-in components, each keeping what the scripts set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        public static implicit operator Color32(Color c)
        {
            Func<float, byte> k = v => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255);
            return new Color32(k(c.r), k(c.g), k(c.b), k(c.a));
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        /// <summary>
        /// Prints hex such as #FF8000, adding alpha only when it is not 255, unlike Unity, which
        /// prints RGBA(255, 128, 0, 255).
        /// </summary>
        public override string ToString() { return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2") + (a == 255 ? "" : a.ToString("X2")); }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static Vector3 insideUnitSphere
        {
            get
            {
                Func<float> n = () => (float)(random.NextDouble() * 2 - 1);
                Vector3 v;
                do { v = new Vector3(n(), n(), n()); } while (v.x * v.x + v.y * v.y + v.z * v.z > 1);
                return v;
            }
        }
    }

    /// <summary>Game time advances by a fixed deltaTime each frame.</summary>
    public static class Time
    {
        /// <summary>
        /// This never varies here, unlike Unity, where deltaTime is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30; } }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields the host may set, unlike Unity, where width and height are
        /// read-only and come from the display.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>The host presses a key; GetKeyDown sees it during the next frame.</summary>
        public static void Press(KeyCode key) { next.Add(key); }
        internal static void NextFrame() { down = next; next = new HashSet<KeyCode>(); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>
        /// This only prints the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    /// <summary>Saved settings, kept between runs in one JSON file; Save writes it.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "match3", "playerprefs.json");
        static Store store;

        static Store Data
        {
            get { return store ?? (store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store()); }
        }

        /// <summary>Points the settings at another file, read afresh.</summary>
        public static void UseFile(string file) { path = file; store = null; }

        public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Data.ints[key] = value; }
        public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Data.strings[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Data));
        }
    }

    public static class Resources
    {
        /// <summary>The folder the game's Resources are copied to beside the program.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// A text file at the path, whatever its extension, is a TextAsset. No art or sound ships:
        /// a sprite or sound load gives a blank placeholder named after the path.
        /// </summary>
        static Object Load(string path, Type type)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file != null && type == typeof(TextAsset)) return new TextAsset { name = path, text = File.ReadAllText(file) };
            if (type == typeof(TextAsset)) return null;
            // Any other type gives a placeholder even when no file is at the path, unlike Unity,
            // which gives null for a missing asset.
            Object placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = path;
            return placeholder;
        }
    }

    public class TextAsset : Object
    {
        public string text;
        public override string ToString() { return text; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public int sortingOrder;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1, dopplerLevel = 1;
        public bool loop, playOnAwake = true;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>Audible one-shots played since the host last looked, with their volume.</summary>
        [NonSerialized] public List<string> oneShots = new List<string>();

        /// <summary>
        /// isPlaying stays true until Pause or Stop, even for a clip that does not loop, unlike
        /// Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            if (volume * volumeScale > 0) oneShots.Add(c.name + " at " + Math.Round(volume * volumeScale, 2));
        }
    }
}
