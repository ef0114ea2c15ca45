/*
 * Represents a circle shape element by its center coordinates and radius. The center fields have
 * no initializer and start at 0, and Disable also resets them to 0. The radius starts at
 * RadiusInitial, and its range comes from machine parameters (error E2018) rather than from
 * Constants. StartPoint is the point one radius to the right of the center. Validation rejects
 * only an enabled circle with radius 0.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 円オブジェクトエレメント情報クラスです。
	/// </summary>
	/// <remarks>ロードされた機能制限設定にもとづき、PropertyGeneratorで複製されます。</remarks>
	[Serializable]
	[TypeConverter(typeof(CustomShapeElementConverter))]
	[LocalizedDisplayName("RES_CircleElementName")]
	[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
	public class CircleElement : CustomShapeElement
	{
		/// <summary>
		/// コンストラクターです。
		/// </summary>
		/// <param name="scope">このインスタンスのスコープ。</param>
		public CircleElement(MarkingDataBase scope)
			: base(scope, CustomShapeType.Circle)
		{
			// empty
		}

		/// <summary>
		/// 図形種類
		/// </summary>
		[LocalizedDisplayName("RES_ShapeTypeName")]
		[LocalizedDescription("")]
		public override CustomShapeType ShapeType
		{
			// Re-declares the base property only to attach attributes; the dashed-line overrides
			// below are the same pattern, and their values stay in CustomShapeElement.
			get { return base.ShapeType; }
			set { base.ShapeType = value; }
		}

		/// <summary>
		/// 点線の有無
		/// </summary>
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
		/// Defaults to 0, which is the value Disable also writes back.
		/// </summary>
		private int centerPositionX;

		/// <summary>
		/// 中心倒X座標を取得/設定します。
		/// </summary>
		/// <value>中心倒X座標(mm/1000)</value>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange(nameof(Constants.Default.ObjPositionXMin), nameof(Constants.Default.ObjPositionXMax))]
		[PropertyOrder((int)DisplayOrder.CenterPositionX)]
		[LocalizedDisplayName("RES_CetnerPositionXName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public int CenterPositionX
		{
			get { return this.centerPositionX; }
			set { SetPropertyValue(value, ref this.centerPositionX, nameof(CenterPositionX)); }
		}

		private int centerPositionY;

		/// <summary>
		/// 中心倒Y座標を取得/設定します。
		/// </summary>
		/// <value>中心倒Y座標(mm/1000)</value>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]
		[ShiftableRange(nameof(Constants.Default.ObjPositionYMin), nameof(Constants.Default.ObjPositionYMax))]
		[PropertyOrder((int)DisplayOrder.CenterPositionY)]
		[LocalizedDisplayName("RES_CetnerPositionYName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public int CenterPositionY
		{
			get { return this.centerPositionY; }
			set { SetPropertyValue(value, ref this.centerPositionY, nameof(CenterPositionY)); }
		}

		/// <summary>
		/// The range check for this value uses MachineParameters.CircleRadiusMin/Max and reports
		/// E2018, unlike the Constants-based ranges on the center coordinates.
		/// </summary>
		private int radius = Constants.Default.RadiusInitial;

		/// <summary>
		/// 円の半径を取得/設定します。
		/// </summary>
		/// <value>円の半径(mm/1000)</value>
		[TypeConverter(typeof(FixedPointConverter))]
		[FixedPoint(3)]

		[MachineSpecificRange(nameof(MachineParameters.CircleRadiusMin), nameof(MachineParameters.CircleRadiusMax), ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "E2018")]
		[PropertyOrder((int)DisplayOrder.Radius)]
		[LocalizedDisplayName("RES_CircleRadiusName")]
		[LocalizedDescription("")]
		[TrackerUpdateTarget]
		public int Radius
		{
			get { return this.radius; }
			set { SetPropertyValue(value, ref this.radius, nameof(Radius)); }
		}

		public Point CenterPoint => new Point(CenterPositionX, CenterPositionY);
		/// <summary>
		/// The point to the right of the center on the X axis: a center of (1000, 2000) with radius
		/// 500 gives (1500, 2000).
		/// </summary>
		public Point StartPoint => new Point((CenterPositionX + Radius), (CenterPositionY));

		/// <summary>
		/// 優先度キーの名称を定義する列挙型です。
		/// </summary>
		private enum DisplayOrder
		{
			/// <summary>
			/// Orders the grid properties through PropertyOrder; only some of the entries are used
			/// by properties in this class.
			/// </summary>
			Type = 0,

			CenterPositionX,

			CenterPositionY,

			Radius,

			StartAngle,

			IsDashed,

			DashedLineLength,

			DashedLinePitch,
		}

		/// <summary>
		/// The base call clears IsEnabled and the dashed-line settings before the center and radius
		/// are reset here.
		/// </summary>
		public override void Disable()
		{
			// 親クラスを呼び出し。
			base.Disable();

			CenterPositionX = 0;
			CenterPositionY = 0;
			Radius = Constants.Default.RadiusInitial;
		}

		/// <summary>
		/// 図形の形成が正しいか判定する
		/// </summary>
		/// <returns></returns>
		public override bool IsFormShape()
		{
			// A disabled circle always passes. An enabled circle fails only when the radius is
			// exactly 0; other limits are left to the range attribute.
			if ((IsEnabled) && Radius == 0) return false; // 半径0は不正

			return true;
		}
	}
}
