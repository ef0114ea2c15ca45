/*
 * Starts a power meter measurement through execute and can-execute delegates supplied when it is
 * built with MarkerOperationCommands.CreateCommand.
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
	/// パワーメータ測定開始コマンド
	/// </summary>
	public class MeasurePowerCommand : DelegatableMarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// パワーメータ測定開始コマンドインスタンスを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">可実行処理</param>
		public MeasurePowerCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			: base(true, execute, canExecute)
		{
			AllowableStatus = AllowableStatusType.None;
			// Uses the same status setup as CalibratePowerMonitorCommand and RestoreCommand.
			ToAllowStandbyOnly();
		}

		#endregion
	}
}
