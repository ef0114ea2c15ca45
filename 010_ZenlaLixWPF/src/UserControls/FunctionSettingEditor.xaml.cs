/*
 * Code-behind for a user control tagged with a DepictKey attribute. Its constructor only loads the
 * XAML content, and the class derives from the fully qualified WPF UserControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// FunctionSettingEditor.xaml の相互作用ロジック
    /// </summary>
    [LmCore.UserControls.DepictKey("15C3EF9F-FAC2-437C-9E02-BF6078F2E362")]
    public partial class FunctionSettingEditor : System.Windows.Controls.UserControl
    {
        public FunctionSettingEditor()
        {
            InitializeComponent();
        }
    }
}
