/*
 * Represents an arc shape element by its start point, end point, radius, sweep direction and an
 * under- or over-180-degree opening angle, all stored as int fields. Each setter goes through the
 * base SetPropertyValue, which assigns and raises a change notification only when the value
 * differs. Disable lets the base class clear the enabled flag and dashed-line settings first, then
 * puts the arc geometry back to its initial constants. IsFormShape is the check that base
 * validation calls: an enabled arc fails when its endpoints coincide, its radius is zero, or
 * MathArc.CalcArcCenter reports that no center can be found.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 円弧オブジェクトエレメント情報クラスです。
	/// </summary>
	/// <remarks>ロードされた機能制限設定にもとづき、PropertyGeneratorで複製されます。</remarks>
	[Serializable]
	[TypeConverter(typeof(CustomShapeElementConverter))]
	[LocalizedDisplayName("RES_ArcElementName")]
	[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
	public class ArcElement : CustomShapeElement
	{
		/// <summary>
		/// コンストラクターです。
		/// </summary>
		/// <param name="scope">このインスタンスのスコープ。</param>
		public ArcElement(MarkingDataBase scope)
			: base(scope, CustomShapeType.Arc)
		{
			// empty
		}

		/// <summary>
		/// Only re-declares the base property to attach this element's display attributes; the
		/// IsDashed, DashedLineLength and DashedLinePitch overrides below do the same, so storage
		/// and notification stay in CustomShapeElement.
		/// </summary>
		[LocalizedDisplayName("RES_ShapeTypeName")]
		[LocalizedDescription("")]
		public override CustomShapeType ShapeType
		{
			get { return base.ShapeType; }
			set { base.ShapeType = value; }
		}

		[LocalizedDisplayName("RES_DashedLineName")]
		[LocalizedDescription("")]
		public override bool IsDashed
		{
			get { return base.IsDashed; }
			set { base.IsDashed = value; }
		}

		[LocalizedDisplayName("RES_DahedLineLengthName")]
		public override int DashedLineLength
		{
			get { return base.DashedLineLength; }
			set { base.DashedLineLength = value; }
		}

		[LocalizedDisplayName("RES_DashedLinePitchName")]
		public override int DashedLinePitch
		{
			get { return base.DashedLinePitch; }
			set { base.DashedLinePitch = value; }
		}

		/// <summary>
		/// Starts at StartPositionXInitial; the range attribute refers to the ObjPositionX limits
		/// by name, and the FixedPoint(3) converter handles display, so the field itself holds a
		/// plain integer.
		/// </summary>
		private int startPositionX = Constants.Default.StartPositionXInitial;

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange(nameof(Constants.Default.ObjPositionXMin), nameof(Constants.Default.ObjPositionXMax))]
		[PropertyOrder((int)DisplayOrder.StartPositionX)]
		[LocalizedDisplayName("RES_StartPositionXName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public int StartPositionX
		{
			get { return this.startPositionX; }
			// Setting the value it already holds does nothing, so no notification is raised.
			set { SetPropertyValue(value, ref this.startPositionX, nameof(StartPositionX)); }
		}

		private int startPositionY = Constants.Default.StartPositionYInitial;

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange(nameof(Constants.Default.ObjPositionYMin), nameof(Constants.Default.ObjPositionYMax))]
		[PropertyOrder((int)DisplayOrder.StartPositionY)]
		[LocalizedDisplayName("RES_StartPositionYName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public int StartPositionY
		{
			get { return this.startPositionY; }
			set { SetPropertyValue(value, ref this.startPositionY, nameof(StartPositionY)); }
		}

		private int endPositionX = Constants.Default.EndPositionXInitial;

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange(nameof(Constants.Default.ObjPositionXMin), nameof(Constants.Default.ObjPositionXMax))]
		[PropertyOrder((int)DisplayOrder.EndPositionX)]
		[LocalizedDisplayName("RES_EndPositionXName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public int EndPositionX
		{
			get { return this.endPositionX; }
			set { SetPropertyValue(value, ref this.endPositionX, nameof(EndPositionX)); }
		}

		private int endPositionY = Constants.Default.EndPositionYInitial;

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange(nameof(Constants.Default.ObjPositionYMin), nameof(Constants.Default.ObjPositionYMax))]
		[PropertyOrder((int)DisplayOrder.EndPositionY)]
		[LocalizedDisplayName("RES_EndPositionYName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public int EndPositionY
		{
			get { return this.endPositionY; }
			set { SetPropertyValue(value, ref this.endPositionY, nameof(EndPositionY)); }
		}

		private int radius = Constants.Default.RadiusInitial;

		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange(nameof(Constants.Default.ArcRadiusMin), nameof(Constants.Default.ArcRadiusMax))]
		[PropertyOrder((int)DisplayOrder.Radius)]
		[LocalizedDisplayName("RES_CircleRadiusName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public int Radius
		{
			get { return this.radius; }
			set { SetPropertyValue(value, ref this.radius, nameof(Radius)); }
		}

		/// <summary>
		/// StartPoint and EndPoint are rebuilt from the current coordinates on every read, so they
		/// always reflect the latest values.
		/// </summary>
		public Point StartPoint => new Point(StartPositionX, StartPositionY);

		public Point EndPoint => new Point(EndPositionX, EndPositionY);

		/// <summary>
		/// Stored as an int, which defaults to 0 for a new element; the getter converts it with
		/// Counterclockwise as the default handed to ConvertToEnum, and the setter stores the
		/// enum's integer value.
		/// </summary>
		private int direction;
		[PropertyOrder((int)DisplayOrder.Direction)]
		[LocalizedDisplayName("RES_DirectionName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public MySweepDirection Direction
		{
			get { return this.direction.ConvertToEnum(MySweepDirection.Counterclockwise); }
			set { SetPropertyValue(Convert.ToInt32(value), ref this.direction, nameof(Direction)); }
		}

		/// <summary>
		/// Same int-backed storage as direction, with Under180deg given to ConvertToEnum as the
		/// default.
		/// </summary>
		private int openAngle;
		[PropertyOrder((int)DisplayOrder.Direction)]
		[LocalizedDisplayName("RES_OpenAngleName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public OpenAngleKind OpenAngle
		{
			get { return this.openAngle.ConvertToEnum(OpenAngleKind.Under180deg); }
			set { SetPropertyValue(Convert.ToInt32(value), ref this.openAngle, nameof(OpenAngle)); }
		}

		/// <summary>
		/// 優先度キーの名称を定義する列挙型です。
		/// </summary>
		private enum DisplayOrder
		{
			/// <summary>
			/// These values order the properties in the grid through the PropertyOrder attributes;
			/// the members after Type number upward from 1 in declaration order.
			/// </summary>
			Type = 0,

			StartPositionX,

			StartPositionY,

			EndPositionX,

			EndPositionY,

			Radius,

			Direction,

			OpenAngle,

			IsDashed,

			DashedLineLength,

			DashedLinePitch,
		}

		/// <summary>
		/// The base class runs first, so IsEnabled is already false when the geometry is reset;
		/// each assignment below still raises a change notification if the value actually changes.
		/// </summary>
		public override void Disable()
		{
			// 親クラスを呼び出し。
			base.Disable();

			StartPositionX = Constants.Default.StartPositionXInitial;
			StartPositionY = Constants.Default.StartPositionYInitial;
			EndPositionX = Constants.Default.EndPositionXInitial;
			EndPositionY = Constants.Default.EndPositionYInitial;
			Radius = Constants.Default.RadiusInitial;
			Direction = MySweepDirection.Counterclockwise;
			OpenAngle = OpenAngleKind.Under180deg;
		}

		/// <summary>
		/// 図形の形成が正しいか判定する
		/// </summary>
		/// <returns></returns>
		public override bool IsFormShape()
		{
			// A disabled arc always counts as well formed, so an unused element never triggers
			// error E2620.
			if (IsEnabled == false) return true; // 無効なら検査はしない

			// 始点と終点が一致している
			if ((StartPositionX == EndPositionX) && (StartPositionY == EndPositionY) || Radius == 0)
			{
				return false;
			}

			// 中心が求められない
			Point start = new Point(StartPositionX, StartPositionY);
			Point end = new Point(EndPositionX, EndPositionY);
			// The opening-angle enum is reduced to the bool that CalcArcCenter takes.
			bool isOver180 = (OpenAngle == OpenAngleKind.Over180deg);

			// The computed center is discarded through out _, because only whether a center can be
			// found decides validity.
			if (MathArc.CalcArcCenter(start, end, out _, Radius, Direction, isOver180) == false)
			{
				return false;
			}

			return true;
		}
	}
}
