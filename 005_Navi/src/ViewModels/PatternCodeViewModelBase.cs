namespace Navi.ViewModels
{
	/// <summary>
	/// 縁取りパターンの ViewModel 基底クラスです。
	/// </summary>
	/// <remarks>
	/// 縁取りパターンの値と、表示する名前のセットです。
	/// </remarks>
	/// <seealso cref="CharCodeViewModel"/>
	public abstract class PatternCodeViewModelBase : CharCodeViewModel
	{
		#region Constructors

		/// <summary>
		/// Adds nothing to CharCodeViewModel; it lets the empty entry and the font entries share
		/// one list type.
		/// </summary>
		protected PatternCodeViewModelBase(char code, string displayName)
			: base(code, displayName)
		{
		}

		#endregion
	}
}
