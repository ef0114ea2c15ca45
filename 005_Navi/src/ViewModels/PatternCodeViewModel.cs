/*
 * Represents one border pattern character, with a 100 by 100 thumbnail drawn from the 2D font
 * slot.
 */
using System.Windows;
using System.Windows.Media;
using LmCore.Utility;

namespace Navi.ViewModels
{
	/// <summary>
	/// 単体の縁取りパターンの ViewModel クラスです。
	/// </summary>
	/// <seealso cref="PatternCodeViewModelBase"/>
	public class PatternCodeViewModel : PatternCodeViewModelBase
	{
		#region Constructors

		internal PatternCodeViewModel(char code, string displayName)
			: base(code, displayName)
		{
		}

		#endregion

		#region PatternCodeViewModelBase

		protected override ImageSource GetThumbnail(char code)
		{
			// Uses the same font slot as the editor's character list, so each thumbnail matches a
			// listed entry.
			return VectorHelper.GetCharCodeThumbnail(code, LmData.Properties.Constants.Default.FontSlotNo2D, new Size(100.0, 100.0));
		}

		#endregion
	}
}
