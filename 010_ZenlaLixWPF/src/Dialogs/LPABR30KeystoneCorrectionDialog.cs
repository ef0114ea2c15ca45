/*
 * Code-behind for a Dialog with no members beyond its constructor, so all of its display and
 * interaction is declared in the paired XAML.
 */
using ZenlaLix.WPF.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Livet;
using Navi;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// LPABR30KeystoneCorrectionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LPABR30KeystoneCorrectionDialog : Dialog
    {

        public LPABR30KeystoneCorrectionDialog()
        {
            // Builds the element tree defined in XAML.
            InitializeComponent();
        }
    }
}
