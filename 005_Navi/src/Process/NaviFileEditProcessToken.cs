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
	/// 保存・保存中止確認処理プロセストークン
	/// </summary>
	internal enum NaviFileEditProcessToken
	{
		/// <summary>
		/// データ保存（リネーム）
		/// </summary>
		Rename,		
	}
}
