// Stand-in for the Unity engine's Debug, Application, Screen, SystemInfo and PlayerPrefs. Paths, the
// platform and the device's answers come from environment settings with plain defaults:
// VRPLAYER_DATA (persistent data folder), VRPLAYER_PLATFORM (a RuntimePlatform name), VRPLAYER_SCREEN
// ("1920x1080"), VRPLAYER_DEVICE_MODEL, VRPLAYER_DEVICE_ID.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The numbers differ from Unity's, where Assert sits between Error and Warning (Error 0,
    /// Assert 1, Warning 2, Log 3, Exception 4); here Assert is absent, so Warning is 1, Log 2 and
    /// Exception 3.
    /// </summary>
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        LinuxPlayer = 13,
        Android = 11
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);
        }

        /// <summary>
        /// Draws nothing in this stub; in Unity it draws the ray in the Scene view of the editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        static void Write(object message, LogType type, string stackTrace = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type == LogType.Exception ? type + ": " + text + "\n" + stackTrace : type + ": " + text);
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("VRPLAYER_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VrPlayer");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                return Enum.TryParse(Environment.GetEnvironmentVariable("VRPLAYER_PLATFORM"), out RuntimePlatform p)
                    ? p : RuntimePlatform.LinuxPlayer;
            }
        }

        public static string loadedLevelName
        {
            get { return SceneManagement.SceneManager.GetActiveScene().name; }
        }
    }

    public static class Screen
    {
        static int Size(int index)
        {
            string[] parts = (Environment.GetEnvironmentVariable("VRPLAYER_SCREEN") ?? "1920x1080").Split('x');
            return int.Parse(parts[index]);
        }

        public static int width
        {
            get { return Size(0); }
        }

        public static int height
        {
            get { return Size(1); }
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.GetEnvironmentVariable("VRPLAYER_DEVICE_MODEL") ?? "Stand-in device"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return Environment.GetEnvironmentVariable("VRPLAYER_DEVICE_ID") ?? Environment.MachineName; }
        }
    }

    // Kept as JSON in PlayerPrefs.json under Application.persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, JsonElement> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Dictionary<string, JsonElement> all = Values;
            all[key] = JsonSerializer.SerializeToElement(value);
            // Written at once on every set, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save or the application quits.
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(all));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }
    }
}
