/*
 * Forwards output simulation values to the control host. It is listed only for the OutputSimulate
 * marking status, which StopOutputSimulateCommand also uses, and StartOutputSimulateCommand begins
 * that simulation.
 */
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using Navi.Utilities;

namespace Navi.Commands
{
	/// <summary>
	/// 出力シミュレーション適用コマンド
	/// </summary>
	internal class ApplyOutputSimulateCommand : GenericMarkerOperationCommand<OutputSimulateInfo>
	{
		#region Construction

		/// <summary>
		/// 出力シミュレーション適用コマンドを初期化します。
		/// </summary>
		public ApplyOutputSimulateCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;

			AllowableMarkingStatus = new MarkingStatus[] { MarkingStatus.OutputSimulate };
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds no check of its own beyond the status settings made in the constructor.
		/// </summary>
		protected override bool CanOperate(OutputSimulateInfo parameter, ObservableHostStatus hostStatus)
		{
			return true;
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="parameter">出力シミュレーション情報</param>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(OutputSimulateInfo parameter, ObservableHostStatus hostStatus)
		{
			// Nothing is sent when ControlHost is null.
			hostStatus.ControlHost?.ApplyOutputSimulateValues(parameter);
		}

		#endregion
	}
}
