/*
 * Code-behind that only loads its XAML; sizing, title bar and closing come from Dialog.
 */
using Fluent;
using System.Windows;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class FinderMarkingAreaMappingCorrectionDialog : Dialog
    {
        public FinderMarkingAreaMappingCorrectionDialog()
        {
            InitializeComponent();
        }
    }
}
