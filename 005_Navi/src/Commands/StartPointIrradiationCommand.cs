/*
 * Starts point irradiation on the control host. The laser power, pulse cycle, seconds, system
 * offset flag and pulse width come from the parameter. StopPointIrradiationCommand is listed for
 * the PointIrradation status.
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
	internal class StartPointIrradiationCommand : GenericMarkerOperationCommand<PointIrradationCommandParameter>
	{
		public StartPointIrradiationCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			ToAllowStandbyOnly();
		}

		/// <summary>
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
		protected override bool CanOperate(PointIrradationCommandParameter parameter, ObservableHostStatus hostStatus)
		{
			// Availability comes from MarkingDataManager for the PointIrradiate operation. Neither
			// the parameter nor the host status is consulted.
			return MarkingDataManager.CanOperate(ExecutableOperationId.PointIrradiate);
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(PointIrradationCommandParameter parameter, ObservableHostStatus hostStatus)
		{
			// Nothing is sent when ControlHost is null.
			hostStatus.ControlHost?.DoPointIrradation(parameter.LaserPower, parameter.PulseCycle, parameter.Seconds, parameter.ApplySystemOffsetPower, parameter.PulseWidth);
		}
	}
}
