using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using static LmCore.CommonFeatures;
using LmCore.Exceptions;

using Navi.Utilities;
using Navi.Process;
using Navi.Messaging;

namespace Navi.Commands
{
	/// <summary>
	/// レーザ発振コマンド
	/// </summary>
	public class LaserPumpCommand : MarkerOperationCommand
	{
		#region Construction

		/// <summary>
		/// レーザ発振コマンドインスタンスを初期化します。
		/// </summary>
		public LaserPumpCommand()
			: base(true)
		{
			// Allowed while the Kado (processing mode) status is set.
			AllowableStatus = AllowableStatusType.Kado;
			// Alignment file errors and alignment errors are the listed error types that disable
			// this command.
			RejectErrorTypes = new LaserMarkerException.ErrorType[] { LaserMarkerException.ErrorType.AlignmentFileError, LaserMarkerException.ErrorType.AlignmentError };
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
			return true;
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ObservableHostStatus hostStatus)
		{
			// Toggle: the argument is true only when the pump status is None; any other pump
			// status passes false.
			bool inStdby = (LaserPumpType.None == hostStatus.LaserPumpStatus);
			hostStatus.ControlHost?.LaserPump(inStdby);
		}

		#endregion
	}
}
