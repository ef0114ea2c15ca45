using static LmCore.CommonFeatures;
using LmCore.Exceptions;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;
using System.Windows;

namespace Navi.Process
{
	/// <summary>
	/// マーカーフォント登録処理プロセストークン
	/// </summary>
	internal enum MarkerFontImportProcessToken
	{
		/// <summary>
		/// 完了確認
		/// </summary>
		Confirm,

		/// <summary>
		/// リネーム確認
		/// </summary>
		Rename,

		/// <summary>
		/// フォントファイルオープン
		/// </summary>
		OpenFile
	}
}
