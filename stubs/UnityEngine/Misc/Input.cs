// Stand-in of Unity's input (Input, Touch, KeyCode, TouchScreenKeyboard): there is no input device
// here, so no touch, key or button is ever down and the on-screen keyboard is not supported.
using System;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    public partial struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static partial class Input
    {
        private static readonly Touch[] s_Touches = new Touch[0];

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        /// <summary>
        /// Always the origin here, where Unity gives the pointer's current position.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length)
            {
                throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
            }
            return s_Touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default
    }

    public partial class TouchScreenKeyboard
    {
        private TouchScreenKeyboard(string text)
        {
            this.text = text;
        }

        public static bool isSupported { get { return false; } }

        public string text { get; set; }
        public bool active { get; set; }
        public bool wasCanceled { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection)
        {
            return new TouchScreenKeyboard(text ?? string.Empty);
        }
    }
}
