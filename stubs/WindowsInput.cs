// Replacement for the WindowsInput library, which no registry here serves: presses a key through
// user32's keybd_event (Windows only).
using System;
using System.Runtime.InteropServices;
using WindowsInput.Native;

namespace WindowsInput
{
    public class KeyboardSimulator
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// Presses and releases the key.
        /// </summary>
        public void KeyPress(VirtualKeyCode keyCode)
        {
            keybd_event((byte)keyCode, 0, 0, UIntPtr.Zero);
            keybd_event((byte)keyCode, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
        }
    }
}

namespace WindowsInput.Native
{
    /// <summary>
    /// Windows virtual-key codes of the keys the program presses.
    /// </summary>
    public enum VirtualKeyCode
    {
        RETURN = 0x0D,
        F6 = 0x75,
        F7 = 0x76,
        F8 = 0x77,
        VOLUME_MUTE = 0xAD,
        VOLUME_DOWN = 0xAE,
        VOLUME_UP = 0xAF,
    }
}
