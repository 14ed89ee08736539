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
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            exactTime = 0;
            frameCount = 0;
            timeScale = 1f;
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
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319,
    }

    /// <summary>
    /// The host sets the pointer and keys for the next frame (Press, Move, Release, PressKey); the
    /// one-frame flags (button down/up, key down) clear at the end of the frame that saw them.
    /// </summary>
    public static class Input
    {
        static bool buttonHeld, buttonDown, buttonUp;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);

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
            if (buttonHeld) buttonUp = true;
            buttonHeld = false;
        }

        /// <summary>The key is down during the next frame only.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            buttonDown = false;
            buttonUp = false;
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
