// Stand-in for Unity's platform services: time, input, screen, console log, resources, player prefs kept in a
// file, application and device info read from this machine, Android classes (none here), and inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_DeltaTime;
        internal static bool s_InFixed;
        public static float time { get; internal set; }
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        internal static bool s_Mouse, s_MousePrevious;
        internal static Vector3 s_MousePosition;
        public static Vector3 mousePosition => s_MousePosition;
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        /// <summary>
        /// Only button 0 is tracked here, so any other button always reads as not pressed, unlike
        /// Unity, which reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Mouse && !s_MousePrevious;
        public static bool GetMouseButtonUp(int button) => button == 0 && !s_Mouse && s_MousePrevious;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 here, while Unity reports the real size of the window
        /// or display.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>A registered asset, else a text file under the shipped Resources folder.</summary>
        public static Object Load(string path)
        {
            if (Engine.s_Assets.TryGetValue(path, out var asset)) return asset;
            foreach (var ext in new[] { ".xml", ".txt", ".json" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return Engine.s_Assets[path] = new TextAsset { text = File.ReadAllText(file), m_Name = path };
            }
            return null;
        }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Load(path);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string File_ => Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml");
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(File_))
                    foreach (var e in XElement.Load(File_).Elements())
                    {
                        var v = e.Value;
                        s_Values[(string)e.Attribute("key")] = e.Name == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : e.Name == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return s_Values;
            }
        }
        /// <summary>
        /// Every Set, DeleteKey and DeleteAll here rewrites the whole prefs file at once. Unity
        /// keeps changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            lock (typeof(PlayerPrefs)) { Values[key] = value; Save(); }
        }
        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            new XElement("prefs", Values.Select(p => new XElement(p.Value is int ? "int" : p.Value is float ? "float" : "string",
                new XAttribute("key", p.Key), Convert.ToString(p.Value, CultureInfo.InvariantCulture)))).Save(File_);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static Assembly Entry => Assembly.GetEntryAssembly() ?? typeof(Application).Assembly;
        public static string productName => Entry.GetName().Name;
        public static string version => Entry.GetName().Version?.ToString(3) ?? "1.0.0";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "local." + productName.ToLowerInvariant();
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, productName + "_Data");
        public static string persistentDataPath
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), productName);
        /// <summary>The machine's UI culture as a SystemLanguage, Unknown when it names none.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture && !Equals(culture, CultureInfo.InvariantCulture))
                    culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
        /// <summary>
        /// Here the URL is only written to the console and nothing is opened, unlike Unity, which
        /// hands it to the system's browser or URL handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
            => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => RuntimeInformation.OSDescription;
    }

    /// <summary>No Android device here: as the engine does off Android, making one throws.</summary>
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) => throw new PlatformNotSupportedException("AndroidJavaClass is only supported on Android");
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// Header, Range and Space discard their arguments here, while Unity's versions keep them in
    /// public fields (header, min and max, height) for the inspector to read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
