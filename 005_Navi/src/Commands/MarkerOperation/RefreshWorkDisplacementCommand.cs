/*
 * Refreshes the work displacement through delegates supplied when it is built via
 * MarkerOperationCommands.CreateCommand. The constructor only sets the status rules.
 */
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;
using System;

namespace Navi.Commands.MarkerOperation
{
	/// <summary>
	/// ワーク変位値取得コマンド
	/// </summary>
	internal class RefreshWorkDisplacementCommand : DelegatableMarkerOperationCommand
	{
		public RefreshWorkDisplacementCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			: base(true, execute, canExecute)
		{
			AllowableStatus = AllowableStatusType.None;
			ToAllowStandbyOnly();
		}
	}
}
