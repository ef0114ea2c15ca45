// Stand-in for ControlzEx (compile-only; WPF does not run here): WindowChromeWindow, the window
// base that draws its own chrome and attaches a glow behavior, and the WindowChrome attached property.
using System.Windows;
using ControlzEx.Behaviors;
using Microsoft.Xaml.Behaviors;

namespace ControlzEx
{
    /// <summary>
    /// A window that attaches a GlowWindowBehavior when it is initialized.
    /// </summary>
    public class WindowChromeWindow : Window
    {
        /// <inheritdoc/>
        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            InitializeGlowWindowBehavior();
        }

        /// <summary>
        /// Attaches the glow behavior to this window.
        /// </summary>
        protected virtual void InitializeGlowWindowBehavior()
        {
            Interaction.GetBehaviors(this).Add(new GlowWindowBehavior());
        }
    }

    /// <summary>
    /// Attached properties of the window chrome.
    /// </summary>
    public static class WindowChrome
    {
        /// <summary>
        /// Whether an element inside the chrome area takes mouse input instead of acting as caption.
        /// </summary>
        public static readonly DependencyProperty IsHitTestVisibleInChromeProperty =
            DependencyProperty.RegisterAttached("IsHitTestVisibleInChrome", typeof(bool), typeof(WindowChrome),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
    }
}
