// Stand-in for UnityEngine's player services: Time, Input, Screen, Debug, PlayerPrefs (in memory), Application,
// Resources (the views and blank art), assets, audio, animation, Camera, WaitForSeconds and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's player services. Input takes its finger from the host through Set,
    /// PlayerPrefs lives in memory, Resources reads files under Engine.Root and makes blank art for
    /// anything else, and WWW fetches at once. Time.deltaTime is a fixed 1/30 field, where Unity
    /// measures each frame.
    /// </summary>
    public static class Time
    {
        public static float deltaTime = 1f / 30f;
        public static float time;
    }

    public static class Input
    {
        static bool held, down, up;
        static Vector3 position;

        // the host's finger for the next frame
        public static void Set(Vector3 point, bool pressed)
        {
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
            position = point;
        }

        // a press or a release counts for one frame
        internal static void EndFrame()
        {
            down = false;
            up = false;
        }

        public static Vector3 mousePosition { get { return position; } }
        /// <summary>
        /// The button number is ignored, so all three reads answer for one finger; Unity tells the
        /// mouse buttons apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return held; }
        public static bool GetMouseButtonDown(int button) { return down; }
        public static bool GetMouseButtonUp(int button) { return up; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080, where Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("log " + message); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
        /// <summary>
        /// Nothing is written, so prefs last only as long as the process; Unity stores them on
        /// disk.
        /// </summary>
        public static void Save() { }
    }

    public enum RuntimePlatform { IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Arabic, ChineseSimplified, ChineseTraditional, English, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "train-game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.Name.StartsWith("zh")) return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (c.TwoLetterISOLanguageName == "ar") return SystemLanguage.Arabic;
                if (c.TwoLetterISOLanguageName == "en" || c.Name == "") return SystemLanguage.English;
                return SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) { Engine.Log("url " + url); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        // reads the PNG header's size; the pixels stay blank
        internal bool Load(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) { return tex.Load(data); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture == null ? "" : texture.name }; }
    }

    public static class Resources
    {
        static bool Has(string path, string ext) { return File.Exists(Path.Combine(Engine.Root, "Resources", path + ext)); }

        static TextAsset Text(string path)
        {
            string ext = Has(path, ".json") ? ".json" : Has(path, ".txt") ? ".txt" : null;
            if (ext == null) return null;
            return new TextAsset { name = path.Split('/').Last(), text = File.ReadAllText(Path.Combine(Engine.Root, "Resources", path + ext)) };
        }

        static T Blank<T>(string path) where T : Object
        {
            T o = typeof(T) == typeof(Texture2D) ? (T)(Object)new Texture2D(100, 100) : typeof(T) == typeof(Sprite) ? (T)(Object)Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.zero) : Activator.CreateInstance<T>();
            o.name = path;
            return o;
        }

        public static Object Load(string path)
        {
            return Engine.Asset<Object>(path, () =>
            {
                Object o = Engine.LoadPrefab(path);
                if (o == null) o = Text(path);
                if (o == null && (Has(path, ".ttf") || Has(path, ".otf"))) o = Blank<Font>(path);
                // A path with no prefab, text or font file still yields a blank 100 by 100
                // texture; Unity returns null for a missing resource.
                return o ?? Blank<Texture2D>(path);
            });
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object)) return Load(path) as T;
            return Engine.Asset<T>(typeof(T).Name + ":" + path, () => Blank<T>(path));
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;

        public void Play()
        {
            if (enabled) Engine.Log("play " + name + " " + (clip == null ? "" : clip.name));
        }
    }

    public class Animator : Behaviour
    {
        public string state;

        public void CrossFade(string stateName, float normalizedTransitionDuration) { state = stateName; }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake;

        public void Play() { }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        /// <summary>
        /// Returns the point unchanged, where Unity maps it through the camera's view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, -10), Vector3.forward); }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // a real HTTP GET, header names in upper case as Unity gives them; UNITY_HOSTS (name=host:port,...) points a host name at this machine (plain HTTP, for an https address too), else it fails as offline
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public bool isDone { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        /// <summary>
        /// The whole request runs inside the constructor, so isDone is already true; Unity's WWW
        /// loads in the background.
        /// </summary>
        public WWW(string url)
        {
            responseHeaders = new Dictionary<string, string>();
            bytes = new byte[0];
            isDone = true;
            Uri uri = new Uri(url);
            string map = (Environment.GetEnvironmentVariable("UNITY_HOSTS") ?? "").Split(',').FirstOrDefault(m => m.StartsWith(uri.Host + "="));
            if (map == null)
            {
                error = "Cannot resolve destination host";
                return;
            }
            UriBuilder b = new UriBuilder(uri) { Scheme = "http" };
            string[] hp = map.Substring(uri.Host.Length + 1).Split(':');
            b.Host = hp[0];
            b.Port = hp.Length > 1 ? int.Parse(hp[1]) : 80;
            try
            {
                HttpResponseMessage r = client.GetAsync(b.Uri).Result;
                bytes = r.Content.ReadAsByteArrayAsync().Result;
                foreach (var h in r.Headers.Concat(r.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }
}
