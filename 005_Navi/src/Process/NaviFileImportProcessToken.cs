using System.Windows;

using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using static LmCore.CommonFeatures;

using Navi.Messaging;
using LmCore.Exceptions;

namespace Navi.Process
{
	/// <summary>
	/// マーキングデータファイル入庫処理プロセストークン
	/// </summary>
	internal enum NaviFileImportProcessToken
	{
		/// <summary>
		/// 完了確認
		/// </summary>
		Confirm,

		/// <summary>
		/// 入庫対象ファイルの選択
		/// </summary>
		Select,

		/// <summary>
		/// 待機メッセージ
		/// </summary>
		Busy
	}
}
