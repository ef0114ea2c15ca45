using Xceed.Wpf.Toolkit.PropertyGrid;
using Fluent;
using ZenlaLix.Navi.DrawCommands;
using ZenlaLix.Navi.Utilities;
using ZenlaLix.WPF.AttachedProperties;
using LmCore.Message;
using System.Windows;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class EnergyMeasureEditor : Dialog
    {
        public EnergyMeasureEditor()
        {
            // This creates the threshold, energy measure and guide view parameter grids.
            InitializeComponent();
        }
    }
}
