// Stand-in for Unity's engine (UnityEngine): Time (fixed 60 frames a second), Screen, and Input set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 1f / 60f;

        /// <summary>Game time as a double: frameCount / 60, so waits of whole frames come out exact.</summary>
        internal static double exactTime;

        public static float time => (float)exactTime;
        public static float deltaTime => FrameLength;
        public static float smoothDeltaTime => FrameLength;
        public static float unscaledDeltaTime => FrameLength;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            exactTime = 0;
            frameCount = 0;
        }

        internal static void NextFrame()
        {
            frameCount++;
            exactTime = frameCount / 60.0;
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>
    /// The host sets the pointer and keys for the next frame (Press, Move, Release, PressKey); the
    /// one-frame flags (button down, key down) clear at the end of the frame that saw them.
    /// </summary>
    public static class Input
    {
        static bool buttonHeld, buttonDown;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>Mouse button 0 goes down at position.</summary>
        public static void Press(Vector2 position)
        {
            mousePosition = position;
            buttonHeld = true;
            buttonDown = true;
        }

        public static void Move(Vector2 position) => mousePosition = position;

        /// <summary>Mouse button 0 goes up where it is.</summary>
        public static void Release()
        {
            buttonHeld = false;
        }

        /// <summary>The key is down during the next frame only.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            buttonDown = false;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            buttonHeld = false;
            mousePosition = Vector3.zero;
            multiTouchEnabled = false;
        }
    }
}
