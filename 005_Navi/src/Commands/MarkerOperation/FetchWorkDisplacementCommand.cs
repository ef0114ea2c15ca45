/*
 * Reads the current work displacement from the selected control host. The result is kept in
 * Displacement, where the caller reads it after executing the command.
 */
using LmCore;
using static LmCore.CommonFeatures;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;

namespace Navi.Commands.MarkerOperation
{
	/// <summary>
	/// ワーク変位取得コマンド
	/// </summary>
	internal class FetchWorkDisplacementCommand : GenericMarkerOperationCommand<MarkingFile>
	{
		public FetchWorkDisplacementCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;
			ToAllowStandbyOnly();
		}

		/// <summary>
		/// ワーク変位の最新値
		/// </summary>
		public int? Displacement { get; private set; }

		protected override bool CanOperate(MarkingFile file, ObservableHostStatus hostStatus)
		{
			return true;
		}

		protected override void Operate(MarkingFile file, ObservableHostStatus hostStatus)
		{
			// A null parameter falls back to the current marking file.
			var markingFile = file ?? MarkingDataManager.GetCurrentFile();
			if (null == markingFile)
			{
				// With no file, Displacement keeps its earlier value.
				return;
			}

			// ワーク位置設定を取得
			var type = markingFile.General.GetAutoFocus();

			int work_position = 0;
			// Reads from SelectedHostHolder rather than from hostStatus.ControlHost.
			var hdl = SelectedHostHolder.SelectedControlHost;
			// A null host counts as a failed read, so Displacement becomes null.
			var ret = hdl?.TryGetDisplacement(type, out work_position) ?? false;
			if (!ret)
			{
				Displacement = null;
			}
			else
			{
				Displacement = work_position;
			}
		}
	}
}
