// Stand-in for Unity's value types and small static classes (UnityEngine), written for this
// project: only what the game's scripts and the player call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    }

    /// <summary>Kept as Euler angles; a new Quaternion is no rotation.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }

        public static Color LerpUnclamped(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
    }

    /// <summary>Seeded by the player's --seed.</summary>
    public static class Random
    {
        internal static System.Random generator = new System.Random();

        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * (float)generator.NextDouble(); }
    }

    /// <summary>50 frames a second, one fixed step a frame.</summary>
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get { return 0.02f * timeScale; } }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { Escape }

    public enum TextureFormat { DXT1 }

    public static class Debug
    {
        public static void Log(object message) { Host.Out("log " + message); }
    }

    public static class Application
    {
        public static void OpenURL(string url) { Host.Out("url " + url); }

        /// <summary>Prints quit and ends the run after the frame.</summary>
        public static void Quit() { Host.quitRequested = true; }
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class HideInInspector : Attribute { }

    public static class Input
    {
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static KeyCode? keyDown, keyUp;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
        public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
    }
}
