/*
 * Starts marking on the control host. Unlike most commands here, it does not set AllowableStatus
 * or a marking status list, so the base class values apply, and CanOperate adds no check.
 */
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
	/// 加工コマンド
	/// </summary>
	public class MarkingCommand : MarkerOperationCommand
	{
		/// <summary>
		/// 加工コマンドを初期化します。加工の開始はホスト状態の変化を待機します。
		/// </summary>
		public MarkingCommand()
			: base(true)
		{
		}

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
			// Nothing is started when ControlHost is null.
			hostStatus.ControlHost?.StartMarking();
		}

		#endregion
	}
}
