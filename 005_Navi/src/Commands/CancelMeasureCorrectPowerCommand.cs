/*
 * Cancels a laser power measurement through execute and can-execute delegates that the creator
 * supplies via MarkerOperationCommands.CreateCommand, because GetCommand returns null for
 * delegatable commands.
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
using LmCore.Exceptions;

namespace Navi.Commands
{
	/// <summary>
	/// パワーメータ補正値測定中止コマンド
	/// </summary>
	public class CancelMeasureCorrectPowerCommand : DelegatableMarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// パワーメータ補正値測定中止コマンドインスタンスを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">可実行処理</param>
		public CancelMeasureCorrectPowerCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			: base(true, execute, canExecute)
		{
			AllowableStatus = AllowableStatusType.None;
			// MeasureLaserPower is the only listed marking status, so the command targets a
			// measurement already running.
			AllowableMarkingStatus = new MarkingStatus[]
			{
				MarkingStatus.MeasureLaserPower,
			};
		}

		#endregion
	}
}
