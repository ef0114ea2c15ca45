/*
 * Three-way apply prompt. OK and No both return DialogResult true and set doApply to true or
 * false, while Cancel returns false and leaves doApply unchanged, so callers must check
 * DialogResult before reading doApply.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// CoordCorrectionapplyDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CoordCorrectionApplyDialog
    {
        public bool doApply;
        public CoordCorrectionApplyDialog()
        {
            InitializeComponent();

        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            doApply = true;
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            doApply = false;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
