/*
 * Code-behind for the compatibility editor dialog; the constructor only calls InitializeComponent
 * to load the XAML layout.
 */
using ZenlaLix.WPF.Properties;
using LmCore.Utility;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// CompatibilityEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class CompatibilityEditor
    {
        public CompatibilityEditor() => InitializeComponent();
    }
}
