// Stand-in for UnityEngine.Application, Screen, SystemInfo and their enums: settings the host gives, URLs opened and Quit recorded, log messages raised.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Dutch = 6,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Polish = 27,
        Portuguese = 28,
        Spanish = 34,
        Unknown = 42
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Every Debug message (exceptions the frame loop catches included), for the host and the tests.
        public static event LogCallback logMessageReceived;

        static string s_PersistentDataPath;

        // Set by the host; by default "PersistentData" under the current directory. The folder is created on first use.
        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
            set { s_PersistentDataPath = value; }
        }

        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool isEditor
        {
            get { return false; }
        }

        // Stand-in-only: what OpenURL was called with, and whether Quit was called.
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool HasQuit { get; private set; }

        // There is no browser or store here: the address is logged.
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        // Sends OnApplicationQuit to the scripts; the host decides when to stop running frames.
        public static void Quit()
        {
            HasQuit = true;
            Engine.SendToAll("OnApplicationQuit");
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
                logMessageReceived(condition, stackTrace, type);
        }

        internal static void Reset()
        {
            OpenedURLs.Clear();
            HasQuit = false;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        static Screen()
        {
            width = 2048;
            height = 1536;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        // Stable for a persistent-data folder: kept in a file there, made once.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }
}
