// Stand-in for the Unity engine's Application: the log event and quitting.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>Whether Quit was called. Not a Unity member: the host reads it.</summary>
        public static bool hasQuit { get; private set; }

        public static void Quit() { hasQuit = true; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
        internal static void Reset() { hasQuit = false; }
    }
}
