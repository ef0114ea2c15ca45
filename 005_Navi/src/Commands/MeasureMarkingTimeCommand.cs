/*
 * Pairs a delegate-driven command that starts marking time measurement with a cancel command that
 * calls the control host directly. The cancel command is listed only for the MeasureMarkingTime
 * status.
 */
using System;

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
	/// Built through MarkerOperationCommands.CreateCommand, with execute and can-execute delegates
	/// supplied by the caller.
	/// </summary>
	public class MeasureMarkingTimeCommand : DelegatableMarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// マーキング時間測定開始コマンドインスタンスを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">可実行処理</param>
		public MeasureMarkingTimeCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			: base(true, execute, canExecute)
		{
			AllowableStatus = AllowableStatusType.None;
			ToAllowStandbyOnly();
		}

		#endregion

	}

	/// <summary>
	/// マーキング時間測定中止コマンド
	/// </summary>
	public class CancelMeasureMaringTimeCommand : MarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// マーキング時間測定中止コマンドインスタンスを初期化します。
		/// </summary>
		public CancelMeasureMaringTimeCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			AllowableMarkingStatus = new MarkingStatus[]
			{
				MarkingStatus.MeasureMarkingTime,
			};
		}

		#endregion

		#region Method

		/// <summary>
		/// Adds no check beyond the constructor's status settings.
		/// </summary>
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
			// Sends the cancel request. Nothing happens when ControlHost is null.
			hostStatus.ControlHost?.CancelMeasureMarkingTime();
		}

		#endregion
	}
}
