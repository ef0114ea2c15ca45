using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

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
    }
}
