/*
 * For flying marking, tests whether any part of a marking object's geometry, transformed into
 * world coordinates, lies beyond a threshold line on the flying axis. The check fails on the first
 * element that does. IsValidRealDelayDistance resolves the mode, direction, delay distance,
 * marking start and work reference position from the common and per-file settings. It then derives
 * the threshold and a comparison and runs the core check over each repeat vector or over the plain
 * vector. The core tests spots and line endpoints by comparison, and tests Bezier and spline
 * pieces by intersecting them with the threshold line.
 */
using System;
using System.Windows.Media;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 実質遅れ量のためのオーバーラップ検知に関するクラスです。
    /// </summary>
    internal sealed class RealDelayDistanceValidator
    {
        /// <summary>シンプルシングルトンパターンのインスタンスです。</summary>
        private static RealDelayDistanceValidator instance;

        /// <summary>
        /// <see cref="RealDelayDistanceValidator"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        private RealDelayDistanceValidator()
        {
        }

        /// <summary>
        /// <see cref="RealDelayDistanceValidator"/>クラスのシングルトンインスタンスを
        /// 初期化して取得します。
        /// </summary>
        /// <returns>
        /// <see cref="RealDelayDistanceValidator"/>クラスのシングルトンインスタンスを返します。
        /// </returns>
        internal static RealDelayDistanceValidator GetInstance()
        {
            return instance ?? (instance = new RealDelayDistanceValidator());
        }

        /// <summary>
        /// 指定されたマーキングオブジェクトが実質遅れ量オーバーラップを
        /// 起こしていないか検証します。
        /// </summary>
        /// <param name="markingObject">検証対象のマーキングオブジェクトを表す<see cref="MarkingObjectBase"/>のインスタンスを指定します。</param>
        /// <param name="commonFlyingSetting">共通 飛行マーキング設定を表す<see cref="CommonFlyingSetting"/>のインスタンスを指定します。</param>
        /// <param name="flyingSetting">飛行マーキング設定を表す<see cref="FlyingSetting"/>のインスタンスを指定します。</param>
        /// <param name="transform">マーキングオブジェクトの座標からワールド座標へ座標変換するための汎用的な行列を表す<see cref="Transform"/>のインスタンスを指定します。</param>
        /// <returns>問題がなければ true, 発生していれば falseを返します。</returns>
        internal bool IsValidRealDelayDistance(
            MarkingObjectBase markingObject,
            CommonFlyingSetting commonFlyingSetting,
            FlyingSetting flyingSetting,
            Transform transform)
        {
            ThrowIf.Null(markingObject, nameof(markingObject));
            ThrowIf.Null(transform, nameof(transform));

            // Without common settings, the mode stays STILL, and the object is reported valid.
            var flyingMode = FlyingModeOptions.STILL;
            if (commonFlyingSetting != null)
            {
                flyingMode = OverridingFlyingSetting.GetMode(commonFlyingSetting, flyingSetting);
            }

            // Any mode other than FLYING passes without looking at the geometry.
            if (FlyingModeOptions.FLYING != flyingMode) return true;

            var flyingDirection = OverridingFlyingSetting.GetDirection(commonFlyingSetting, flyingSetting);
            var delayDistance = OverridingFlyingSetting.GetDelayDistance(commonFlyingSetting, flyingSetting);
            var markingStart = OverridingFlyingSetting.GetMarkingStartPosition(commonFlyingSetting, flyingSetting);
            var workPos = OverridingFlyingSetting.GetWorkReferencePosition(commonFlyingSetting, flyingSetting);

            // Because the initial value is 0, threshold is an int, and each direction formula
            // below produces an int.
            var threshold = 0;

            var isHorizontal = true;
            Func<double, double, bool> func = null;

            switch (flyingDirection)
            {
                case FlyingDirectionOptions.TO_MINUS_X:
                    // The comparison is called as func(threshold, x), so an x below the threshold
                    // fails. For example, markingStart 100, delayDistance 30 and workPos 10 give a
                    // threshold of 80, and any x below 80 is flagged.
                    threshold = markingStart - delayDistance + workPos;
                    func = (t, p) => t > p;
                    break;
                case FlyingDirectionOptions.TO_PLUS_X:
                    // Here an x above the threshold fails. With the same numbers the threshold is
                    // 30 - 100 + 10 = -60, so any x above -60 is flagged.
                    threshold = delayDistance - markingStart + workPos;
                    func = (t, p) => t < p;
                    break;
                case FlyingDirectionOptions.TO_MINUS_Y:
                    // The Y directions negate the formula and compare Y coordinates. For
                    // TO_MINUS_Y, a y above the threshold fails.
                    threshold = -(markingStart - delayDistance + workPos);
                    isHorizontal = false;
                    func = (t, p) => t < p;
                    break;
                case FlyingDirectionOptions.TO_PLUS_Y:
                    // For TO_PLUS_Y, a y below the negated threshold fails.
                    threshold = -(delayDistance - markingStart + workPos);
                    isHorizontal = false;
                    func = (t, p) => t > p;
                    break;
            }

            var result = true;

            // Repeat vectors take precedence; the plain vector is checked only when RepeatVectors
            // is null. Null entries are skipped, and the loop stops at the first failing vector.
            if (markingObject.RepeatVectors != null)
            {
                foreach (var vector in markingObject.RepeatVectors)
                {
                    if (vector != null)
                    {
                        result = this.IsValidRealDelayDistanceCore(vector, transform, threshold, isHorizontal, func);
                        if (!result)
                        {
                            break;
                        }
                    }
                }
            }
            else if (markingObject.Vector != null)
            {
                result = this.IsValidRealDelayDistanceCore(markingObject.Vector, transform, threshold, isHorizontal, func);
            }

            // An object with no vectors at all counts as valid.
            return result;
        }

        private bool IsValidRealDelayDistanceCore(
            TVVector[] vector,
            Transform transform,
            double threshold,
            bool isHorizontal,
            Func<double, double, bool> func)
        {
            ThrowIf.Null(vector, nameof(vector));
            ThrowIf.Null(transform, nameof(transform));
            ThrowIf.Null(func, nameof(func));

            // As ax + by + c = 0, (1, 0, -threshold) is the vertical line x = threshold, and (0,
            // 1, -threshold) is the horizontal line y = threshold.
            var line = isHorizontal ? new LinearEquation(1, 0, -threshold) : new LinearEquation(0, 1, -threshold);

            foreach (var item in vector)
            {
                var test = false;
                Bezier bezier = null;

                switch (item.type)
                {
                    case VVectorType.Spot:
                        var point = transform.Transform(item.data.spot.p.ToWindowsPoint());
                        var t = isHorizontal ? point.X : point.Y;
                        test = func(threshold, t);
                        break;
                    case VVectorType.Line:
                        var p0 = transform.Transform(item.data.line.p0.ToWindowsPoint());
                        var p1 = transform.Transform(item.data.line.p1.ToWindowsPoint());
                        var i0 = isHorizontal ? p0.X : p0.Y;
                        var i1 = isHorizontal ? p1.X : p1.Y;
                        // Checking both endpoints is enough for a straight segment, because its
                        // coordinate always lies between its endpoints' values.
                        test = func(threshold, i0) || func(threshold, i1);
                        break;
                    // A curve can bulge past the line even when both endpoints are on the valid
                    // side, so curved pieces go through the intersection test below. Spline pieces
                    // 0, 1 and 2 are converted to Bezier segments first.
                    case VVectorType.Bezier:
                        bezier = CoordinateConverter.TransformMarkingObjectBezier(item.data.bezier, transform);
                        break;
                    case VVectorType.SplineStart:
                        bezier = CoordinateConverter.TransformMarkingObjectBezier(item.data.spline.ConvertToBezier(0), transform);
                        break;
                    case VVectorType.SplineMiddle:
                        bezier = CoordinateConverter.TransformMarkingObjectBezier(item.data.spline.ConvertToBezier(1), transform);
                        break;
                    case VVectorType.SplineEnd:
                        bezier = CoordinateConverter.TransformMarkingObjectBezier(item.data.spline.ConvertToBezier(2), transform);
                        break;
                }

                if (bezier != null)
                {
                    // Any intersection with the threshold line counts as a failure.
                    if (CubicEquation.GetIntersectionPoint(bezier, line).Length > 0)
                    {
                        test = true;
                    }
                    else
                    {
                        // With no intersection the curve stays on one side of the line, so
                        // checking its endpoints decides which side that is.
                        var s = isHorizontal ? bezier.P0.X : bezier.P0.Y;
                        var e = isHorizontal ? bezier.P3.X : bezier.P3.Y;
                        test = func(threshold, s) || func(threshold, e);
                    }
                }

                if (test)
                {
                    // Element types not handled in the switch leave test false and are skipped.
                    return false;
                }
            }

            return true;
        }
    }
}
