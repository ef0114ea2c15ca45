/*
 * Code-behind that only loads its XAML; Dialog supplies window behavior.
 */
using ZenlaLix.WPF.AttachedProperties;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class FinderSettingEditor : Dialog
    {
        public FinderSettingEditor()
        {
            InitializeComponent();
        }
    }
}
