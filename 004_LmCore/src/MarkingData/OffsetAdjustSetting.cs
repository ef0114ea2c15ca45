/*
 * Holds one adjustable offset entry: X, Y, Z and θ offsets, a power offset, and the entry's index
 * within its parent. Every value setter raises a property-changed notification under the
 * property's own name. FirstError returns an error only when the parent ExternalOffsetSetting uses
 * a table mode and this entry's index lies inside that table. The constructor, InitializeValues
 * and IsInitializeValue all use the same defaults: 0 for every axis and 1000 for power.
 */
using System;
using System.ComponentModel;

using LmCore.Utility;

using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 外部オフセットの設定を表すクラスです。
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SortedPropertyConverter))]
	[LocalizedDisplayName("ExternOffsetSetName")]
	public class OffsetAdjustSetting :
		SettingBase,
		IOffsetData
	{
		/// <summary>
		/// Index of this entry, used by FirstError to test table membership and by ToString to
		/// build the label.
		/// </summary>
		private int offsetNum; // 外部オフセットの番号

		/// <summary>θ方向のオフセット値</summary>
		private int offsetTheta;

		/// <summary>X方向のオフセット値</summary>
		private int offsetX;

		/// <summary>Y方向のオフセット値</summary>
		private int offsetY;

		/// <summary>Z方向のオフセット値</summary>
		private int offsetZ;

		/// <summary>出力パワーのオフセット値</summary>
		private int power;

		/// <summary>
		/// 初期化処理を行います
		/// </summary>
		/// <param name="scope">以前の媒体</param>
		/// <param name="num">オフセットの番号</param>
		public OffsetAdjustSetting(MarkingDataBase scope, int num)
			: base(scope, SettingType.OffsetAdjustSetting)
		{
			// These assignments go through the properties, so each one raises PropertyChanged.
			// They must match the defaults checked by IsInitializeValue.
			this.OffsetTheta = 0;
			this.OffsetX = 0;
			this.OffsetY = 0;
			this.OffsetZ = 0;
			this.Power = 1000;

			// Stored in the field directly, so setting the index raises no notification.
			this.offsetNum = num;
		}

		/// <summary>
		///オフセット設定群の一番目のエラーを取得します。
		/// </summary>
		/// <value>The first error.</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd DD担当者名">PG内部レビューチェック済。</para>
		/// </remarks>
		public override string FirstError
		{
			get
			{
				// An entry with no ExternalOffsetSetting parent never reports an error.
				ExternalOffsetSetting exOfSetting = this.GetParent<ExternalOffsetSetting>();
				if (exOfSetting == null)
				{
					return string.Empty;
				}

				// In these two usage modes the entries are not validated, so any stored value
				// passes.
				if (exOfSetting.Usage == ExternalOffsetUsage.NO_USED ||
					exOfSetting.Usage == ExternalOffsetUsage.SERIAL_DATA)
				{
					return string.Empty;
				}

				// Entries past the end of the active table are ignored. For example, with a table
				// count of 16, indexes 0 to 15 are validated, and index 16 or higher returns an
				// empty string.
				int tableCount = exOfSetting.Usage.GetCollectionCount();
				if (this.OffsetValue >= tableCount)
				{
					return string.Empty;
				}

				// Only entries in use reach the base class validation.
				return base.FirstError;
			}
		}

		/// <summary>
		/// オフセットの番号を取得・設定します
		/// </summary>
		/// <value>オフセットの番号</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public int OffsetValue
		{
			get
			{
				return this.offsetNum;
			}

			set
			{
				this.offsetNum = value;
			}
		}

		/// <summary>
		/// X方向のオフセット値を取得・設定します
		/// </summary>
		/// <value>X方向のオフセット値</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[TypeConverter(typeof(FixedPointConverter))]
		[ShiftableRange(typeof(int), "XFineAdjustValueMin", "XFineAdjustValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
		[FixedPoint(3)]
		[LocalizedCategoryName("RES_EmptyCategoryName")]
		[PropertyOrder((int)DisplayOrder.OffsetX)]
		[LocalizedDisplayName("ExternalOffsetXName")]
		[LocalizedDescription("")]
		public int OffsetX
		{
			get
			{
				return this.offsetX;
			}

			set
			{
				this.offsetX = value;
				// The name passed here must match the property name exactly; the other setters
				// follow the same rule.
				this.RaisePropertyChanged("OffsetX");
			}
		}

		/// <summary>
		/// Y方向のオフセット値を取得・設定します
		/// </summary>
		/// <value>Y方向のオフセット値</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[TypeConverter(typeof(FixedPointConverter))]
		[ShiftableRange(typeof(int), "YFineAdjustValueMin", "YFineAdjustValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
		[FixedPoint(3)]
		[LocalizedCategoryName("RES_EmptyCategoryName")]
		[PropertyOrder((int)DisplayOrder.OffsetY)]
		[LocalizedDisplayName("ExternalOffsetYName")]
		[LocalizedDescription("")]
		public int OffsetY
		{
			get
			{
				return this.offsetY;
			}

			set
			{
				this.offsetY = value;
				this.RaisePropertyChanged("OffsetY");
			}
		}

		/// <summary>
		/// Z方向のオフセット値を取得・設定します
		/// </summary>
		/// <value>Z方向のオフセット値です</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[TypeConverter(typeof(FixedPointConverter))]
		[MachineSpecificRange("PositionZMin", "PositionZMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
		[FixedPoint(3)]
		[LocalizedCategoryName("RES_EmptyCategoryName")]
		[PropertyOrder((int)DisplayOrder.OffsetZ)]
		[LocalizedDisplayName("ExternalOffsetZName")]
		[LocalizedDescription("")]
		[TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_FOCALOFFSET, FunctionLimitKeys.FLK_EXTERNAL_Z_OFFSET })]
		public int OffsetZ
		{
			get
			{
				return this.offsetZ;
			}

			set
			{
				this.offsetZ = value;
				this.RaisePropertyChanged("OffsetZ");
			}
		}

		/// <summary>
		/// θ方向のオフセット値を取得・設定します
		/// </summary>
		/// <value>θ方向のオフセット値</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[TypeConverter(typeof(FixedPointConverter))]
		[ShiftableRange(typeof(int), "RotateAdjustValueMin", "RotateAdjustValueMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources))]
		[FixedPoint(3)]
		[LocalizedCategoryName("RES_EmptyCategoryName")]
		[PropertyOrder((int)DisplayOrder.OffsetTheta)]
		[LocalizedDisplayName("ExternalOffsetThetaName")]
		[LocalizedDescription("")]
		public int OffsetTheta
		{
			get
			{
				return this.offsetTheta;
			}

			set
			{
				this.offsetTheta = value;
				this.RaisePropertyChanged("OffsetTheta");
			}
		}

		/// <summary>
		/// 出力パワーのオフセット値を取得・設定します
		/// </summary>
		/// <value>出力パワーのオフセット値</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(1, 0)]
		[ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
		[LocalizedCategoryName("RES_EmptyCategoryName")]
		[PropertyOrder((int)DisplayOrder.Power)]
		[LocalizedDisplayName("LaserPowerOffsetName")]
		[LocalizedDescription("")]
		public int Power
		{
			get
			{
				return this.power;
			}

			set
			{
				this.power = value;
				this.RaisePropertyChanged("Power");
			}
		}

		/// <summary>
		/// 文字列型に変換します
		/// </summary>
		/// <returns>文字列型</returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public override string ToString()
		{
			// Pads the index to at least four digits, for example 7 gives "0007". An index of
			// 12345 stays "12345".
			return string.Format("{0:0000}", this.offsetNum);
		}

		/// <summary>
		/// 設定された値が初期値であるかどうかを判定します。
		/// </summary>
		/// <returns>設定された値が初期値であるかどうか</returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public bool IsInitializeValue()
		{
			// Returns true only when all five values equal the defaults set in the constructor and
			// in InitializeValues. A power of 0 counts as changed.
			return this.OffsetTheta == 0 && this.OffsetX == 0 && this.OffsetY == 0 && this.OffsetZ == 0 && this.Power == 1000;
		}

		/// <summary>
		/// 初期化されたデータの値を設定します
		/// </summary>
		internal void InitializeValues()
		{
			// Resets every value through its property setter, so each reset raises its own change
			// notification.
			this.OffsetX = 0;
			this.OffsetY = 0;
			this.OffsetZ = 0;
			this.OffsetTheta = 0;
			this.Power = 1000;
		}

		/// <summary>
		/// 表示順序を表す列挙型です。
		/// </summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		private enum DisplayOrder
		{
			/// <summary>
			/// Each member's numeric value (0 to 4) is passed to PropertyOrder, which sets the
			/// display sequence X, Y, Z, θ, Power. Reordering these members changes the displayed
			/// order.
			/// </summary>
			OffsetX,
			OffsetY,
			OffsetZ,
			OffsetTheta,
			Power,
		}
	}
}
