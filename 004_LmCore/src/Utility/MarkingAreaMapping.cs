/*
 * Models how the four corners of the marking area move with height. The near, base and far
 * quadrilaterals from a finder setting are stored with their Z values, and each corner's X and Y
 * get their own LinearInterpolation over Z. CalcMappingInfo evaluates all eight interpolators at a
 * requested Z to rebuild the quadrilateral there. Instances are built only through Create, since
 * the constructor is private.
 */
using System.Windows;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// ３次元のマーキングエリアを再現するクラスです。
    /// </summary>
    internal class MarkingAreaMapping
    {

        /// <summary>
        /// The three quadrilaterals taken from the finder setting. They are read only in the
        /// constructor.
        /// </summary>
        private readonly MappingInfo nearInfo;
        private readonly MappingInfo baseInfo;
        private readonly MappingInfo farInfo;

        /// <summary>
        /// One interpolator per corner coordinate. Each takes Z as the point's X and gives that
        /// coordinate as the point's Y.
        /// </summary>
        private readonly LinearInterpolation leftTopX;
        private readonly LinearInterpolation leftTopY;
        private readonly LinearInterpolation rightTopX;
        private readonly LinearInterpolation rightTopY;
        private readonly LinearInterpolation leftBottomX;
        private readonly LinearInterpolation leftBottomY;
        private readonly LinearInterpolation rightBottomX;
        private readonly LinearInterpolation rightBottomY;

        private MarkingAreaMapping(MappingInfo nearInfo, MappingInfo baseInfo, MappingInfo farInfo)
        {
            this.nearInfo = nearInfo;
            this.baseInfo = baseInfo;
            this.farInfo = farInfo;

            // Points go in in far, base, near order. LinearInterpolation matches only x values
            // strictly between consecutive points, so this relies on FarZ < BaseZ < NearZ. With
            // the opposite order, any Z other than the three stored values throws
            // ArgumentOutOfRangeException.
            leftTopX = new LinearInterpolation(new Point(this.farInfo.Z, this.farInfo.LeftTop.X),
                                               new Point(this.baseInfo.Z, this.baseInfo.LeftTop.X),
                                               new Point(this.nearInfo.Z, this.nearInfo.LeftTop.X));
            leftTopY = new LinearInterpolation(new Point(this.farInfo.Z, this.farInfo.LeftTop.Y),
                                                new Point(this.baseInfo.Z, this.baseInfo.LeftTop.Y),
                                                new Point(this.nearInfo.Z, this.nearInfo.LeftTop.Y));
            rightTopX = new LinearInterpolation(new Point(this.farInfo.Z, this.farInfo.RightTop.X),
                                                new Point(this.baseInfo.Z, this.baseInfo.RightTop.X),
                                                new Point(this.nearInfo.Z, this.nearInfo.RightTop.X));
            rightTopY = new LinearInterpolation(new Point(this.farInfo.Z, this.farInfo.RightTop.Y),
                                                new Point(this.baseInfo.Z, this.baseInfo.RightTop.Y),
                                                new Point(this.nearInfo.Z, this.nearInfo.RightTop.Y));
            leftBottomX = new LinearInterpolation(new Point(this.farInfo.Z, this.farInfo.LeftBottom.X),
                                                  new Point(this.baseInfo.Z, this.baseInfo.LeftBottom.X),
                                                  new Point(this.nearInfo.Z, this.nearInfo.LeftBottom.X));
            leftBottomY = new LinearInterpolation(new Point(this.farInfo.Z, this.farInfo.LeftBottom.Y),
                                                  new Point(this.baseInfo.Z, this.baseInfo.LeftBottom.Y),
                                                  new Point(this.nearInfo.Z, this.nearInfo.LeftBottom.Y));
            rightBottomX = new LinearInterpolation(new Point(this.farInfo.Z, this.farInfo.RightBottom.X),
                                                   new Point(this.baseInfo.Z, this.baseInfo.RightBottom.X),
                                                   new Point(this.nearInfo.Z, this.nearInfo.RightBottom.X));
            rightBottomY = new LinearInterpolation(new Point(this.farInfo.Z, this.farInfo.RightBottom.Y),
                                                   new Point(this.baseInfo.Z, this.baseInfo.RightBottom.Y),
                                                   new Point(this.nearInfo.Z, this.nearInfo.RightBottom.Y));
        }

        /// <summary>
        /// Copies the near, base and far Z values and corner points of the finder setting into
        /// three MappingInfo objects.
        /// </summary>
        internal static MarkingAreaMapping Create(CommonFinderSetting finder)
        {
            var nearInfo = new MappingInfo(finder.NearZ, finder.NearLeftTop, finder.NearRightTop, finder.NearLeftBottom, finder.NearRightBottom);
            var baseInfo = new MappingInfo(finder.BaseZ, finder.BaseLeftTop, finder.BaseRightTop, finder.BaseLeftBottom, finder.BaseRightBottom);
            var farInfo = new MappingInfo(finder.FarZ, finder.FarLeftTop, finder.FarRightTop, finder.FarLeftBottom, finder.FarRightBottom);

            return new MarkingAreaMapping(nearInfo, baseInfo, farInfo);
        }

        /// <summary>
        /// 指定した Z 座標でのマーキングエリアの情報を取得します。
        /// </summary>
        /// <param name="z">マーキングエリアの情報を取得する Z 座標[mm]</param>
        /// <returns>指定した Z での再現したマーキングエリアの情報</returns>
        internal MappingInfo CalcMappingInfo(double z)
        {
            // Each corner is interpolated on its own, so the result need not be a rectangle.
            // Example: with LeftTop.X of 0 at far Z 0 and 10 at base Z 10, Z 5 gives 5. A Z
            // outside the far-to-near range throws from the first interpolator, and no MappingInfo
            // is built.
            Point leftTop = CalcLeftTop(z);
            Point rightTop = CalcRightTop(z);
            Point leftBottom = CalcLeftBottom(z);
            Point rightBottom = CalcRightBottom(z);

            return new MappingInfo(z,
                                                 leftTop,
                                                 rightTop,
                                                 leftBottom,
                                                 rightBottom);
        }

        /// <summary>
        /// Each corner helper pairs that corner's X and Y interpolators evaluated at the same Z.
        /// </summary>
        private Point CalcLeftTop(double z)
        {
            double x = leftTopX.GetValue(z);
            double y = leftTopY.GetValue(z);
            return new Point(x, y);
        }

        private Point CalcRightTop(double z)
        {
            double x = rightTopX.GetValue(z);
            double y = rightTopY.GetValue(z);
            return new Point(x, y);
        }

        private Point CalcLeftBottom(double z)
        {
            double x = leftBottomX.GetValue(z);
            double y = leftBottomY.GetValue(z);
            return new Point(x, y);
        }

        private Point CalcRightBottom(double z)
        {
            double x = rightBottomX.GetValue(z);
            double y = rightBottomY.GetValue(z);
            return new Point(x, y);
        }

    }
}
