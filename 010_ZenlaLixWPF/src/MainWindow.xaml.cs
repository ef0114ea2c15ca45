/*
 * Main ribbon window. After the base glow behavior is set up, it clears that behavior's window
 * title. Whenever a bound title-bar value updates its target, it queues a fresh measure and
 * arrange of the ribbon title bar at idle priority.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using ControlzEx.Behaviors;
using Fluent;
using Microsoft.Xaml.Behaviors;
using ZenlaLix.WPF.Properties;
using ZenlaLix.WPF.UserControls;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF
{
    public partial class MainWindow : RibbonWindow
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }

        protected override void InitializeGlowWindowBehavior()
        {
            base.InitializeGlowWindowBehavior();

            // Windows 10(22H2) 環境下でリボンを折りたたんだ際のタイトルバーのタイトル領域のサイズがおかしくなる現象を回避するおまじない.
            GlowWindowBehavior glowWindowBehavior =
                Interaction.GetBehaviors(this)?.OfType<GlowWindowBehavior>()?.LastOrDefault();

            // Acts on the last GlowWindowBehavior attached to the window. If several are attached,
            // only that one's title is cleared.
            glowWindowBehavior.ClearGlowWindowTitle();
        }

        /// <summary>
        /// Raised when a binding with target-update notification pushes a new value, so the title
        /// bar is laid out again for the new content.
        /// </summary>
        private void TitleBarRelatedContexts_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            this.UpdateTitleBarLayout();
        }

        private void UpdateTitleBarLayout()
        {
            RibbonTitleBar tb = this.TitleBar;

            if (tb == null)
            {
                return;
            }

            // Deferred to ApplicationIdle so it runs after pending layout and rendering, when
            // ActualWidth and ActualHeight reflect the new content.
            tb.Dispatcher.BeginInvoke(
                DispatcherPriority.ApplicationIdle,
                new Action(
                    delegate ()
                    {
                        if (tb != null)
                        {
                            Size size = new Size(tb.ActualWidth, tb.ActualHeight);
                            tb.Measure(size);
                            tb.InvalidateMeasure();
                            tb.InvalidateArrange();

                            // A synchronous UpdateLayout is forced only on a loaded title bar.
                            // Otherwise the invalidations wait for the normal layout pass.
                            if (tb.IsLoaded == true)
                            {
                                tb.UpdateLayout();
                            }
                        }
                    }));
        }
    }
}
