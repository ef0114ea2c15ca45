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
	/// カメラ接続プロセストークン
	/// </summary>
	internal enum CameraConnectionProcessToken
	{
		/// <summary>
		/// 接続設定中断確認
		/// </summary>
		Confirm,
	}
}
