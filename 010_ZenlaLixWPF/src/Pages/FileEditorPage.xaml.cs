/*
 * Code-behind for the file editor page; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Pages {
	/// <summary>FileEditorPage.xaml の相互作用ロジック</summary>
	public partial class FileEditorPage : UserControl {
		public FileEditorPage()
		{
			InitializeComponent();
		}
	}
}
