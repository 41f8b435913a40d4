// Stand-in for Unity's Input: the mouse, keys and touches are fed by the host (example/) frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        A = 97,
        C = 99,
        D = 100,
        E = 101,
        Q = 113,
        S = 115,
        W = 119,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Nothing in this stub adds to touches, so touchCount is always 0 and GetTouch always
        /// throws, unlike Unity, which reports the current touches.
        /// </summary>
        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);

        /// <summary>The host presses a mouse button for the coming frame.</summary>
        internal static void PressMouseButton(int button) => buttonsDown.Add(button);

        internal static void HoldKey(KeyCode key, bool held)
        {
            if (held)
            {
                keysHeld.Add(key);
            }
            else
            {
                keysHeld.Remove(key);
            }
        }

        internal static void EndFrame() => buttonsDown.Clear();
    }
}
