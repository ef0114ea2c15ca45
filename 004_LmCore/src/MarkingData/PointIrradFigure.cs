using System;
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 図形座標（点照射）を表すクラスです。
	/// </summary>
	/// <remarks>
	/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
	/// </remarks>
	[
		Serializable,
		TypeConverter(typeof(SortedPropertyConverter)),
		LocalizedDisplayName("FigureTypePointName"),
	]
	[CompatibilitySupport]
	public class PointIrradFigure : Figure
	{
		#region メンバ変数
		/// <summary>照射位置X</summary>
		private int startPointX;
		/// <summary>照射位置Y</summary>
		private int startPointY;
		/// <summary>照射時間</summary>
		private int irradiationTime = 1000;

		/// <summary>レーザパルス数</summary>
		private int laserPulse;
		#endregion

		/// <summary>
		/// 点照射座標オブジェクトを生成します。
		/// </summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		public PointIrradFigure()
			: base(string.Empty)
		{
			// The base gets an empty name. IrradiationTime starts at 1000 from its field
			// initializer, while the start point and LaserPulse start at 0.
			this.FigureObjectType = FigureType.POINT;
		}

		#region プロパティ
		/// <summary>
		/// X方向の位置を取得・設定します。
		/// </summary>
		/// <value>X方向の位置</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			Browsable(false),
		]
		public override int PositionX
		{
			get
			{
				return base.PositionX;
			}

			set
			{
				// An assignment acts as a shift. The base position is forced back to 0 and the
				// value is added to StartPointX. With StartPointX at 5000, setting PositionX to
				// 200 gives StartPointX 5200 and PositionX 0.
				base.PositionX = 0;
				this.StartPointX += value;
			}
		}

		/// <summary>
		/// Y方向の位置を取得・設定します。
		/// </summary>
		/// <value>Y方向の位置</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			Browsable(false),
		]
		public override int PositionY
		{
			get
			{
				return base.PositionY;
			}

			set
			{
				// Same shift rule as PositionX, applied to StartPointY.
				base.PositionY = 0;
				this.StartPointY += value;
			}
		}

		/// <summary>
		/// 角度を取得・設定します。
		/// </summary>
		/// <value>角度</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			Browsable(false),
		]
		public override int Angle
		{
			get
			{
				return base.Angle;
			}

			set
			{
				// Only hides the angle from the grid; the base still stores the value.
				base.Angle = value;
			}
		}

		/// <summary>
		/// 照射位置Xを取得・設定します。
		/// </summary>
		/// <value>照射位置X</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			TypeConverter(typeof(FixedPointConverter)),
			ShiftableRange(typeof(int), "PointXPosMin", "PointXPosMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources)),
			FixedPoint(3),
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.StartPointX),
			LocalizedDisplayName("XPosStartName"),
			LocalizedDescription(""),
			TrackerUpdateTarget(true),
		]
		public int StartPointX
		{
			get
			{
				return this.startPointX;
			}

			set
			{
				// Stores any value; the range is only declared by ShiftableRange.
				this.startPointX = value;
				this.RaisePropertyChanged("StartPointX");
			}
		}

		/// <summary>
		/// 照射位置Yを取得・設定します。
		/// </summary>
		/// <value>照射位置Y</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			TypeConverter(typeof(FixedPointConverter)),
			ShiftableRange(typeof(int), "PointYPosMin", "PointYPosMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources)),
			FixedPoint(3),
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.StartPointY),
			LocalizedDisplayName("YPosStartName"),
			LocalizedDescription(""),
			TrackerUpdateTarget(true),
		]
		public int StartPointY
		{
			get
			{
				return this.startPointY;
			}

			set
			{
				this.startPointY = value;
				this.RaisePropertyChanged("StartPointY");
			}
		}

		/// <summary>
		/// 照射時間を取得・設定します。
		/// </summary>
		/// <value>照射時間</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;">レビュー対象。</para>
		/// </remarks>
		[
			TypeConverter(typeof(FixedPointConverter)),
			ShiftableRange(typeof(int), "LaserIrradiationTimeMin", "LaserIrradiationTimeMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources)),
			FixedPoint(3),
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.IrradiationTime),
			LocalizedDisplayName("LaserIrradiationTimeName"),
			LocalizedDescription(""),
		]
		public int IrradiationTime
		{
			get
			{
				return this.irradiationTime;
			}

			set
			{
				this.irradiationTime = value;
				this.RaisePropertyChanged("IrradiationTime");
			}
		}

		/// <summary> レーザパルス数を取得・設定します。 </summary>
		/// <value> レーザパルス数。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名"> レビュー対象。</para>
		/// </remarks>
		[
			ShiftableRange(typeof(int), "LaserPulseCntMin", "LaserPulseCntMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(Resources)),
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.LaserPulse),
			LocalizedDisplayName("LaserPulseCntName"),
			LocalizedDescription("")
		]
		public int LaserPulse
		{
			get
			{
				return this.laserPulse;
			}

			set
			{
				this.laserPulse = value;
				this.RaisePropertyChanged("LaserPulse");
			}
		}

		/// <summary>
		/// 接続可否を取得します。
		/// </summary>
		/// <value>接続可否</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public override bool IsConnectable
		{
			get
			{
				// A point irradiation figure never connects to other figures.
				return false;
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// この図形で使用することの出来る結合チェック機能のリストを作成します。
		/// </summary>
		/// <returns>結合チェックのエンティティのリスト</returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		internal override IList<MarkingDataBase.CombCheckFunctions> GetMyValidFunction()
		{
			// 実体はResultは一つだが、親クラスのメソッドのResult
			// は複数あるので、一応Listにして返すことにする。
			IList<MarkingDataBase.CombCheckFunctions> funcs = new List<MarkingDataBase.CombCheckFunctions>()
			{
				MarkingDataBase.CombCheckFunctions.POINT_IRRADIATION,
			};
			// A new list is built on every call, so a caller may change it without affecting later
			// calls.
			return funcs;
		}

		#endregion

		/// <summary>
		/// 表示順序を表す列挙型です。
		/// </summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		private enum DisplayOrder
		{
			/// <summary>
			/// Grid order is start X, start Y, irradiation time, then pulse count.
			/// </summary>
			StartPointX,
			StartPointY,
			IrradiationTime,
			LaserPulse,
		}
	}
}
