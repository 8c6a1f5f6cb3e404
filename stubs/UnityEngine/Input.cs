// Stand-in for the Unity engine's Input: mouse button 0, keys and touches as the host sets them
// (Engine.SetMouse, SetKey, SetTouches). Down and up last for one frame. While no touches are set,
// the held mouse counts as the first touch, as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool held, down, up;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Vector2[] touches;

        public static Vector3 mousePosition => mouse;

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static int touchCount => touches != null ? touches.Length : held || up ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            return new Touch { position = touches != null ? touches[index] : (Vector2)mouse };
        }

        internal static void EndFrame()
        {
            down = up = false;
            keysDown.Clear();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100
    }
}
