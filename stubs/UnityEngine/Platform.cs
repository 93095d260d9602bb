// Stand-in for the engine's platform services: Application, PlayerPrefs (a JSON file in
// persistentDataPath, written on every change), Debug (the console's error stream), SystemInfo,
// WWW.EscapeURL and the full-screen movie settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese,
        ChineseSimplified,
        ChineseTraditional,
        English,
        Japanese,
        Korean,
        Unknown
    }

    public enum FullScreenMovieControlMode
    {
        Hidden
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit
    }

    public static class Application
    {
        public static event Action quitting;

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); }
        }

        /// <summary>
        /// Read from LANG, such as ja_JP.UTF-8; zh_TW and zh_HK are Traditional, zh_CN and zh_SG
        /// Simplified, any other zh plain Chinese.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var locale = (Environment.GetEnvironmentVariable("LANG") ?? "").Split('.')[0];
                switch (locale.Split('_')[0])
                {
                    case "zh":
                        return locale == "zh_TW" || locale == "zh_HK" ? SystemLanguage.ChineseTraditional : locale == "zh_CN" || locale == "zh_SG" ? SystemLanguage.ChineseSimplified : SystemLanguage.Chinese;
                    case "en":
                        return SystemLanguage.English;
                    case "ja":
                        return SystemLanguage.Japanese;
                    case "ko":
                        return SystemLanguage.Korean;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Only prints the URL to the console instead of opening it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>
        /// Only raises quitting, unlike Unity, where the application also exits.
        /// </summary>
        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class PlayerPrefs
    {
        private static string loadedPath;
        private static Dictionary<string, string> prefs;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (loadedPath != FilePath)
                {
                    loadedPath = FilePath;
                    prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            // A key written with SetString and holding no number throws here, unlike Unity, which
            // gives the default.
            return Prefs.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }

    public class WWW
    {
        /// <summary>
        /// URL-encodes text, a space as '+'.
        /// </summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
