/*
 * WPF user control code-behind with no state or logic of its own beyond loading its XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// SystemReservationSettingViewType1.xaml の相互作用ロジック
    /// </summary>
    public partial class SystemReservationSettingViewType1 : UserControl
    {
        public SystemReservationSettingViewType1()
        {
            InitializeComponent();
        }
    }
}
