/*
 * Code-behind for a Dialog window; the constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ZenlaLix.WPF.Dialogs
{
	/// <summary>
	/// AutoSettingItemSelector.xaml の相互作用ロジック
	/// </summary>
	public partial class AutoSettingItemSelector : Dialog
	{
		public AutoSettingItemSelector()
		{
			InitializeComponent();
		}
	}
}
