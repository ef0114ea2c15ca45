using System.Windows.Controls;

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// The graphic (logo) files on the marker: a name filter and the file grid, shown for
    /// LogoFileManagementViewModel on the data management page.
    /// </summary>
    public partial class LogoFileManagementView : UserControl
    {
        public LogoFileManagementView()
        {
            InitializeComponent();
        }
    }
}
