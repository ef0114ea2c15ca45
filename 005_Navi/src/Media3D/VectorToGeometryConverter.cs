/*
 * Converts an array of TVVector, with coordinates in micrometres, into a FrugalPathGeometry3D in
 * millimetres by driving a StreamGeometryContext3D. Vectors whose mod.power is 0 are skipped. A
 * new figure starts at the first vector, when the segment number changes, or right after a
 * powered-off vector; other vectors extend the current figure. Spots become a small cross, lines
 * and Béziers map directly, and spline pieces are converted to Béziers first. A lazily created
 * shared instance is exposed through GetInstance.
 */
using System.Linq;
using System.Windows.Media.Media3D;
using LmCore.MarkingData;

namespace Navi.Media3D
{
    /// <summary>
    /// 3次元ベクトルをジオメトリに変換するクラス
    /// </summary>
    public class VectorToGeometryConverter
    {
        /// <summary>
        /// 参照用インスタンス
        /// </summary>
        private static VectorToGeometryConverter instance;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private VectorToGeometryConverter() { }

        /// <summary>
        /// インスタンスの取得
        /// </summary>
        /// <returns>インスタンス</returns>
        public static VectorToGeometryConverter GetInstance()
        {
            // The instance is created on the first call without locking.
            return instance ?? (instance = new VectorToGeometryConverter());
        }

