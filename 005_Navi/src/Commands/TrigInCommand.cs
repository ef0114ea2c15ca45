/*
 * Sends a run trigger to the control host during marking. It refuses when IsKadoStatus or
 * IsReadyStatus is false, when no file is current, when the file uses step triggering or flying
 * mode, or when the last trigger was at most one second ago.
 */
using System;
using static LmCore.CommonFeatures;
using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.Commands
{
	/// <summary>
	/// トリガ入力コマンド
	/// </summary>
	public class TrigInCommand : MarkerOperationCommand
	{
		/// <summary>
		/// Starting at MinValue keeps the very first trigger from being throttled.
		/// </summary>
		private DateTime dtOperate = DateTime.MinValue;

		#region Construction

		/// <summary>
		/// トリガ入力コマンドインスタンスを初期化します。
		/// </summary>
		public TrigInCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.Kado;
			AllowableMarkingStatus = new MarkingStatus[] { MarkingStatus.Marking };
		}

		#endregion

		#region Method

		/// <summary>
		/// 動作実行可能判定
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。それ以外の場合はfalse。</returns>
		protected override bool CanOperate(ObservableHostStatus hostStatus)
		{
			if (!hostStatus.IsKadoStatus || !hostStatus.IsReadyStatus)
			{
				return false;
			}

			var currentFile = MarkingDataManager.GetCurrentFile();
			if (null == currentFile)
			{
				return false;
			}

			var triggerMode = currentFile.GetTriggerMode();
			if (TriggerModeOptions.Step == triggerMode)
			{
				return false;
			}

			var flyingMode = currentFile.GetFlyingMode(MarkingDataManager.MyRoot);
			if (FlyingModeOptions.FLYING == flyingMode)
			{
				return false;
			}

			// For example, a trigger at 10:00:00.000 blocks further triggers until after
			// 10:00:01.000, so a check at 10:00:00.900 returns false.
			if (this.dtOperate.AddSeconds(1) >= DateTime.Now)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ObservableHostStatus hostStatus)
		{
			// The time is recorded before the call, so the throttle starts even when ControlHost
			// is null.
			this.dtOperate = DateTime.Now;
			hostStatus.ControlHost?.InputRunTrig();
		}

		#endregion
	}
}
