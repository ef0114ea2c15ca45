/*
 * Blanks the native window titles of the glow windows that ControlzEx's GlowWindowBehavior
 * creates. The behavior's private glowWindows field is read through reflection. Every entry that
 * is an HwndWrapper has its title set to an empty string through user32 SetWindowText.
 */
using ControlzEx.Behaviors;
using ControlzEx.Controls;
using ControlzEx.Controls.Internal;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Animation;

namespace ZenlaLix.WPF.Utilities
{
    internal static class GlowWindowBehaviorExtensionMethods
    {
        internal static void ClearGlowWindowTitle(this GlowWindowBehavior bhv)
        {
            if (null == bhv)
            {
                return;
            }

            // Every failure, whether from reflection or the native call, is swallowed, so the
            // method never throws to its caller.
            try
            {
                const BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod;

                var glowWindowsFI = typeof(GlowWindowBehavior).GetField("glowWindows", bindFlags);
                // If no such field exists, the method quietly does nothing.
                if (null == glowWindowsFI)
                {
                    return;
                }

                var glowWindows = glowWindowsFI.GetValue(bhv);
                // Anything other than a sequence of IGlowWindow is skipped, including a null field
                // value.
                if (glowWindows is IEnumerable<IGlowWindow> glowWindowList)
                {
                    foreach (var glow in glowWindowList)
                    {
                        var native = glow as HwndWrapper;
                        if (null != native)
                        {
                            // A zero handle means there is no native window to rename, so it is
                            // skipped.
                            var handle = native.EnsureHandle();
                            if (IntPtr.Zero != handle)
                            {
                                NativeMethods.SetWindowText(handle, string.Empty);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern bool SetWindowText(IntPtr hWnd, string lpString);
        }
    }
}
