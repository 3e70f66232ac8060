// Stand-in for the Unity engine's application, log, time, screen and input services. No device:
// the host (start program or test) sets the input for a frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, LinuxPlayer }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback _logCallback;

        public static string persistentDataPath
        {
            // Gives the directory of the running assembly, whereas Unity gives a per-application
            // data folder.
            get { return Path.GetDirectoryName(typeof(Application).Assembly.Location); }
        }

        public static RuntimePlatform platform
        {
            // Always reports LinuxPlayer, whereas Unity reports the platform it actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            _logCallback = handler;
        }

        // The scene is loaded at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Log || _logCallback == null)
            {
                Console.Error.WriteLine(condition + (type == LogType.Log ? "" : "\n" + stackTrace));
            }
            if (_logCallback != null)
            {
                _logCallback(condition, stackTrace, type);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message == null ? "Null" : message.ToString(), Environment.StackTrace, LogType.Log);
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// The width and height here are fixed, whereas Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static readonly List<KeyCode> keysDown = new List<KeyCode>();
        public static Touch[] touches = new Touch[0];
        public static bool mouseButtonDown;
        public static bool mouseButtonUp;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can ever be down here, whereas Unity also reports buttons 1 and 2.
            return button == 0 && mouseButtonDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseButtonUp;
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }
}
