/*
 * Code-behind that only loads its markup, relying on Dialog for sizing and closing.
 */
using Fluent;
using ZenlaLix.WPF.AttachedProperties;
using System.Windows;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class EnergyRatioEditor : Dialog
    {
        public EnergyRatioEditor()
        {
            InitializeComponent();
        }
    }

}
