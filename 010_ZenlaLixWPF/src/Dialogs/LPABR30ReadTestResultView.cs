/*
 * Dialog window code-behind with no logic beyond loading its XAML, so its content and bindings are
 * all in markup.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Converters;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// LPABR30ReadTestResultView.xaml の相互作用ロジック
    /// </summary>
    public partial class LPABR30ReadTestResultView : Dialog
    {

        public LPABR30ReadTestResultView()
        {
            // Loads the compiled markup.
            InitializeComponent();
        }
    }
}
