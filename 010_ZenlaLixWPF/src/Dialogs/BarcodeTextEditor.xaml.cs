/*
 * Code-behind for the barcode text editor dialog. The constructor only calls InitializeComponent
 * to load the XAML layout, and nothing else is defined.
 */
using ZenlaLix.WPF.Properties;
using ZenlaLix.WPF.Messaging;
using LmCore.Utility;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// BarcodeTextEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class BarcodeTextEditor
    {
        public BarcodeTextEditor() => InitializeComponent();
    }
}
