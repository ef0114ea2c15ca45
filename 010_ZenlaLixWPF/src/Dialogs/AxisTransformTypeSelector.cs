/*
 * Code-behind for the axis transform type selector; the constructor only loads its XAML-defined
 * content.
 */
using System.Windows.Controls;
using ZenlaLix.WPF.Properties;
using LmCore.Utility;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class AxisTransformTypeSelector
    {
        public AxisTransformTypeSelector() => InitializeComponent();
    }
}
