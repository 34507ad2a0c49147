// Stand-in for Unity's Debug, Application and related enums (UnityEngine): logging to the console, application settings.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                if (type == LogType.Log) Console.Out.WriteLine(text);
                else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ") + text);
            }
            Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        /// <summary>
        /// Does nothing in this stub; in Unity it pauses play mode in the Editor.
        /// </summary>
        public static void Break() { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
        Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
        Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback s_LogCallback;
        static string s_CreatedDataPath;

        /// <summary>Set by Quit(); the start stops running frames when it is set (stand-in only).</summary>
        public static bool QuitRequested;

        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// Platform, isEditor, systemLanguage and internet reachability are fixed values here,
        /// whatever the machine is; Unity reports the platform and device the player is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0.0";
        public static string unityVersion => "5.6.0f3";
        public static string identifier => "com.example.projectrpg";
        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>From the PROJECTRPG_DATA_PATH environment variable if set, else a folder under the system temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("PROJECTRPG_DATA_PATH");
                string path = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "ProjectRpg") : env;
                if (path != s_CreatedDataPath) { Directory.CreateDirectory(path); s_CreatedDataPath = path; }
                return path;
            }
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var mb in EngineLoop.LiveBehaviours()) Messages.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Only prints the URL to standard output; Unity opens it in the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);

        public static void RegisterLogCallback(LogCallback handler) => s_LogCallback = handler;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            s_LogCallback?.Invoke(condition, stackTrace, type);
        }
    }
}
