/*
 * Code-behind for a Dialog whose layout and bindings live in its XAML; the constructor only builds
 * that markup.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// IpConnectionInput.xaml の相互作用ロジック
    /// </summary>
    public partial class IpConnectionInput : Dialog
    {
        public IpConnectionInput()
        {
            InitializeComponent();
        }
    }
}
