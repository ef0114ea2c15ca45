using System.Windows;

using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using static LmCore.CommonFeatures;

using Navi.Messaging;

namespace Navi.Process
{
	/// <summary>
	/// マーキングデータファイル読込処理プロセストークン
	/// </summary>
	internal enum NaviFileOpenProcessToken
	{
		/// <summary>
		/// 完了確認
		/// </summary>
		Confirm,

		/// <summary>
		/// ファイルのパスを指定してファイルを開く
		/// </summary>
		OpenFile,

		/// <summary>
		/// 待機メッセージ
		/// </summary>
		Busy,

		/// <summary>
		/// 更新ディレクトリ変更確認
		/// </summary>
		CompatDir,

		/// <summary>
		/// 旧形式変換確認
		/// </summary>
		CompatModel,

		/// <summary>
		/// 保存モードファイル変更提案
		/// </summary>
		CompatOption,

		/// <summary>
		/// 旧形式詳細確認
		/// </summary>
		CompatLog,
	}
}
