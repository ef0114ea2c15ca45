/*
 * Leaves remote operation when remote is active, and otherwise stops marking that is in progress.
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
	/// Setting状態コマンド
	/// </summary>
	public class SettingStatusCommand : MarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// Setting状態コマンドインスタンスを初期化します。
		/// </summary>
		public SettingStatusCommand()
			: base(true)
		{
			// DataLoad, Remote and Kado combine to 1 | 2 | 8 = 11, which is every flag except
			// BackupRestore.
			AllowableStatus = AllowableStatusType.DataLoad | AllowableStatusType.Remote | AllowableStatusType.Kado;
			ToAcceptAllErrorTypes();
		}

		#endregion

		/// <summary>
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
		protected override bool CanOperate(ObservableHostStatus hostStatus)
		{
			// True in exactly the two cases that Operate handles, so the command is enabled only
			// when it has something to do.
			return MarkingStatus.Marking == hostStatus.MarkingStatus || hostStatus.IsRemote;
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ObservableHostStatus hostStatus)
		{
			// Remote takes priority. When both conditions hold, only RemoteLm(0) is sent, and
			// marking is not stopped here.
			if (hostStatus.IsRemote)
			{
				hostStatus.ControlHost?.RemoteLm(0);
			}
			else
			{
				if (MarkingStatus.Marking == hostStatus.MarkingStatus)
				{
					hostStatus.ControlHost?.StopMarking();
				}
			}
		}
	}
}
