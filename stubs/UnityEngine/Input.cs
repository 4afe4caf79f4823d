// Stand-in for the Unity engine's Input and Screen: mouse, buttons and keys set by the start program through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static Vector3 s_mouse;
        internal static readonly bool[] s_buttons = new bool[3];
        internal static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_mouse; } }

        public static bool GetMouseButton(int button) { return s_buttons[button]; }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }
}
