/*
 * Converts between world coordinates in micrometres and display pixels at 96 pixels per inch,
 * scaled by a display zoom and shifted by a pixel offset, with Y negated because display Y grows
 * downward. The forward direction is a plain scale and offset. The reverse ToWorldCoord first
 * undoes the display mapping and then undoes the system, general and extra offsets, the system
 * scale and the mirroring held in a CoordinateTransformParameter, in an order that parameter
 * selects. ToWorldDistance does the same for displacement vectors but leaves out the translations,
 * and TransformMarkingObjectBezier maps a curve's four control points through a WPF Transform.
 */
using System;
using System.Windows;
using System.Windows.Media;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 座標変換クラス
    /// </summary>
    public static class CoordinateConverter
    {
        private const double MICROMETER_PER_INCH = 25400d; //1inchあたりのμ
        private const double dpi = 96d;//ディスプレイ解像度(dot per inch)
        /// <summary>
        /// About 0.0037795 pixels per micrometre: 25400 µm, one inch, maps to 96 px at scale 1.
        /// </summary>
        public const double PxPerUm = dpi / MICROMETER_PER_INCH;//1μあたりの座標変換比率

        /// <summary>
        /// 7500変換用 X,Y変換利用なし
        /// </summary>
        /// <param name="x">ワールド座標系:X座標[μm]</param>
        /// <param name="y">ワールド座標系:Y座標[μm]</param>
        /// <param name="scale">拡大率</param>
        /// <param name="offset">表示オフセット</param>
        /// <returns>ディスプレイ座標系:座標[px]</returns>
        public static System.Drawing.Point ConvertUmToDispPx(int x, int y, double scale, System.Drawing.Point offset)
        {
            System.Drawing.Point p = new System.Drawing.Point();

            // Example: x 1000 µm, y 2000 µm, scale 2 and offset (100, 100) give A ≈ 0.0075591, so
            // X = round(7.559) + 100 = 108 and Y = round(-15.118) + 100 = 85.
            double A = PxPerUm * scale;

            p.X = (int)Math.Round(x * A) + offset.X;
            p.Y = (int)Math.Round(-y * A) + offset.Y;

            return p;
        }

        /// <summary>
        /// ワールド座標系からディスプレイ座標系へ変換
        /// </summary>
        /// <param name="x"></param>   
        /// <param name="y"></param>
        /// <param name="scale">表示拡大率</param>
        /// <param name="offset">ディスプレイ座標オフセット</param>
        /// <returns>ディスプレイ座標系 座標[px]</returns>
        public static Point ConvertUmToDispPx(double x, double y, double scale, Point offset)
        {
            Point p = new Point();

            double A = PxPerUm * scale;

            // Same mapping without rounding, so fractional pixels are kept.
            p.X = (x * A) + offset.X;
            p.Y = (-y * A) + offset.Y;

            return p;
        }

        /// <summary>
        /// ワールド座標[μm]からディスプレイ座標[px]へ変換
        /// </summary>
        /// <param name="p"></param>
        /// <param name="scale"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static System.Drawing.Point ConvertUmToDispPx(this System.Drawing.Point p, double scale, System.Drawing.Point offset)
        {
            return CoordinateConverter.ConvertUmToDispPx(p.X, p.Y, scale, offset);
        }

        /// <summary>
        /// ワールド座標から表示座標へ変換
        /// </summary>
        /// <param name="p">ワールド座標[μm]</param>
        /// <param name="scale">表示拡大率</param>
        /// <param name="offset">ディスプレイ座標系オフセット</param>
        /// <returns>ディスプレイ座標系座標[px]</returns>
        public static Point ConvertUmToDispPx(this Point p, double scale, Point offset)
        {
            // The casts drop fractional micrometres toward zero; because the offset is a
            // System.Windows.Point, this call resolves to the double overload, so the result is
            // not rounded to whole pixels.
            return CoordinateConverter.ConvertUmToDispPx((int)p.X, (int)p.Y, scale, offset);
        }

        public static int ConvertUmToDispPx(this int x, double scale)
        {
            double A = CoordinateConverter.PxPerUm * scale;
            // Converts a length only, with no offset and no Y negation.
            return (int)Math.Round(x * A);
        }

        /// <summary>
        /// ディスプレイ座標系からワールド座標系へ変換
        /// </summary>
        /// <param name="xy"></param>
        /// <param name="dispOffset"></param>
        /// <param name="scale"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static Point ToWorldCoord(Point xy, Point dispOffset, double scale, CoordinateTransformParameter parameter)
        {
            // The display-to-world step comes first, and each later step undoes one stage; the
            // order of the steps changes the result because rotation, translation and mirroring do
            // not commute.
            Point wcsXY = ToWorldCoord(xy.X, xy.Y, dispOffset, scale);

            // In 3D mode only mirroring is undone, and the offsets and the system scale are not
            // applied.
            if (!parameter.Is3DMode)
            {
                if (parameter.IsApplySysOffset)
                {
                    wcsXY = CoordinateConverter.InvertXY(wcsXY, parameter.LcsSysOffset);
                    wcsXY = CoordinateConverter.InvertAngle(wcsXY, parameter.LcsSysOffset);
                    wcsXY = CoordinateConverter.InvertSysScale(wcsXY, parameter);
                }
                // The two branches differ in where the extra offset is undone: here both
                // translations come first, then both rotations, then mirroring; in the other
                // branch the general offset and mirroring are undone before the extra offset's
                // translation and rotation.
                if (!parameter.IsFormerOffsetSpecEnabled)
                {
                    wcsXY = CoordinateConverter.InvertXY(wcsXY, parameter.LcsGenOffset);
                    wcsXY = CoordinateConverter.InvertXY(wcsXY, parameter.LcsExtOffset);
                    wcsXY = CoordinateConverter.InvertAngle(wcsXY, parameter.LcsGenOffset);
                    wcsXY = CoordinateConverter.InvertAngle(wcsXY, parameter.LcsExtOffset);
                    wcsXY = CoordinateConverter.InvertMirror(wcsXY, parameter);
                }
                else
                {
                    wcsXY = CoordinateConverter.InvertXY(wcsXY, parameter.LcsGenOffset);
                    wcsXY = CoordinateConverter.InvertAngle(wcsXY, parameter.LcsGenOffset);
                    wcsXY = CoordinateConverter.InvertMirror(wcsXY, parameter);
                    wcsXY = CoordinateConverter.InvertXY(wcsXY, parameter.LcsExtOffset);
                    wcsXY = CoordinateConverter.InvertAngle(wcsXY, parameter.LcsExtOffset);
                }
            }
            else
            {
                wcsXY = CoordinateConverter.InvertMirror(wcsXY, parameter);
            }

            return wcsXY;
        }

        /// <summary>
        /// ディスプレイ座標とワールド座標のXY軸平行移動量を求める
        /// </summary>
        /// <param name="p"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private static Point InvertXY(Point p, Offset<int, int> offset)
        {
            // Translates by the negated offset X and Y; the offset's Angle is handled separately
            // by InvertAngle.
            return GeometryHelper.MovePoint(p, -(offset.X), -(offset.Y));
        }

        /// <summary>
        /// ディスプレイ座標とワールド座標の回転移動量を求める
        /// </summary>
        /// <param name="p"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private static Point InvertAngle(Point p, Offset<int, int> offset)
        {
            // Rotates by offset.Angle after GeometryHelper.MdegToRad; unlike InvertXY, the value
            // is not negated here.
            return GeometryHelper.RotatePoint(p, GeometryHelper.MdegToRad(offset.Angle));
        }

        /// <summary>
        /// ディスプレイ座標とワールド座標の反転量を求める
        /// </summary>
        /// <param name="p"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static Point InvertMirror(Point p, CoordinateTransformParameter parameter)
        {
            // Each flag flips its axis by multiplying by -1, and applying it twice restores the
            // point.
            double xx = (parameter.IsInvertX) ? -1 : 1;
            double yy = (parameter.IsInvertY) ? -1 : 1;
            return new Point(p.X * xx, p.Y * yy);
        }
        /// <summary>
        /// ディスプレイ座標とワールド座標のスケールファクターを掛ける
        /// </summary>
        /// <param name="p"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static Point InvertSysScale(Point p, CoordinateTransformParameter parameter)
        {
            // Divides by the system scale; for example, SysScaleX 2 halves X, so 500 becomes 250.
            double scalex = 1 / parameter.SysScaleX;
            double scaley = 1 / parameter.SysScaleY;
            return new Point(p.X * scalex, p.Y * scaley);
        }


        /// <summary>
        /// ディスプレイ座標(px)からワールド座標(um)に変換する
        /// </summary>
        /// <param name="x">ディスプレイ座標系 x座標 [px]</param>
        /// <param name="y">ディスプレイ座標系 y座標 [px]</param>
        /// <param name="dispOffset">ディスプレイ座標オフセット</param>
        /// <param name="scale">表示拡大率</param>
        /// <returns></returns>
        private static Point ToWorldCoord(double x, double y, Point dispOffset, double scale)
        {
            // Subtracts the display offset before scaling and then negates Y; ToWorldDistance
            // rounds the result to whole micrometres.
            double wcsX = ToWorldDistance(x - dispOffset.X, scale);
            double wcsY = ToWorldDistance(y - dispOffset.Y, scale) * -1;
            return new Point(wcsX, wcsY);
        }

        /// <summary>
        /// 7500変換用 X,Y変換利用なし
        /// </summary>
        /// <param name="px">ディスプレイ座標系 x座標 [px]</param>
        /// <returns>ワールド座標系 x座標 [px]</returns>
        public static int ToWorldDistance(int px)
        {
            // About 264.5833 µm per pixel with no zoom; for example, 3 px gives 793.75, which
            // rounds to 794.
            double A = MICROMETER_PER_INCH / dpi;
            return (int)Math.Round(px * A);
        }

        /// <summary>
        /// ディスプレイ解像度: 96 [ppi] ⇒ 1 [px] = 25400/96 [μm] ≒ 264.5833 [μm]
        /// </summary>
        /// <param name="px">ディスプレイ座標系:px</param>
        /// <param name="scale">拡大率</param>
        /// <returns>ワールド座標系:</returns>
        public static double ToWorldDistance(double px, double scale)
        {
            // Example: 10 px at scale 2 gives 10 × 264.5833 / 2 ≈ 1322.92, which rounds to 1323;
            // midpoints such as 0.5 round away from zero.
            double A = (MICROMETER_PER_INCH / dpi) / scale;
            return Math.Round(px * A, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// ディスプレイ座標系上の座標値からワールド座標系の距離に変換する
        /// </summary>
        /// <param name="xPx"></param>
        /// <param name="yPx"></param>
        /// <param name="scale"></param>
        /// <param name="parameter"></param>
        /// <param name="wcsDiffX"></param>
        /// <param name="wcsDiffY"></param>
        public static void ToWorldDistance(double xPx, double yPx, double scale, Utility.CoordinateTransformParameter parameter,
            out double wcsDiffX, out double wcsDiffY)
        {
            // A displacement is converted with a zero display offset, and the translation steps of
            // ToWorldCoord are left out below, because moving both ends of a vector by the same
            // amount leaves the vector unchanged; rotations, system scale and mirroring are undone
            // in the same order as there.
            Point wcsDiff = ToWorldCoord(xPx, yPx, new Point(0, 0), scale);

            if (!parameter.Is3DMode)
            {
                if (parameter.IsApplySysOffset)
                {
                    wcsDiff = CoordinateConverter.InvertAngle(wcsDiff, parameter.LcsSysOffset);
                    wcsDiff = CoordinateConverter.InvertSysScale(wcsDiff, parameter);
                }
                if (!parameter.IsFormerOffsetSpecEnabled)
                {
                    wcsDiff = CoordinateConverter.InvertAngle(wcsDiff, parameter.LcsGenOffset);
                    wcsDiff = CoordinateConverter.InvertAngle(wcsDiff, parameter.LcsExtOffset);
                    wcsDiff = CoordinateConverter.InvertMirror(wcsDiff, parameter);
                }
                else
                {
                    wcsDiff = CoordinateConverter.InvertAngle(wcsDiff, parameter.LcsGenOffset);
                    wcsDiff = CoordinateConverter.InvertMirror(wcsDiff, parameter);
                    wcsDiff = CoordinateConverter.InvertAngle(wcsDiff, parameter.LcsExtOffset);
                }
            }
            else
            {
                wcsDiff = CoordinateConverter.InvertMirror(wcsDiff, parameter);
            }

            wcsDiffX = wcsDiff.X;
            wcsDiffY = wcsDiff.Y;
        }

        public static LmCore.Utility.Bezier TransformMarkingObjectBezier(TVBezier bezier, System.Windows.Media.Transform transform)
        {
            // Each of the four TVBezier points is converted with ToWindowsPoint and passed through
            // the same Transform.
            return new Bezier()
            {
                P0 = transform.Transform(bezier.p0.ToWindowsPoint()),
                P1 = transform.Transform(bezier.p1.ToWindowsPoint()),
                P2 = transform.Transform(bezier.p2.ToWindowsPoint()),
                P3 = transform.Transform(bezier.p3.ToWindowsPoint())
            };
        }
    }
}
