/*
 * Stops point irradiation on the control host. It is listed for the PointIrradation status, and
 * that status is checked again at the moment of execution.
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
	internal class StopPointIrradiationCommand : MarkerOperationCommand
	{
		public StopPointIrradiationCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			AllowableMarkingStatus = new MarkingStatus[] { MarkingStatus.PointIrradation };
		}

		/// <summary>
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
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
			var status = hostStatus.MarkingStatus;
			// The status is read again here, so if it has changed since the availability check, no
			// stop request is sent.
			if (MarkingStatus.PointIrradation == status)
			{
				hostStatus.ControlHost?.StopPointIrradation();
			}
		}
	}
}
