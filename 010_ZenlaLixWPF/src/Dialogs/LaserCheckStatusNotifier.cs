/*
 * Dialog window with no code beyond loading its XAML, so its content and any bindings are declared
 * in markup.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// LaserCheckStatusNotifier.xaml の相互作用ロジック
    /// </summary>
    public partial class LaserCheckStatusNotifier : Dialog
    {
        public LaserCheckStatusNotifier()
        {
            InitializeComponent();
        }
    }
}
