// Stand-in for Unity's Application, Debug, Screen, PlayerPrefs and Camera: they keep their values, print
// logs to standard output, and Quit ends the frame loop.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool _quit;
        private static string _dataPath;

        /// <summary>The project's Assets folder (the folder holding src/Game.csproj, plus /Assets); a test can point it at a copy.</summary>
        public static string dataPath
        {
            get => _dataPath ??= Path.Combine(FindProjectRoot(), "Assets");
            set => _dataPath = value;
        }

        public static void Quit() => _quit = true;

        private static string FindProjectRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj"))) return dir.FullName;
                }
            }
            return Directory.GetCurrentDirectory();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; private set; } = FullScreenMode.Windowed;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

        public static void SetResolution(int width, int height, FullScreenMode mode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = mode;
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public static void DeleteKey(string key) => _values.Remove(key);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first camera in the scene (the start builds one).</summary>
        public static Camera main => FindObjectOfType<Camera>();
    }
}
