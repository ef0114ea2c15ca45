/*
 * Applies a finder camera marking area mapping to the control host, but only when every corner of
 * the near, base and far mappings holds a non-negative point. CanOperate does that validation and
 * uses IsCornerPointSet for each single corner. Operate forwards the setting unchanged. The
 * parameter class wraps the setting so that it can be passed as a command parameter.
 */
using System.Windows;
using LmCore.MarkingData;
using LmCore.Session;
using Navi.Utilities;

namespace Navi.Commands.MarkerOperation
{
	/// <summary>
	/// ファインダーカメラマーキングエリアマッピング設定値適用コマンド
	/// </summary>
	internal class ApplyFinderMarkingAreaMappingSettingCommand : GenericMarkerOperationCommand<ApplyFinderMarkingAreaMappingSettingParam>
	{
		#region Construction

		/// <summary>
		/// ファインダーカメラマーキングエリアマッピング設定値適用コマンドを初期化します。
		/// </summary>
		internal ApplyFinderMarkingAreaMappingSettingCommand()
			: base(true)
		{
			AllowableStatus = AllowableStatusType.None;

			// This is the same Standby and Setting list used by the other setting-apply commands
			// in this folder.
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
		/// 動作実行可能判定を行います。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <param name="hostStatus">ホストステータス</param>
		/// <returns>動作実行可能な場合はtrue。そうでない場合はfalse。</returns>
		protected override bool CanOperate(ApplyFinderMarkingAreaMappingSettingParam parameter, ObservableHostStatus hostStatus)
		{
			// A missing piece anywhere from the parameter down to one of the three mappings
			// disables the command instead of throwing.
			if (parameter == null ||
				parameter.Setting == null ||
				parameter.Setting.NearMarkingAreaMapping == null ||
				parameter.Setting.BaseMarkingAreaMapping == null ||
				parameter.Setting.FarMarkingAreaMapping == null)
			{
				return false;
			}

			// All twelve corners must pass, and && stops at the first corner that fails. For
			// example, a Base TopRight of (-1, 40) returns false, and the remaining Base and Far
			// corners are never checked.
			return IsCornerPointSet(parameter.Setting.NearMarkingAreaMapping.TopLeft)
				&& IsCornerPointSet(parameter.Setting.NearMarkingAreaMapping.TopRight)
				&& IsCornerPointSet(parameter.Setting.NearMarkingAreaMapping.BottomLeft)
				&& IsCornerPointSet(parameter.Setting.NearMarkingAreaMapping.BottomRight)
				&& IsCornerPointSet(parameter.Setting.BaseMarkingAreaMapping.TopLeft)
				&& IsCornerPointSet(parameter.Setting.BaseMarkingAreaMapping.TopRight)
				&& IsCornerPointSet(parameter.Setting.BaseMarkingAreaMapping.BottomLeft)
				&& IsCornerPointSet(parameter.Setting.BaseMarkingAreaMapping.BottomRight)
				&& IsCornerPointSet(parameter.Setting.FarMarkingAreaMapping.TopLeft)
				&& IsCornerPointSet(parameter.Setting.FarMarkingAreaMapping.TopRight)
				&& IsCornerPointSet(parameter.Setting.FarMarkingAreaMapping.BottomLeft)
				&& IsCornerPointSet(parameter.Setting.FarMarkingAreaMapping.BottomRight);
		}

		/// <summary>
		/// 動作を実行します。
		/// </summary>
		/// <param name="parameter">ファインダーカメラマーキングエリアマッピング設定情報</param>
		/// <param name="hostStatus">ホストステータス</param>
		protected override void Operate(ApplyFinderMarkingAreaMappingSettingParam parameter, ObservableHostStatus hostStatus)
		{
			// Checks for null again on its own. A non-null parameter forwards Setting as it is.
			if(parameter!=null)
				hostStatus.ControlHost?.ApplyFinderMarkingAreaMappingSettingValues(parameter.Setting);
		}

		private bool IsCornerPointSet(Point point)
		{
			// Zero counts as set, so (0, 0) passes. Only a negative X or Y marks a corner as
			// unset.
			return point.X >= 0 && point.Y >= 0;
		}

		#endregion
	}

	/// <summary>
	/// Carries the mapping setting as this command's parameter.
	/// </summary>
	internal class ApplyFinderMarkingAreaMappingSettingParam
	{
		/// <summary>
		/// パラメータコンストラクタ
		/// </summary>
		/// <param name="setting">ファインダーカメラマーキングエリアマッピング設定情報</param>
		public ApplyFinderMarkingAreaMappingSettingParam(FinderMarkingAreaMappingSetting setting)
		{
			this.Setting = setting;
		}

		/// <summary>
		/// ファインダーカメラマーキングエリアマッピング設定情報
		/// </summary>
		public FinderMarkingAreaMappingSetting Setting { set; get; }
	}
}
