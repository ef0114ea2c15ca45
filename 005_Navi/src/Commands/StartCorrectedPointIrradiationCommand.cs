/*
 * Starts corrected point irradiation through execute and can-execute delegates supplied when it is
 * built via MarkerOperationCommands.CreateCommand. The class itself only sets its status rules.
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
	/// 倍率補正機構経由による照射補正照射送出開始可能コマンド
	/// </summary>
	internal class StartCorrectedPointIrradiationCommand : DelegatableMarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// 倍率補正機構経由による照射補正照射送出開始可能コマンドインスタンスを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">可実行処理</param>
		public StartCorrectedPointIrradiationCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			: base(true, execute, canExecute)
		{
			AllowableStatus = AllowableStatusType.None;
			// Uses the same status setup as StartPointIrradiationCommand.
			ToAllowStandbyOnly();
		}

		#endregion
	}
}
