/*
 * Switches the control host into remote operation by calling RemoteLm with 1. SettingStatusCommand
 * calls the same method with 0.
 */
using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using static LmCore.CommonFeatures;

using Navi.Utilities;
using Navi.Process;
using Navi.Messaging;
using LmCore.Exceptions;

namespace Navi.Commands
{
	public class RemoteStatusCommand : MarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// リモート状態コマンドインスタンスを初期化します。
		/// </summary>
		public RemoteStatusCommand()
			: base(true)
		{
			// DataLoad and Kado combine to the flag value 1 | 8 = 9.
			AllowableStatus = AllowableStatusType.DataLoad | AllowableStatusType.Kado;
			// Only AlignmentFileError is rejected, whereas LaserPumpCommand also rejects
			// AlignmentError.
			RejectErrorTypes = new LaserMarkerException.ErrorType[]
			{
				LaserMarkerException.ErrorType.AlignmentFileError,
			};
		}

		#endregion

		#region Method

		/// <summary>
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
		protected override bool CanOperate(ObservableHostStatus hostStatus)
		{
			// Adds no check beyond the constructor's status and error settings.
			return true;
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ObservableHostStatus hostStatus)
		{
			int mode = 1;
			hostStatus.ControlHost?.RemoteLm(mode);
		}

		#endregion
	}
}
