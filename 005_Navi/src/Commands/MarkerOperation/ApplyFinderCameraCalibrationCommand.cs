/*
 * Applies finder camera calibration settings to the control host. The setting and a calibrated
 * flag travel together in ApplyFinderCameraCalibrationParam. ApplyEnergyFactorValueCommand uses
 * this command's CanExecute result as its own gate.
 */
using LmCore.MarkingData;
using LmCore.Session;
using Navi.Utilities;

namespace Navi.Commands.MarkerOperation
{
	/// <summary>
	/// ファインダーカメラキャリブレーション設定値適用コマンド
	/// </summary>
	internal class ApplyFinderCameraCalibrationSettingCommand : GenericMarkerOperationCommand<ApplyFinderCameraCalibrationParam>
	{
		#region Construction

		/// <summary>
		/// ファインダーカメラキャリブレーション設定値適用コマンドを初期化します。
		/// </summary>
		internal ApplyFinderCameraCalibrationSettingCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;

			// Standby and Setting are listed, the same as for the energy factor, area mapping and
			// displacement sensor commands.
			AllowableMarkingStatus = new MarkingStatus[]
			{
				MarkingStatus.Standby,
				MarkingStatus.Setting,
			};
			ToAcceptAllErrorTypes();
		}

		#endregion

		#region Method

		/// <summary>
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
		protected override bool CanOperate(ApplyFinderCameraCalibrationParam parameter, ObservableHostStatus hostStatus)
		{
			// Makes no parameter check, which lets ApplyEnergyFactorValueCommand call CanExecute
			// with null.
			return true;
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="parameter">ファインダーカメラキャリブレーション設定値</param>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ApplyFinderCameraCalibrationParam parameter, ObservableHostStatus hostStatus)
		{
			// A null parameter sends nothing. A non-null parameter passes its Setting on
			// unchanged, even when Setting is null.
			if(parameter!=null)
				hostStatus.ControlHost?.ApplyFinderCameraCalibrationSettingValues(parameter.Setting);
		}

		#endregion
	}

	/// <summary>
	/// 設定値
	/// </summary>
	internal class ApplyFinderCameraCalibrationParam
	{
		/// <summary>
		/// Stores both values exactly as given, with no null check.
		/// </summary>
		public ApplyFinderCameraCalibrationParam(FinderCameraCalibrationSetting setting,bool isCalibrated)
		{
			this.Setting = setting;
			this.IsCalibrated = isCalibrated;
		}

		/// <summary>
		/// ファインダーカメラキャリブレーション設定情報
		/// </summary>
		public FinderCameraCalibrationSetting Setting { set; get; }

		/// <summary>
		/// ユーザーによるファインダーカメラキャリブレーションが行われたかどうか
		/// </summary>
		public bool IsCalibrated { set; get; }
	}
}
