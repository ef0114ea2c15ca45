using System.Windows.Controls;
using LmCore.Utility;
using Navi.Configurations;
using ZenlaLix.WPF.Configurations;
using ZenlaLix.WPF.Models;
using ZenlaLix.WPF.Utilities;

using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ZenlaLix.WPF.Dialogs
{
	public partial class AccessAuthorityDetailEditor : Dialog
	{
		/// <summary>
		/// Takes no arguments so ShowDialogInteractionMessageAction can create it by type; the
		/// content arrives as DataContext.
		/// </summary>
		public AccessAuthorityDetailEditor()
		{
			InitializeComponent();
		}
	}
}
