namespace ZenlaLix.WPF.Dialogs
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// AuthoritySelector.xaml の相互作用ロジック
	/// </summary>
	public partial class AuthoritySelector : Dialog
	{
		/// <summary>
		/// Created by type; the view model is assigned as DataContext afterwards.
		/// </summary>
		public AuthoritySelector()
		{
			InitializeComponent();
		}
	}
}
