/*
 * Builds the rectangle in which marking is allowed and tests whether marking objects, after a
 * given transform, lie inside it. The factory methods read the marking area size from the current
 * machine parameters. In flying mode along X or Y outside 3D mode, the square is stretched into a
 * very long strip along that axis, so positions along the flight direction never count as outside.
 * Contains first compares the transformed bounding box with the area, and only when that fails
 * does it check each vector's points.
 */
using LmCore.MarkingData;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace LmCore.Utility
{
    /// <summary>
    /// マーキング可能エリア
    /// </summary>
    public class MarkingAreaRect
    {
        // どんな座標でもエリア内とみなす(エリアを無制限大にする)ための長さ
        private const double ElongatedAreaSize = 10000000;
        /// <summary>
        /// ElongatedAreaSize is 10,000,000, so the half is 5,000,000 and an elongated side spans
        /// from -5,000,000 to +5,000,000.
        /// </summary>
        private const double HalfElongatedAreaSize = ElongatedAreaSize / 2;
        private Rect _areaRect;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private MarkingAreaRect(Rect rect)
        {
            _areaRect = rect;
        }

        /// <summary>
        /// マーキングエリアに相当するRectへの変換
        /// </summary>
        public static explicit operator System.Windows.Rect(MarkingAreaRect src)
        {
            if (src == null)
            {
                // A null area converts to Rect.Empty instead of throwing.
                return Rect.Empty;
            }
            return src._areaRect;
        }

        /// <summary>
        /// マーキング可能エリアの作成
        /// </summary>
        public static MarkingAreaRect Create(CommonFlyingSetting commonFlyingSetting, FlyingSetting flyingSetting, bool is3DMode, bool invertY)
        {
            var param = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var areaSize = param.MarkingAreaSize;
            return CreateCore(commonFlyingSetting, flyingSetting, is3DMode, invertY, areaSize);
        }


        /// <summary>
        /// マーキング可能エリアの作成(判定エリア用)
        /// </summary>
        public static MarkingAreaRect CreateForJudgeArea(CommonFlyingSetting commonFlyingSetting, FlyingSetting flyingSetting, bool is3DMode, bool invertY)
        {
            var param = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            // The judge area is 0.8 larger in width and height than the area from Create, so its X
            // extent reaches 0.4 further on each side.
            var areaSize = param.MarkingAreaSize + 0.8;
            return CreateCore(commonFlyingSetting, flyingSetting, is3DMode, invertY, areaSize);
        }

        /// <summary>
        /// マーキング可能エリアの作成(固定値)
        /// </summary>
        /// <param name="invertY">Y座標を反対にする。</param>
        public static MarkingAreaRect Create(bool invertY)
        {
            var param = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var areaSize = param.MarkingAreaSize;
            // Unlike the other Create overload, this ignores any flying settings and 3D mode and
            // always returns the plain square.
            return new MarkingAreaRect(CreateFixedRect(areaSize, invertY));
        }

        /// <summary>
        /// マーキング可能エリアを通常の大きさで作る。
        /// </summary>
        private static Rect CreateFixedRect(double areaSize, bool invertY)
        {
            double halfAreaSize = areaSize / 2.0;
            // The Y origin is -half with invertY and +half without it. For example, areaSize 100
            // with invertY gives Rect(-50, -50, 100, 100), covering -50 to 50 on both axes.
            return new Rect(-halfAreaSize, invertY ? -halfAreaSize : +halfAreaSize, areaSize, areaSize);
        }

        /// <summary>
        /// マーキング可能エリアを水平に伸ばした大きさで作る。
        /// </summary>
        private static Rect CreateHorizontallyElongatedRect(double areaSize, bool invertY)
        {
            double halfAreaSize = areaSize / 2.0;
            // Only the X extent is stretched; the Y origin and height follow the same rule as
            // CreateFixedRect.
            return new Rect(-HalfElongatedAreaSize, invertY ? -halfAreaSize : halfAreaSize, ElongatedAreaSize, areaSize);
        }

        /// <summary>
        /// マーキング可能エリアを垂直に伸ばした大きさで作る。
        /// </summary>
        private static Rect CreateVerticallyElongatedRect(double areaSize, bool invertY)
        {
            double halfAreaSize = areaSize / 2.0;
            // Only the Y extent is stretched, with its origin at -5,000,000 or +5,000,000
            // depending on invertY; the X extent keeps the normal width.
            return new Rect(-halfAreaSize, invertY ? -HalfElongatedAreaSize : HalfElongatedAreaSize, areaSize, ElongatedAreaSize);
        }

        /// <summary>
        /// マーキング可能エリアを作成
        /// </summary>
        private static MarkingAreaRect CreateCore(CommonFlyingSetting commonFlyingSetting, FlyingSetting flyingSetting, bool is3DMode, bool invertY, double areaSize)
        {
            // A null common setting or 3D mode skips the flying checks and falls through to the
            // plain square.
            if (commonFlyingSetting != null && !is3DMode)
            {
                // 特別に指定が無ければ通常の大きさのマーキング可能エリアでよい。
                var mode = OverridingFlyingSetting.GetMode(commonFlyingSetting, flyingSetting);
                var direction = OverridingFlyingSetting.GetDirection(commonFlyingSetting, flyingSetting);
                // Example: mode FLYING with direction TO_PLUS_X gives a strip 10,000,000 wide and
                // areaSize tall. TO_MINUS_Y gives one areaSize wide and 10,000,000 tall. Any other
                // mode gives the square.
                switch (mode)
                {
                    case FlyingModeOptions.FLYING:
                        // X軸方向で囲まれなくてもよいように、X軸方向に長くする。
                        if (direction == FlyingDirectionOptions.TO_MINUS_X || FlyingDirectionOptions.TO_PLUS_X == direction)
                        {
                            return new MarkingAreaRect(CreateHorizontallyElongatedRect(areaSize, invertY));
                        }

                        // Y軸方向で囲まれなくてもよいように、Y軸方向に長くする。
                        if (FlyingDirectionOptions.TO_MINUS_Y == direction || FlyingDirectionOptions.TO_PLUS_Y == direction)
                        {
                            return new MarkingAreaRect(CreateVerticallyElongatedRect(areaSize, invertY));
                        }
                        // FLYING with a direction not listed above breaks out to the fixed square.
                        break;
                    default:
                        // 通常の大きさ
                        break;
                }
            }

            return new MarkingAreaRect(CreateFixedRect(areaSize, invertY));
        }

        /// <summary>
        /// 指定したマーキングオブジェクトがマーキングエリアに収まり切っているかどうかを返します。
        /// </summary>
        internal bool Contains(MarkingObjectBase obj, Transform transform)
        {
            ThrowIf.Null(transform, nameof(transform));

            // When RepeatVectors is present only the repeat vector sets are checked and obj.Vector
            // is ignored; an empty list, or one holding only nulls, counts as inside.
            var repeatVectors = obj.RepeatVectors;
            if (repeatVectors != null)
            {
                foreach (var vectors in repeatVectors)
                {
                    if (vectors == null)
                    {
                        continue;
                    }
                    // Each repeat set gets its own bounds computed here, while the single-vector
                    // path uses the object's VectorBounds.
                    var bounds = vectors.GetBounds();
                    if (!Contains(vectors, transform, bounds))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                var vectors = obj.Vector;
                if (vectors != null)
                {
                    return Contains(vectors, transform, obj.VectorBounds);
                }
            }

            // オブジェクトの情報を持たない場合は移動不可能になるのを避けるため、
            // エリア外とみなさないようにする。
            return true;
        }

        // ベクタが構成するオブジェクトがマーキングエリアに収まり切っているかどうかを返します。
        private bool Contains(TVVector[] vector, Transform transform, Rect vectorBounds)
        {
            // 矩形に包含されているなら、座標の比較は要らないので調べない。
            var transformedRect = transform.TransformBounds(vectorBounds);
            // TransformBounds gives the axis-aligned box around the transformed bounds. If that
            // box fits, every point fits and the per-vector loop is skipped.
            if (!_areaRect.Contains(transformedRect))
            {
                // 矩形に包含されないなら、構成する座標がすべて包含されるかどうかを調べる。
                for (int i = 0, cnt = vector.Length; i < cnt; ++i)
                {
                    // The first vector with a point outside the area makes the whole object count
                    // as outside.
                    if (!Contains(ref vector[i], ref _areaRect, transform))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        // 指定した座標がエリアに収まっているかどうかを返します。
        private static bool Contains(ref TVVector vector, ref Rect areaRect, Transform transform)
        {
            // Each case checks only the points stored for that vector type. A spline start checks
            // p0 and p1, a middle segment p2 and an end p3, and a Bezier is transformed and
            // checked with ContainsBezier.
            switch (vector.type)
            {
                case VVectorType.Spot:
                    {
                        var pt = transform.Transform(vector.data.spot.p.ToWindowsPoint());
                        return areaRect.Contains(pt);
                    }
                case VVectorType.Line:
                    {
                        var p0 = transform.Transform(vector.data.line.p0.ToWindowsPoint());
                        var p1 = transform.Transform(vector.data.line.p1.ToWindowsPoint());
                        return areaRect.Contains(p0) && areaRect.Contains(p1);
                    }
                case VVectorType.Bezier:
                    {
                        var bezier = CoordinateConverter.TransformMarkingObjectBezier(vector.data.bezier, transform);
                        return areaRect.ContainsBezier(bezier);
                    }
                case VVectorType.SplineStart:
                    {
                        var p0 = transform.Transform(vector.data.spline.p0.ToWindowsPoint());
                        var p1 = transform.Transform(vector.data.spline.p1.ToWindowsPoint());
                        return areaRect.Contains(p0) && areaRect.Contains(p1);
                    }
                case VVectorType.SplineMiddle:
                    {
                        var p2 = transform.Transform(vector.data.spline.p2.ToWindowsPoint());
                        return areaRect.Contains(p2);
                    }
                case VVectorType.SplineEnd:
                    {
                        var p3 = transform.Transform(vector.data.spline.p3.ToWindowsPoint());
                        return areaRect.Contains(p3);
                    }
                case VVectorType.None:
                    {
                        // ベクタが無い場合はエラーにせず、エリア内とみなす。
                        return true;
                    }
            }
            // A vector type not listed above is treated as inside, like None.
            return true;
        }
    }
}
