// Stand-in for the Unity engine's Application, Debug and AndroidJNI: scene loading through the start program's
// registered builders, quit/URL requests and log lines on the console.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback s_logHandler;
        internal static int s_level = -1;
        internal static string s_levelName = "";

        /// <summary>
        /// This is fixed at Android whatever the host is, while Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// This is always true here, while in the Unity editor it is false outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int loadedLevel { get { return s_level; } }
        public static string loadedLevelName { get { return s_levelName; } }

        public static void LoadLevel(string name) { EngineHost.RequestLoad(EngineHost.SceneIndex(name), name); }

        public static void LoadLevel(int index) { EngineHost.RequestLoad(index, index.ToString()); }

        public static void Quit() { EngineHost.s_quit = true; }

        /// <summary>
        /// This only prints the address, while Unity hands it to the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("[OpenURL] " + url); }

        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_logHandler = handler; }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("Log", message, LogType.Log); }
        public static void Log(object message, Object context) { Write("Log", message, LogType.Log); }
        public static void LogWarning(object message) { Write("Warning", message, LogType.Warning); }
        public static void LogError(object message) { Write("Error", message, LogType.Error); }
        public static void LogError(object message, Object context) { Write("Error", message, LogType.Error); }
        internal static void LogException(Exception e) { Write("Error", e, LogType.Exception); }

        static void Write(string tag, object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine("[" + tag + "] " + text);
            if (Application.s_logHandler != null) Application.s_logHandler(text, "", type);
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }
}
