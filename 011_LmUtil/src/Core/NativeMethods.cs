using System;
using System.Runtime.InteropServices;

namespace LmUtil.Core
{
    /// <summary>
    /// Win32 APIの操作に関する機能を提供します。
    /// </summary>
    internal static class NativeMethods
    {
        private const uint SC_CLOSE = 0xF060;
        private const uint MF_BYCOMMAND = 0x00000000;

        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern IntPtr/*HWND*/ GetConsoleWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr/*HMENU*/ GetSystemMenu(IntPtr/*HWND*/ hWnd, uint/*BOOL*/ bRevert);

        [DllImport("user32.dll")]
        private static extern uint/*BOOL*/ RemoveMenu(IntPtr/*HMENU*/ hMenu, uint nPosition, uint wFlags);

        /// <summary>
        /// コンソール画面のクローズボタンを無効にします。
        /// </summary>
        internal static void DisableConsoleCloseButton()
        {
            // This is zero when the process has no console window, and then the menu is left
            // alone.
            IntPtr hWnd;
            // Where the Windows console API is missing (Mono on Linux) there is no window to change.
            try { hWnd = GetConsoleWindow(); } catch (TypeLoadException) { return; }
            if (IntPtr.Zero == hWnd) return;
            // A bRevert of 0 returns the current system menu so it can be changed.
            IntPtr hMenu = GetSystemMenu(hWnd, 0);
            if (IntPtr.Zero == hMenu) return;
            // MF_BYCOMMAND makes SC_CLOSE a command ID rather than a position. Removing it
            // disables the close button.
            RemoveMenu(hMenu, SC_CLOSE, MF_BYCOMMAND);
        }

        /// <summary>
        /// コンソール画面のクローズボタンを有効にします。
        /// </summary>
        internal static void EnableConsoleCloseButton()
        {
            IntPtr hWnd = GetConsoleWindow();
            if (IntPtr.Zero == hWnd) return;
            // A bRevert of 1 resets the system menu to its default, which brings Close back. The
            // returned handle is not needed.
            GetSystemMenu(hWnd, 1);
        }
    }
}
