/*
 * Code-behind that only loads its XAML; all window behavior is inherited from Dialog.
 */
using Xceed.Wpf.Toolkit.PropertyGrid;
using Fluent;
using ZenlaLix.WPF.AttachedProperties;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class EnergyMeasureEditor : Dialog
    {
        public EnergyMeasureEditor()
        {
            InitializeComponent();
        }
    }
}
