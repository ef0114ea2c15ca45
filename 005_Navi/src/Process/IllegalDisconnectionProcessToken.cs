using static LmCore.CommonFeatures;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;
using System.Windows;

namespace Navi.Process
{
	/// <summary>
	/// 意図しない切断プロセストークン
	/// </summary>
	internal enum IllegalDisconnectionProcessToken
	{
		/// <summary>
		/// オンライン再接続確認
		/// </summary>
		Confirm,
	}
}
