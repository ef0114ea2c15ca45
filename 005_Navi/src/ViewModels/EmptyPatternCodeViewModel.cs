namespace Navi.ViewModels
{
	/// <summary>
	/// 枠なしの縁取りパターンの ViewModel クラスです。
	/// </summary>
	/// <seealso cref="PatternCodeViewModelBase"/>
	public class EmptyPatternCodeViewModel : PatternCodeViewModelBase
	{
		#region Constructors

		/// <summary>
		/// Code '\0' with display name "0" is the no-frame entry the editor puts first.
		/// </summary>
		internal EmptyPatternCodeViewModel()
			: base('\0', "0")
		{
		}

		#endregion
	}
}
