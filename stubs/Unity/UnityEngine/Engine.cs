// Stand-in for Unity's Time, Application, Debug and Social (the engine is not available here).
using System;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
    // Set by the host each frame.
    public static class Time {
        public static float deltaTime { get; set; }
    }

    public static class Application {
        private static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "Meldenex");

        public static string lastURL { get; private set; }

        // The host may set it; the folder exists when read, as Unity's does.
        public static string persistentDataPath {
            get {
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        public static void OpenURL(string url) {
            lastURL = url;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.Error.WriteLine(message);
        }
    }

    public static class Social {
        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser {
            get { return user; }
        }
    }
}
