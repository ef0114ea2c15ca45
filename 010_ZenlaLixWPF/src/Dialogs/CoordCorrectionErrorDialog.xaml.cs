/*
 * Error dialog for coordinate correction input. The caller sets the public fields before showing
 * it, and on load the dialog picks exactly one message. OK just sets DialogResult to true.
 */
using System.Windows;
using System.Windows.Controls;

using LmData;
using System.Security.Cryptography;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// CoordCorrectionErrorDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CoordCorrectionErrorDialog
    {
        public float min;
        public float max;
        public bool warn_imcomplete_data;
        public bool warn_file_already_open;
        public CoordCorrectionErrorDialog()
        {
            InitializeComponent();

        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The checks run in order, so the already-open-file message wins when both flags are
            // set. With neither flag set, the range hint shows min and max with one decimal, e.g.
            // 12.34 appears as 12.3.
            if (warn_file_already_open)
            {
                tb_msg.Text = string.Format("保存できません。\n" +
                    "ファイルがすでに開いています");
            }
            else if (warn_imcomplete_data)
            {
                tb_msg.Text = string.Format("粗調整(1回目)が未設定の状態で微調整(2回目)が設定されています。\n" +
                    "設定内容を修正してください");
            }
            else
                tb_msg.Text = string.Format("{0:F1}から{1:F1}の範囲で入力してください", min, max);
        }

    }
}
