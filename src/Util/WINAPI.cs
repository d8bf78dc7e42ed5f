/*
 * Declares the Win32 call that PressPlayerKey uses to focus the player.
 */
using System.Runtime.InteropServices;

namespace KTVConsole2.Util
{
    internal class WINAPI
    {
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(System.IntPtr hWnd);
    }
}
