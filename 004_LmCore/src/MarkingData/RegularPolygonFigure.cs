using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 正多角形図形を表すクラスです。
	/// </summary>
	/// <remarks>
	/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
	/// </remarks>
	[
		Serializable,
		TypeConverter(typeof(ClosedFigureConverter)),
	]
	public class RegularPolygonFigure : ClosedFigure
	{
		#region メンバ変数
		/// <summary>バーテックス</summary>
		private int vertex;
		/// <summary>外接円の半径</summary>
		private int outerRadius;
		/// <summary>内接円の半径</summary>
		private int radius;
		/// <summary>内接円かどうか</summary>
		private bool isInscribed;
		#endregion

		/// <summary>
		/// 正多角形図形オブジェクトを生成します。
		/// </summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		public RegularPolygonFigure()
			: base("正多角形")
		{
			this.FigureObjectType = FigureType.REGULAR_POLYGON;
			this.PositionX = 0;
			this.PositionY = 0;
			this.PathOffset = 0;
			this.Overlap = 0;
			// Order matters. PolygonType is set while Vertex is still 0, which works only because
			// Inscribed skips the outer-radius math. Vertex must be set before Radius, because the
			// circumscribed case reads Vertex. The result is a hexagon with radius and outer
			// radius both 10000.
			this.PolygonType = PolygonType.Inscribed;
			this.Vertex = 6;
			this.Radius = 10000;
		}

		#region プロパティ
		/// <summary>
		/// 中央点X座標を取得・設定します。
		/// </summary>
		/// <value> 中央点X座標。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			TypeConverter(typeof(FixedPointConverter)),
			ShiftableRange(-999999, 999999),
			FixedPoint(3),
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.CenterPointX),
		]
		public int CenterPointX
		{
			get
			{
				// The center is the base position, so CenterPointX and PositionX are always the
				// same value.
				return this.PositionX;
			}

			set
			{
				this.PositionX = value;
				this.RaisePropertyChanged("CenterPointX");
			}
		}

		/// <summary>
		/// 中央点Y座標を取得・設定します。
		/// </summary>
		/// <value> 中央点Y座標。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			TypeConverter(typeof(FixedPointConverter)),
			ShiftableRange(-999999, 999999),
			FixedPoint(3),
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.CenterPointY),
		]
		public int CenterPointY
		{
			get
			{
				return this.PositionY;
			}

			set
			{
				this.PositionY = value;
				this.RaisePropertyChanged("CenterPointY");
			}
		}

		/// <summary>
		/// 中央点座標を取得します。
		/// </summary>
		/// <value> 中央点座標。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public Point CenterPoint
		{
			get
			{
				return new Point(this.CenterPointX, this.CenterPointY);
			}
		}

		/// <summary>
		/// 半径を取得・設定します。
		/// </summary>
		/// <value> 半径。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			TypeConverter(typeof(FixedPointConverter)),
			ShiftableRange(0, 500000),
			FixedPoint(3),
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.Radius),
		]
		public int Radius
		{
			get
			{
				return this.radius;
			}

			set
			{
				// The radius is stored first because GetOuterPolygonEdge reads it back through
				// Radius. Inscribed gives an outer radius equal to the radius. Circumscribed gives
				// about radius / cos(π/Vertex), truncated twice. Radius 10000 with 6 vertices
				// gives edge 11547 and outer radius 11547.
				this.radius = value;
				this.outerRadius = this.isInscribed ?
							  value : this.GetOuterRadius(this.GetOuterPolygonEdge(), this.Vertex);
				this.RaisePropertyChanged("Radius");
			}
		}

		/// <summary>
		/// バーテックスを取得・設定します。
		/// </summary>
		/// <value> バーテックス。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.Vertex),
		]
		public int Vertex
		{
			get
			{
				return this.vertex;
			}

			set
			{
				this.vertex = value;
				this.RaisePropertyChanged("Vertex");
			}
		}

		/// <summary>
		/// 外接円と内接円を取得・設定します。
		/// </summary>
		/// <value> 多角形の種類。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[
			LocalizedCategoryName("FigureDrawInfoCat"),
			PropertyOrder((int)DisplayOrder.PolygonType),
		]
		public PolygonType PolygonType
		{
			get
			{
				return this.isInscribed ? PolygonType.Inscribed : PolygonType.Circumscribed;
			}

			set
			{
				// Any value other than Inscribed is treated as circumscribed.
				this.isInscribed = value == PolygonType.Inscribed;
				this.outerRadius = this.isInscribed ?
							  this.radius : this.GetOuterRadius(this.GetOuterPolygonEdge(), this.Vertex);
				this.RaisePropertyChanged("PolygonType");
			}
		}

		/// <summary>
		/// 内接円かどうかを取得します。
		/// </summary>
		/// <value> 内接円ならtrue。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public bool IsInscribed
		{
			get
			{
				return this.isInscribed;
			}
		}

		/// <summary>
		/// 外接円半径を取得します。
		/// </summary>
		/// <value> 外接円半径。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public int OuterRadius
		{
			get
			{
				return this.outerRadius;
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// 正多角形図形を分解します。
		/// </summary>
		/// <returns> 分解した多角形の直線群。 </returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		internal IList<StraightLineFigure> Disassemble()
		{
			Point[] vertexes = new Point[this.Vertex];
			// The first vertex lies outerRadius along +X from the center, and the others follow by
			// rotation.
			Point start = new Point(this.PositionX + this.outerRadius, this.PositionY);
			// Angle is in millidegrees and rotates every vertex by the same amount.
			double offsetAngle = GeometryHelper.MdegToRad(this.Angle);
			// Vertices are evenly spaced, so 6 vertices give steps of π/3 (60 degrees).
			double unitAngle = 2.0d * Math.PI / this.Vertex;
			for (int vCnt = 0; vCnt < this.Vertex; vCnt++)
			{
				vertexes[vCnt] = GeometryHelper.RotatePoint(start, this.CenterPoint, (unitAngle * vCnt) + offsetAngle);
			}

			StraightLineFigure[] lines = new StraightLineFigure[this.Vertex];
			// Line i joins vertex i to vertex i+1, and the last line closes back to vertex 0.
			// Vertex vertices therefore give Vertex lines, and Vertex 0 gives an empty result.
			for (int vCnt = 0; vCnt < this.Vertex; vCnt++)
			{
				lines[vCnt] = new StraightLineFigure
				{
					StartPoint = vertexes[vCnt],
					EndPoint = vCnt < this.Vertex - 1 ? vertexes[vCnt + 1] : vertexes[0],
				};
			}

			return lines;
		}

		/// <summary>
		/// 外接多角形の辺の長さを取得します。
		/// </summary>
		/// <returns> 辺の長さ。 </returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		private int GetOuterPolygonEdge()
		{
			double r = this.Radius;
			double n = this.Vertex;
			// Edge of the polygon drawn around a circle of radius r is 2·r·tan(π/n). For r 10000
			// and n 6, 2·10000·0.57735 gives 11547 after truncation.
			double d = 2.0d * r * Math.Tan(Math.PI / n);
			return (int)d;
		}

		/// <summary>
		/// 外接円半径を取得します。
		/// </summary>
		/// <param name="edge"> 辺の長さ。 </param>
		/// <param name="numOfVertex"> 頂点数。 </param>
		/// <returns> 外接円半径。 </returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		private int GetOuterRadius(double edge, int numOfVertex)
		{
			// Circumradius from the edge is edge / (2·sin(π/n)). For edge 11547 and n 6, 11547 / 1
			// gives 11547. The cast truncates toward zero.
			double d = edge / (2.0d * Math.Sin(Math.PI / numOfVertex));
			return (int)d;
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
			/// Grid order is center X, center Y, radius, vertex count, then polygon type.
			/// </summary>
			CenterPointX,
			CenterPointY,
			Radius,
			Vertex,
			PolygonType,
		}
	}
}
