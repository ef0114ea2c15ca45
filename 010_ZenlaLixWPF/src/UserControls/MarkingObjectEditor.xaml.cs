/*
 * Code-behind for a user control that only loads its markup through InitializeComponent in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// MarkingObjectEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class MarkingObjectEditor : UserControl
    {
        public MarkingObjectEditor()
        {
            InitializeComponent();
        }
    }
}
