/*
 * Code-behind for the terminal simulator dialog. Its constructor only loads the XAML markup and
 * adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// TerminalSimulator.xaml の相互作用ロジック
    /// </summary>
    public partial class TerminalSimulator : Dialog
    {
        public TerminalSimulator()
        {
            InitializeComponent();
        }
    }
}
