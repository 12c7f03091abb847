// Stand-in for Unity's engine: Debug (the log goes to standard output and error).
using System;

namespace UnityEngine
{
    public class Debug
    {
        /// <summary>
        /// Writes to the console streams; only LogError adds the context to the text.
        /// </summary>
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message + (context is null ? "" : " [" + context + "]")); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }
}
