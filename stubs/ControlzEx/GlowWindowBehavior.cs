// Stand-in for ControlzEx (compile-only; WPF does not run here): GlowWindowBehavior, the behavior
// that surrounds a window with glow windows, and the glow window types it holds.
using System;
using System.Collections.Generic;
using System.Windows;
using ControlzEx.Controls;
using ControlzEx.Controls.Internal;
using Microsoft.Xaml.Behaviors;

namespace ControlzEx.Controls
{
    /// <summary>
    /// One of the glow windows around a window.
    /// </summary>
    public interface IGlowWindow
    {
    }
}

namespace ControlzEx.Controls.Internal
{
    /// <summary>
    /// A native window created on demand.
    /// </summary>
    public abstract class HwndWrapper
    {
        private IntPtr handle;

        /// <summary>
        /// Returns the window handle, creating the window if it does not exist yet.
        /// </summary>
        public IntPtr EnsureHandle()
        {
            if (handle == IntPtr.Zero)
            {
                handle = CreateWindowCore();
            }
            return handle;
        }

        /// <summary>Creates the native window and returns its handle.</summary>
        protected abstract IntPtr CreateWindowCore();
    }
}

namespace ControlzEx.Behaviors
{
    /// <summary>
    /// Surrounds the window with glow windows; here it keeps the (empty) list of glow windows.
    /// </summary>
    public class GlowWindowBehavior : Behavior<Window>
    {
        private readonly List<IGlowWindow> glowWindows = new List<IGlowWindow>();
    }
}
