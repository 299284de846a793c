// Stand-in for the Unity engine API (UnityEngine): Time, Screen, Application, Debug, SystemInfo, Resources, LayerMask.
// Plain version for running the game's scripts outside the engine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float deltaTime => 1f / 30;
        public static float fixedDeltaTime => 1f / 30;
        public static float time => (float)now;
        public static float timeScale => 1;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static string dataPath { get; internal set; } = Directory.GetCurrentDirectory();
        public static string persistentDataPath { get; internal set; } = Directory.GetCurrentDirectory();

        public static void OpenURL(string url) => EngineHost.Log("OpenURL: " + url);

        // Sends OnApplicationQuit at the end of the frame and tells the host to stop.
        public static void Quit() => Engine.quitQueued = true;
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log(Text(message));
        public static void LogWarning(object message) => EngineHost.Log("Warning: " + Text(message));
        public static void LogError(object message) => EngineHost.Log("Error: " + Text(message));

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class SystemInfo
    {
        private static string id;

        // Hex SHA-1 of this machine's id (or of its name, where the id can't be read).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    string source;
                    try { source = File.ReadAllText("/etc/machine-id"); }
                    catch (Exception) { source = Environment.MachineName; }
                    id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
                }
                return id;
            }
        }
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        // The engine's built-in layers.
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }
}
