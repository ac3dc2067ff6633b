// A stand-in for the Unity engine: input as the host sets it, the camera, the screen and the
// player's static services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Backspace, Tab, Delete, BackQuote, Alpha1, Alpha2, Alpha3, E, S, LeftShift, RightShift }

    /// <summary>Down and Up answers hold for the one frame of the change.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        internal static readonly bool[] buttons = new bool[3], lastButtons = new bool[3];

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);

        public static bool GetMouseButton(int button) => buttons[button];

        public static bool GetMouseButtonUp(int button) => !buttons[button] && lastButtons[button];

        internal static bool GetMouseButtonDown(int button) => buttons[button] && !lastButtons[button];

        internal static void EndFrame()
        {
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            buttons.CopyTo(lastButtons, 0);
        }
    }

    /// <summary>Orthographic: orthographicSize is half the view's height in world units.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.scene.Where(g => g.IsLive).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unit, centre.y + (position.y - Screen.height / 2f) * unit, centre.z + position.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Time
    {
        /// <summary>
        /// Every frame counts as exactly 0.02 s, where Unity measures each frame's real duration.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Application
    {
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is { Length: > 0 } path ? path
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "wifi");

        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static float value => (float)source.NextDouble();

        /// <summary>The maximum is exclusive.</summary>
        public static int Range(int min, int max) => source.Next(min, max);
    }
}
