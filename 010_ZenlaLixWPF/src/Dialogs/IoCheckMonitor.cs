using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Navi.ViewModels;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// IoCheckMonitor.xaml の相互作用ロジック
    /// </summary>
    public partial class IoCheckMonitor : Dialog
    {
        /// <summary>
        /// Loads the monitor's XAML-defined layout; named controls are null until
        /// InitializeComponent has run.
        /// </summary>
        public IoCheckMonitor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model drops status refreshes while IsVisible is false, and only the view can
        /// tell it; Window.IsVisible is read-only, so it is handed over here.
        /// </summary>
        private void Dialog_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is IoCheckMonitorViewModel vm)
            {
                vm.IsVisible = IsVisible;
            }
        }
    }
}
