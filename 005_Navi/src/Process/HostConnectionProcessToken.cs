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
	/// ホスト接続プロセスプロセストークン
	/// </summary>
	internal enum HostConnectionProcessToken
	{
		/// <summary>
		/// オンライン設定中断確認
		/// </summary>
		Confirm,
	}
}
