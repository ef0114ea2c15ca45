/*
 * Code-behind for the composite code text editor dialog. The constructor only calls
 * InitializeComponent to load the XAML layout, with no other logic.
 */
using ZenlaLix.WPF.Properties;
using ZenlaLix.WPF.Messaging;
using LmCore.Utility;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// CompositeCodeTextEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class CompositeCodeTextEditor
    {
        public CompositeCodeTextEditor() => InitializeComponent();
    }
}
