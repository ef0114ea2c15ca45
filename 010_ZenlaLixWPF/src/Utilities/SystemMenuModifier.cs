/*
 * Removes window system-menu commands that the window's resize mode and close permission do not
 * allow, and blocks the same commands when they arrive as messages. ToMenuItemIDs maps the two
 * settings to command IDs, and DeleteMenus strips matching items from the native system menu.
 * HandleWindowProcedure, called from a window hook, marks WM_SYSCOMMAND messages for those
 * commands as handled, and also Alt+F4 key-downs when closing is forbidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace ZenlaLix.WPF.Utilities
{
    internal class SystemMenuModifier
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const uint SC_RESTORE = 0xF120;
        private const uint SC_SIZE = 0xF000;
        private const uint SC_MINIMIZE = 0xF020;
        private const uint SC_MAXIMIZE = 0xF030;
        private const uint SC_CLOSE = 0xF060;
        private const uint MF_BYPOSITION = 0x00000400;
        private const int VK_F4 = 0x73;

        internal static void DeleteMenus(IntPtr hWnd, ResizeMode resizeMode, bool canClose)
        {
            DeleteMenus(hWnd, ToMenuItemIDs(resizeMode, canClose));
        }

        /// <summary>
        /// Only ever sets handled to true, never back to false, so an earlier handler's decision is
        /// kept; other messages are left untouched.
        /// </summary>
        internal static void HandleWindowProcedure(int msg, IntPtr wParam, ref bool handled, ResizeMode resizeMode, bool canClose)
        {
            if (WM_SYSCOMMAND == msg)
            {
                // メニュー選択
                var ids = ToMenuItemIDs(resizeMode, canClose);
                // For example, 0xF063 masks to 0xF060, which matches SC_CLOSE.
                var command = wParam.ToInt32() & 0xFFF0; // 下位の4ビットは予約されているので、上位部分のみを取得する。
                if (ids.Contains((uint)command))
                {
                    handled = true;
                }
            }
            else if (WM_SYSKEYDOWN == msg)
            {
                // シャットアウト
                var keyCode = wParam.ToInt32();
                if (VK_F4 == keyCode && !canClose)
                {
                    // 閉じるを禁止している。
                    handled = true;
                }
            }
        }

        /// <summary>
        /// NoResize blocks restore, size, minimize and maximize. CanMinimize keeps minimize and
        /// restore but blocks size and maximize, and other modes block nothing. SC_CLOSE is added
        /// when closing is not allowed, so CanMinimize with canClose false gives SC_SIZE,
        /// SC_MAXIMIZE and SC_CLOSE.
        /// </summary>
        private static IEnumerable<uint> ToMenuItemIDs(ResizeMode resizeMode, bool canClose)
        {
            // 選択できなくするメニューを決める。
            var result = new List<uint>();

            switch (resizeMode)
            {
                case ResizeMode.NoResize:
                    result.AddRange(new[] { SC_RESTORE, SC_SIZE, SC_MINIMIZE, SC_MAXIMIZE });
                    break;

                case ResizeMode.CanMinimize:
                    result.AddRange(new[] { SC_SIZE, SC_MAXIMIZE });
                    break;
            }

            if (!canClose)
            {
                result.Add(SC_CLOSE);
            }

            return result;
        }

        private static void DeleteMenus(IntPtr hWnd, IEnumerable<uint> targetIds)
        {
            if (IntPtr.Zero == hWnd)
            {
                return;
            }

            // システムメニューを取得
            var hMenu = NativeMethods.GetSystemMenu(hWnd, false);
            // GetSystemMenu with false returns the window's own editable copy of the system menu;
            // a zero handle means there is none to change.
            if (IntPtr.Zero == hMenu)
            {
                return;
            }

            bool deleteAny = false;
            var count = NativeMethods.GetMenuItemCount(hMenu);
            // Walks positions from last to first, so deleting by position never shifts an item not
            // yet visited.
            for (var i = count - 1; 0 <= i; i--)
            {
                // Separators and submenus carry no SC_ command ID, so they never match a target.
                var menuId = NativeMethods.GetMenuItemID(hMenu, i);
                if (targetIds.Contains(menuId))
                {
                    // メニューを削除する
                    if (NativeMethods.DeleteMenu(hMenu, (uint)i, MF_BYPOSITION))
                    {
                        deleteAny = true;
                        if (SC_CLOSE == menuId)
                        {
                            // 閉じるボタンを消した後は、直線の区切り線が残っているので消す。
                            var j = i - 1;
                            // Deletes whatever item sits directly above the removed close item,
                            // and decrements i so the loop does not visit that position again.
                            if (0 <= j)
                            {
                                NativeMethods.DeleteMenu(hMenu, (uint)j, MF_BYPOSITION);
                                i--;
                            }
                        }
                    }
                }
            }

            // The menu bar is redrawn only when something was actually removed.
            if (deleteAny)
            {
                NativeMethods.DrawMenuBar(hWnd);
            }
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

            [DllImport("user32.dll")]
            public static extern int GetMenuItemCount(IntPtr hMenu);

            [DllImport("user32.dll")]
            public static extern uint GetMenuItemID(IntPtr hMenu, int nPos);

            [DllImport("user32.dll")]
            public static extern bool DeleteMenu(IntPtr hMenu, uint uPosition, uint uFlags);

            [DllImport("user32.dll")]
            public static extern bool DrawMenuBar(IntPtr hWnd);
        }
    }
}
