using System.Windows;
using static LmCore.CommonFeatures;
using LmCore.Exceptions;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;

namespace Navi.Process
{
	/// <summary>
	/// ロゴ図形登録処理プロセストークン
	/// </summary>
	internal enum LogoFileImportProcessToken
	{
		/// <summary>
		/// 完了確認
		/// </summary>
		Confirm,

		/// <summary>
		/// ロゴファイルオープン
		/// </summary>
		OpenFile,

		/// <summary>
		/// 旧形式データ変換確認
		/// </summary>
		CompatModel,

		/// <summary>
		/// ロゴ変換
		/// </summary>
		LogoConv,

		/// <summary>
		/// リネーム確認
		/// </summary>
		Rename
	}

	/// <summary>
	/// ロゴ図形読み込み結果
	/// </summary>
	internal enum LogoFileRegistrationResult
	{
		/// <summary>
		/// 読込成功
		/// </summary>
		IsSucceeded,

		/// <summary>
		/// キャンセル
		/// </summary>
		IsCancelled,

		/// <summary>
		/// 読込失敗
		/// </summary>
		IsFailed
	}
}
