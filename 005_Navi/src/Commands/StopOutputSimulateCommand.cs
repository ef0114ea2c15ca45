/*
 * Ends output simulation on the control host. It is listed only for the OutputSimulate status,
 * which ApplyOutputSimulateCommand also uses, and CanOperate adds no check.
 */
using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using static LmCore.CommonFeatures;

using Navi.Utilities;
using Navi.Process;
using Navi.Messaging;

namespace Navi.Commands
{
	/// <summary>
	/// 出力シミュレート不可能コマンド
	/// </summary>
	internal class StopOutputSimulateCommand : MarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// 出力シミュレート不可能コマンドインスタンスを初期化します。
		/// </summary>
		public StopOutputSimulateCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			// StartOutputSimulateCommand instead uses the same status setup as the standby-side
			// commands.
			AllowableMarkingStatus = new MarkingStatus[] { MarkingStatus.OutputSimulate };
		}

		#endregion

		protected override bool CanOperate(ObservableHostStatus hostStatus)
		{
			return true;
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ObservableHostStatus hostStatus)
		{
			// Nothing is sent when ControlHost is null.
			hostStatus.ControlHost?.EndOutputSimulate();
		}
	}
}
