/*
 * Code-behind that only loads its markup; Dialog supplies window behavior.
 */
using ZenlaLix.WPF.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class FontFileSelector : Dialog
    {
        public FontFileSelector()
        {
            InitializeComponent();
        }
    }
}
