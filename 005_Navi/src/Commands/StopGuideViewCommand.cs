/*
 * Stops the guide view on the control host, then sets the guide run-forever configuration to 0. It
 * is listed for the GuideView marking status, and CanOperate checks that status again.
 */
using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using static LmCore.CommonFeatures;
using LmCore.Exceptions;

using Navi.Utilities;
using Navi.Process;
using Navi.Messaging;

namespace Navi.Commands
{
	/// <summary>
	/// ガイドビュー停止コマンド
	/// </summary>
	public class StopGuideViewCommand : MarkerOperationCommand
	{
		#region Method

		/// <summary>
		/// ガイドビュー停止コマンドインスタンスを初期化します。
		/// </summary>
		public StopGuideViewCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			AllowableMarkingStatus = new MarkingStatus[] { MarkingStatus.GuideView };
		}

		/// <summary>
		/// 動作実行可能判定
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。それ以外の場合はfalse。</returns>
		protected override bool CanOperate(ObservableHostStatus hostStatus)
		{
			return MarkingStatus.GuideView == hostStatus.MarkingStatus;
		}

		/// <summary>
		/// 動作実行
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ObservableHostStatus hostStatus)
		{
			// Each call reads ControlHost again, and both calls are skipped when it is null.
			hostStatus.ControlHost?.StopGuideView();
			hostStatus.ControlHost?.SetGuideConfigRunForever(0);
		}

		#endregion
	}
}