        /// <summary>
        /// 変換処理を行う
        /// </summary>
        /// <param name="vectors">3次元ベクトルの配列</param>
        /// <returns>変換結果</returns>
        public FrugalPathGeometry3D? Convert(TVVector[]? vectors)
        {
            // A null or empty array returns null, not an empty geometry.
            int count = vectors?.Count() ?? 0;
            if (0 == count)
            {
                return null;
            }
            FrugalPathGeometry3D? geometry = new FrugalPathGeometry3D();
            // The context is disposed at the end of the block, but the geometry it filled is
            // returned.
            using (StreamGeometryContext3D context = new StreamGeometryContext3D(geometry))
            {
                uint    currentSegmentNo  = 0;
                for (int i = 0; i < count; ++i)
                {
                    // A nonzero power is drawn; vectors with power 0 produce no geometry.
                    bool isForcePowerOn = (0 != vectors![i].mod.power);
                    if (isForcePowerOn)
                    {
                        // Example: powered vectors with segment numbers [1, 1, 2]. The first
                        // starts a figure, the second continues it, and the third starts a new
                        // one. If the second had power 0, the third would start a new figure
                        // regardless of its number.
                        bool isNewSegment = ((currentSegmentNo != vectors[i].segmentNo) || (0 == i) || (0 == vectors[i - 1].mod.power));
                        this.AppendVector(ref vectors[i], context, isNewSegment);
                    }
                    // Updated even for skipped vectors, so whether a figure starts depends on the
                    // previous vector's segment number and power.
                    currentSegmentNo = vectors![i].segmentNo;
                }
            }
            return geometry;
        }
        /// <summary>
        /// 3次元ベクトルの描画処理
        /// </summary>
        /// <param name="vector">3次元ベクトル</param>
        /// <param name="context">ジオメトリ設定コンテキスト</param>
        /// <param name="isNewSegment">新規セグメントかどうか</param>
        private void AppendVector(ref TVVector vector, StreamGeometryContext3D context, bool isNewSegment)
        {
            // Vector types not listed here add nothing.
            switch (vector.type)
            {
                case VVectorType.Spot:
                    this.AppendSpotVector(ref vector.data.spot, context, isNewSegment);
                    break;
                case VVectorType.Line:
                    this.AppendLineVector(ref vector.data.line, context, isNewSegment);
                    break;
                case VVectorType.Bezier:
                    this.AppendBezierVector(ref vector.data.bezier, context, isNewSegment);
                    break;
                case VVectorType.SplineStart:
                    this.AppendSplineVector(ref vector.data.spline, 0, context, isNewSegment);
                    break;
                case VVectorType.SplineMiddle:
                    this.AppendSplineVector(ref vector.data.spline, 1, context, isNewSegment);
                    break;
                case VVectorType.SplineEnd:
                    this.AppendSplineVector(ref vector.data.spline, 2, context, isNewSegment);
                    break;
            }
        }
        /// <summary>
        /// 点（ターゲット）ベクトルの描画処理
        /// </summary>
        /// <param name="spot">3次元ベクトル</param>
        /// <param name="context">ジオメトリ設定コンテキスト</param>
        /// <param name="isNewSegment">新規セグメントかどうか</param>
        private void AppendSpotVector(ref TVSpot spot, StreamGeometryContext3D context, bool isNewSegment)
        {
            // A spot is drawn only when it starts a new segment; a spot that continues a segment
            // adds nothing.
            if (isNewSegment)
            {
                var centerPoint = this.ToDisplayCoord(ref spot.p);
                // The cross arms extend ±0.4 mm in X and in Y around the centre, each arm as its
                // own two-point figure.
                var delta = 0.4;
                context.BeginFigure(new Point3D(centerPoint.X - delta, centerPoint.Y, centerPoint.Z));
                context.LineTo(new Point3D(centerPoint.X + delta, centerPoint.Y, centerPoint.Z), true, true);
                context.BeginFigure(new Point3D(centerPoint.X, centerPoint.Y - delta, centerPoint.Z));
                context.LineTo(new Point3D(centerPoint.X, centerPoint.Y + delta, centerPoint.Z), true, true);
            }
        }
        /// <summary>
        /// 直線ベクトルの描画処理
        /// </summary>
        /// <param name="line">3次元ベクトル</param>
        /// <param name="context">ジオメトリ設定コンテキスト</param>
        /// <param name="isNewSegment">新規セグメントかどうか</param>
        private void AppendLineVector(ref TVLine line, StreamGeometryContext3D context, bool isNewSegment)
        {
            // When the line continues a figure, p0 is unused and the line starts from the previous
            // segment's end.
            if (isNewSegment)
            {
                Point3D point = this.ToDisplayCoord(ref line.p0);
                context.BeginFigure(point);
            }
            Point3D coord2 = this.ToDisplayCoord(ref line.p1);
            context.LineTo(coord2, true, true);
        }
        /// <summary>
        /// ベジェベクトルの描画処理
        /// </summary>
        /// <param name="bezier">3次元ベクトル</param>
        /// <param name="context">ジオメトリ設定コンテキスト</param>
        /// <param name="isNewSegment">新規セグメントかどうか</param>
        private void AppendBezierVector(ref TVBezier bezier, StreamGeometryContext3D context, bool isNewSegment)
        {
            if (isNewSegment)
            {
                Point3D point = this.ToDisplayCoord(ref bezier.p0);
                context.BeginFigure(point);
            }
            // The three Bézier points are converted one by one; like p0 for lines, bezier.p0 is
            // used only when a new figure begins.
            Point3D coord2 = this.ToDisplayCoord(ref bezier.p1);
            Point3D coord3 = this.ToDisplayCoord(ref bezier.p2);
            Point3D coord4 = this.ToDisplayCoord(ref bezier.p3);
            context.BezierTo(coord2, coord3, coord4, true, true);
        }
        /// <summary>
        /// スプラインベクトルの描画処理
        /// </summary>
        /// <param name="spline">3次元ベクトル</param>
        /// <param name="interval">補間ベクトルの掃引間隔 0:標準補間 1:補間1 2:補間2</param>
        /// <param name="context">ジオメトリ設定コンテキスト</param>
        /// <param name="isNewSegment">新規セグメントかどうか</param>
        private void AppendSplineVector(ref TVSpline spline, int interval, StreamGeometryContext3D context, bool isNewSegment)
        {
            // Interval 0, 1 and 2 correspond to SplineStart, SplineMiddle and SplineEnd. The
            // resulting Bézier follows the same new-figure rule as a direct Bézier vector.
            var bezier = spline.ConvertToBezier(interval);
            this.AppendBezierVector(ref bezier, context, isNewSegment);
        }
        /// <summary>
        /// 3次元ベクトルの単位に合わせて座標に変換する
        /// <para>表示系の単位はミリメートル</para>
        /// <para>3次元ベクトルの座標単位は、マイクロメートル</para>
        /// </summary>
        /// <param name="p">3次元座標（マイクロメートル）</param>
        /// <returns>表示系の座標（ミリメートル）</returns>
        private Point3D ToDisplayCoord(ref TVPoint p)
        {
            // For example, 12500 µm becomes 12.5 mm.
            var dispX = UnitConverter.MicroToMilli(p.x);
            var dispY = UnitConverter.MicroToMilli(p.y);
            var dispZ = UnitConverter.MicroToMilli(p.z);
            return new Point3D(dispX, dispY, dispZ);
        }
    }
}
