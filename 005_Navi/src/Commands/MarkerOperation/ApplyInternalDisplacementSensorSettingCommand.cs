/*
 * Applies internal displacement sensor settings to the control host. The setting is wrapped in
 * ApplyInternalDisplacementSensorSettingParam. CanOperate adds no check of its own, so the
 * constructor's status settings decide availability.
 */
using LmCore.MarkingData;
using LmCore.Session;
using Navi.Utilities;

namespace Navi.Commands.MarkerOperation
{
	/// <summary>
	/// 内蔵変位センサ設定値適用コマンド
	/// </summary>
	internal class ApplyInternalDisplacementSensorSettingCommand : GenericMarkerOperationCommand<ApplyInternalDisplacementSensorSettingParam>
	{
		/// <summary>
		/// 内蔵変位センサ設定値適用コマンドを初期化します。
		/// </summary>
		public ApplyInternalDisplacementSensorSettingCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;

			// Standby and Setting are listed, the same as for the finder camera commands.
			AllowableMarkingStatus = new MarkingStatus[]
			{
				MarkingStatus.Standby,
				MarkingStatus.Setting,
			};
			ToAcceptAllErrorTypes();
		}

		/// <summary>
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
		protected override bool CanOperate(ApplyInternalDisplacementSensorSettingParam parameter, ObservableHostStatus hostStatus)
		{
			// Unlike the area mapping command, this one does not validate the setting's contents
			// before applying it.
			return true;
		}
		
		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="parameter">内蔵変位センサ設定値</param>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ApplyInternalDisplacementSensorSettingParam parameter, ObservableHostStatus hostStatus)
		{
			// A null parameter, hostStatus or ControlHost each cause the call to be skipped.
			if(parameter!=null)
				hostStatus?.ControlHost?.ApplyInternalDisplacementSensorSettingValues(parameter.Setting);
		}
	}

	/// <summary>
	/// Wraps the sensor setting so it can be used as the command parameter.
	/// </summary>
	internal class ApplyInternalDisplacementSensorSettingParam
	{
		/// <summary>
		/// パラメータコンストラクタ
		/// </summary>
		/// <param name="setting">内蔵変位センサ設定情報</param>
		public ApplyInternalDisplacementSensorSettingParam(InternalDisplacementSensorSetting setting)
		{
			this.Setting = setting;
		}

		/// <summary>
		/// 内蔵変位センサ設定情報
		/// </summary>
		public InternalDisplacementSensorSetting Setting { set; get; }
	}
}
