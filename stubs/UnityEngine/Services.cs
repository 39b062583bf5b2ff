// Stand-in for the engine's Time, Input, PlayerPrefs, Application, SystemInfo, Screen and Handheld.
// One frame is 1/60 s; the host sets the finger between frames; PlayerPrefs live in a text file the host
// names, so a second start remembers; the phone's vibration is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime { get { return 1f / 60f; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
    }

    public enum KeyCode { Mouse0 }

    public static class Input
    {
        // The finger as the host sets it between frames, and as it was in the frame before.
        public static bool touching;
        static bool wasTouching;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button) { return touching && !wasTouching; }
        public static bool GetMouseButtonUp(int button) { return !touching && wasTouching; }
        public static bool GetKey(KeyCode key) { return touching; }
        public static bool GetKeyUp(KeyCode key) { return GetMouseButtonUp(0); }

        internal static void EndFrame() { wasTouching = touching; }
    }

    public static class PlayerPrefs
    {
        public static string FilePath = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                return values;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.ContainsKey(key) ? Values[key] : defaultValue; }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, int>();
            File.Delete(FilePath);
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string identifier = "com.example.cakestack";
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "host-device";
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[device] the phone vibrates"); }
    }
}
