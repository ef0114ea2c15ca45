/*
 * Runs a test marking of either the given file or the current file. Operate picks the file and
 * requires the laser to be pumped. It resolves the flying settings from the root's common setting,
 * overridden by the file's own. It can also replace the requested position with a freshly measured
 * work displacement and report that value through FetchDisplacementAction. StopTestMarkingCommand
 * sends the cancel only while the status is TestMarking.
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
using System.Windows;

namespace Navi.Commands
{
	/// <summary>
	/// テストマーキング実行コマンド
	/// </summary>
	public class StartTestMarkingCommand : GenericMarkerOperationCommand<Tuple<MarkingFile, bool, int>>
	{
		#region Construction

		/// <summary>
		/// テストマーキング実行コマンドインスタンスを初期化します。
		/// </summary>
		public StartTestMarkingCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			ToAllowStandbyOnly();
		}

		#endregion

		#region Property
		/// <summary>
		/// The caller sets this to receive the measured displacement, or null when the read fails.
		/// The getter is private, so only this command invokes it.
		/// </summary>
		public Action<int?> FetchDisplacementAction { private get; set; } = null;

		#endregion

		#region Method

		/// <summary>
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
		protected override bool CanOperate(Tuple<MarkingFile, bool, int> parameter, ObservableHostStatus hostStatus)
		{
			// A current file is required even when the parameter names a different file.
			if (null == MarkingDataManager.GetCurrentFile())
			{
				return false;
			}

			return MarkingDataManager.CanOperate(ExecutableOperationId.TestMarking);
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(Tuple<MarkingFile, bool, int> parameter, ObservableHostStatus hostStatus)
		{
			// Item1 is the file to mark. Item2 asks for a displacement measurement. Item3 is the
			// position used when no measurement is made.
			MarkingFile markingFile = parameter.Item1;
			bool displacement = parameter.Item2;
			int position = parameter.Item3;

			MarkingFile file = markingFile ?? MarkingDataManager.GetCurrentFile();
			if (null == file)
			{
				return;
			}

			// Any pump status other than Pumped ends the call without marking.
			if (hostStatus.LaserPumpStatus != LaserPumpType.Pumped)
			{
				return;
			}

			// フライングモードの設定値を取得
			FlyingModeOptions flyingMode = FlyingModeOptions.STILL;
			FlyingDirectionOptions flyingDirection = FlyingDirectionOptions.TO_PLUS_X;
			int flyingDelayDistance = 0;
			RootFile rootFile = MarkingDataManager.MyRoot;

			CommonFlyingSetting commonSetting = rootFile?.FlyingSetting;
			FlyingSetting flyingSetting = file?.FlyingSetting;
			// Without a common setting, the defaults STILL, TO_PLUS_X and 0 are used, even if the
			// file has a flying setting of its own.
			if (null != commonSetting)
			{
				flyingMode = OverridingFlyingSetting.GetMode(commonSetting, flyingSetting);
				flyingDirection = OverridingFlyingSetting.GetDirection(commonSetting, flyingSetting);
				flyingDelayDistance = OverridingFlyingSetting.GetDelayDistance(commonSetting, flyingSetting);
			}

			// ワーク変位測定フラグON
			if (displacement == true)
			{
				// ワーク変位測定値取得
				AutoFocusType type = file?.General?.GetAutoFocus() ?? AutoFocusType.Unused;
				int work_position = 0;
				var hdl = hostStatus.ControlHost;
				bool ret = hdl?.TryGetDisplacement(type, out work_position) ?? false;
				if (!ret)
				{
					// A failed read reports null and abandons the test marking.
					FetchDisplacementAction?.Invoke(null);
					return;
				}
				// For example, with Item3 = 5 and a measured value of 120, marking happens at 120.
				position = work_position;

				FetchDisplacementAction?.Invoke(work_position);
			}
			
			// True only when the marked file is the current file. For example, a null Item1 falls
			// back to the current file and gives true.
			bool fillingData = (file == MarkingDataManager.GetCurrentFile());
			hostStatus.ControlHost?.TestMarking(file, fillingData, flyingMode, flyingDirection, flyingDelayDistance, position);
		}

		#endregion
	}

	/// <summary>
	/// テストマーキング中止コマンド
	/// </summary>
	public class StopTestMarkingCommand : MarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// テストマーキング中止コマンドインスタンスを初期化します。
		/// </summary>
		public StopTestMarkingCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			AllowableMarkingStatus = new MarkingStatus[] { MarkingStatus.TestMarking };
		}

		#endregion

		#region Method

		/// <summary>
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
		protected override bool CanOperate(ObservableHostStatus hostStatus)
		{
			// Checks the TestMarking status here as well as through the constructor's list.
			return (MarkingStatus.TestMarking == hostStatus.MarkingStatus);
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ObservableHostStatus hostStatus)
		{
			hostStatus.ControlHost?.TestCancel();
		}

		#endregion
	}
}
