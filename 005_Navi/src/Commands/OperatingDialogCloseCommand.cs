using System;
using System.Windows;

using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using static LmCore.CommonFeatures;
using Navi.Utilities;
using Navi.Process;

namespace Navi.Commands
{
	/// <summary>
	/// 動作中ダイアログ閉じるコマンド
	/// </summary>
	public class OperatingDialogCloseCommand : DelegatableMarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// 動作中ダイアログ閉じるコマンドインスタンスを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		public OperatingDialogCloseCommand(Action<ObservableHostStatus> execute)
			: this(execute, p => true)
		{
		}

		/// <summary>
		/// 動作中ダイアログ閉じるコマンドインスタンスを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">可実行処理</param>
		public OperatingDialogCloseCommand(Action<ObservableHostStatus> execute, Predicate<ObservableHostStatus> canExecute)
			: base(false, execute, canExecute)
		{
			// Accepts every operating status and all error types, so the dialog can be closed
			// whatever state the marker ended in. Standby and Setting are the listed marking
			// statuses.
			AllowableStatus = AllowableStatusType.All;
			AllowableMarkingStatus = new MarkingStatus[]
			{
				MarkingStatus.Standby,
				MarkingStatus.Setting,
			};
			ToAcceptAllErrorTypes();
		}

		#endregion

		#region Method

		/// <summary>
		/// 可実行判定を行います。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <returns>可実行な場合はtrue。それ以外の場合はfalse。</returns>
		protected override bool CanExecute(object parameter)
		{
			var hostStatus = HostStatusMonitor.GetInstance().HostStatus;
			// Any connection type other than Online returns true, which skips every status check
			// while the marker is not online.
			if (HostConnectionType.Online != hostStatus.ConnectionType)
			{
				return true;
			}

			return base.CanExecute(parameter);
		}

		#endregion
	}
}
