/*
 * Begins output simulation on the control host. ApplyOutputSimulateCommand and
 * StopOutputSimulateCommand list OutputSimulate as their marking status.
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
	/// 出力シミュレート可能コマンド
	/// </summary>
	internal class StartOutputSimulateCommand : MarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// 出力シミュレート可能インスタンスを初期化します。
		/// </summary>
		public StartOutputSimulateCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			// Uses the same status setup as StartTestMarkingCommand.
			ToAllowStandbyOnly();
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
			// Nothing starts when ControlHost is null.
			hostStatus.ControlHost?.BeginOutputSimulate();
		}
	}
}
