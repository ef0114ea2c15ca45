/*
 * Sends a laser power correction factor to the control host, and takes its availability from the
 * finder camera calibration apply command.
 */
using System.Windows.Input;
using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using Navi.Utilities;

namespace Navi.Commands.MarkerOperation
{
	/// <summary>
	/// レーザパワー補正係数設定値適用可能コマンド
	/// </summary>
	internal class ApplyEnergyFactorValueCommand : GenericMarkerOperationCommand<uint>
	{
		#region Construction

		/// <summary>
		/// レーザパワー補正係数設定値適用可能コマンドを初期化します。
		/// </summary>
		internal ApplyEnergyFactorValueCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;

			AllowableMarkingStatus = new MarkingStatus[]
			{
				MarkingStatus.Standby,
				MarkingStatus.Setting
			};

			ToAcceptAllErrorTypes();
		}

		#endregion

		#region Method

		protected override bool CanOperate(uint parameter, ObservableHostStatus hostStatus)
		{
			// Gets the shared instance from the registry, which creates it on the first request.
			ICommand command = MarkerOperationCommands.GetInstance().GetCommand<ApplyFinderCameraCalibrationSettingCommand>();
			// That command's CanOperate returns true for any parameter, so null is accepted and
			// the answer comes from its other checks.
			return command.CanExecute(null);
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="parameter">レーザパワー補正係数</param>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(uint parameter, ObservableHostStatus hostStatus)
		{
			// Nothing is sent when hostStatus or ControlHost is null.
			hostStatus?.ControlHost?.ApplyEnergyFactorValue(parameter);
		}

		#endregion
	}


}
