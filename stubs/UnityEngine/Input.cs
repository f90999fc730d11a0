/*
 * Stands in for UnityEngine.Input and KeyCode. There is no keyboard: the host presses a key with
 * PressKey (a stand-in addition), and GetKeyDown reports it during the next frame only.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        /// Presses the key for the next frame (EngineLoop.Step).
        public static void PressKey(KeyCode key)
        {
            _pressed.Add(key);
        }

        internal static void NextFrame()
        {
            _down = _pressed;
            _pressed = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            _pressed.Clear();
            _down.Clear();
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
