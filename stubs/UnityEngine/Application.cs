// Stand-in for Unity's UnityEngine.Debug, Application, Screen, SystemInfo and Random: logs go to
// EngineHost.output; device facts come from EngineHost; Random is a seeded
// System.Random (reseeded by EngineHost.Reset); deviceUniqueIdentifier is a GUID kept in the save folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        static string Str(object message) => message == null ? "Null" : message.ToString();
        internal static void Write(string text, LogType type)
        {
            string line = type == LogType.Log ? text
                : type == LogType.Warning ? "[warning] " + text
                : type == LogType.Exception ? "[exception] " + text
                : "[error] " + text;
            (EngineHost.output ?? Console.WriteLine)(line);
        }

        public static void Log(object message) => Write(Str(message), LogType.Log);
        /// <summary>
        /// The context argument is ignored; Unity uses it to link the message to that object in the
        /// editor console.
        /// </summary>
        public static void Log(object message, Object context) => Write(Str(message), LogType.Log);
        public static void LogWarning(object message) => Write(Str(message), LogType.Warning);
        public static void LogWarning(object message, Object context) => Write(Str(message), LogType.Warning);
        public static void LogError(object message) => Write(Str(message), LogType.Error);
        public static void LogError(object message, Object context) => Write(Str(message), LogType.Error);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            string trace = exception?.ToString() ?? "";
            (EngineHost.output ?? Console.WriteLine)("[exception] " + trace);
        }
    }

    public static class Application
    {
        static int s_TargetFrameRate = -1;
        internal static void ResetState()
        {
            s_TargetFrameRate = -1;
        }

        public static string persistentDataPath
        {
            get
            {
                string p = EngineHost.persistentDataPath;
                try { Directory.CreateDirectory(p); } catch { }
                return p;
            }
        }
        public static NetworkReachability internetReachability => EngineHost.internetReachability;
        public static RuntimePlatform platform => EngineHost.platform;
        public static bool isMobilePlatform => EngineHost.platform == RuntimePlatform.Android || EngineHost.platform == RuntimePlatform.IPhonePlayer;
        public static SystemLanguage systemLanguage => EngineHost.systemLanguage;
        public static int targetFrameRate { get => s_TargetFrameRate; set => s_TargetFrameRate = value; }
    }

    public static class Screen
    {
        public static int width => EngineHost.screenWidth;
        public static int height => EngineHost.screenHeight;
    }

    public static class SystemInfo
    {
        static string s_Id;
        internal static void ResetState() => s_Id = null;

        // A GUID kept in <persistentDataPath>/device_id.txt: two runs sharing a save folder are the same device.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string dir = Application.persistentDataPath;
                string file = Path.Combine(dir, "device_id.txt");
                try
                {
                    if (File.Exists(file)) s_Id = File.ReadAllText(file).Trim();
                    if (string.IsNullOrEmpty(s_Id))
                    {
                        s_Id = Guid.NewGuid().ToString("N");
                        File.WriteAllText(file, s_Id);
                    }
                }
                catch (IOException) { s_Id = s_Id ?? Guid.NewGuid().ToString("N"); }
                return s_Id;
            }
        }
        /// <summary>
        /// Fixed strings chosen by EngineHost.platform, unlike Unity, which reports the device's
        /// actual system; any other platform gets the Windows string.
        /// </summary>
        public static string operatingSystem
        {
            get
            {
                switch (EngineHost.platform)
                {
                    case RuntimePlatform.Android: return "Android OS 9 / API-28 (PPR1.180610.011)";
                    case RuntimePlatform.IPhonePlayer: return "iOS 12.1";
                    case RuntimePlatform.OSXEditor: case RuntimePlatform.OSXPlayer: return "Mac OS X 10.14.0";
                    default: return "Windows 10  (10.0.0) 64bit";
                }
            }
        }
    }

    public static class Random
    {
        /// <summary>
        /// The sequence comes from System.Random seeded by EngineHost, so a given seed does not
        /// reproduce Unity's own random sequence.
        /// </summary>
        static System.Random s_Rng = new System.Random(EngineHost.randomSeed);
        internal static void ResetState() => s_Rng = new System.Random(EngineHost.randomSeed);

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return s_Rng.Next(minInclusive, maxExclusive);
            return s_Rng.Next(maxExclusive + 1, minInclusive + 1);
        }
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        public static float value => (float)s_Rng.NextDouble();
    }
}
