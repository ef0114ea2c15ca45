/*
 * Code-behind for the terminal connection editor dialog. Its constructor only loads the XAML
 * markup through InitializeComponent and adds no logic of its own.
 */
using ZenlaLix.WPF.UserControls;
using System;
using System.Windows.Controls;
using LmCore.MarkingData;
using Livet;
using Navi.ViewModels;
using Console = System.Diagnostics.Debug;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// TerminalConnectionEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class TerminalConnectionEditor : Dialog
    {
        public TerminalConnectionEditor()
        {
            InitializeComponent();
        }
    }
}
