/*
 * Dialog code-behind with no logic of its own; construction just loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class SimpleTextEditor : Dialog
    {
        public SimpleTextEditor()
        {
            InitializeComponent();
        }
    }
}
