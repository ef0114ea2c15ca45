/*
 * Runs a restore through delegates supplied when it is built with
 * MarkerOperationCommands.CreateCommand. GetCommand returns null for this type.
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
	/// リストアコマンド
	/// </summary>
	public class RestoreCommand : DelegatableMarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// リストアコマンドインスタンスを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">可実行処理</param>
		public RestoreCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			: base(true, execute, canExecute)
		{
			AllowableStatus = AllowableStatusType.None;
			// Uses the same status setup as MeasurePowerCommand and CalibratePowerMonitorCommand.
			ToAllowStandbyOnly();
		}

		#endregion
	}
}
