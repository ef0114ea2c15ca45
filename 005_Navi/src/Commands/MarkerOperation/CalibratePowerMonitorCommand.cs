/*
 * Calibrates the power monitor through caller-supplied execute and can-execute delegates. It must
 * be built with MarkerOperationCommands.CreateCommand, because GetCommand returns null for
 * delegatable types.
 */
using System;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.Commands.MarkerOperation
{
	/// <summary>
	/// パワーメータキャリブレーションコマンド
	/// </summary>
	internal class CalibratePowerMonitorCommand : DelegatableMarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// パワーメータキャリブレーションコマンドインスタンスを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">可実行処理</param>
		public CalibratePowerMonitorCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			: base(true, execute, canExecute)
		{
			AllowableStatus = AllowableStatusType.None;
			// Uses the same status setup as MeasurePowerCommand and RestoreCommand.
			ToAllowStandbyOnly();
		}

		#endregion
	}
}
