/*
 * Code-behind for a Dialog window; its only code loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;
using LmCore.Utility;
using ZenlaLix.WPF.Utilities;

using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ZenlaLix.WPF.Dialogs
{
	public partial class AccessAuthorityDetailEditor : Dialog
	{
		public AccessAuthorityDetailEditor()
		{
			InitializeComponent();
		}
	}
}
