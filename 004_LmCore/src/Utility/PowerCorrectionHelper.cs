/*
 * Computes a multiplicative power correction factor for a point in the marking area from edge and
 * corner correction values. The four curve adjustments fixed at construction set the exponent of
 * each edge term, and the per-call setting supplies the edge and corner rates. Original applies
 * the formula to x and y as given, while CalcCorrection first divides them by half the area width
 * and height. The result is the product of an X edge factor, a Y edge factor and a corner factor,
 * each of which is 1 on the centre lines.
 */
using System;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// パワー補正値の算出メソッドを提供する。
    /// </summary>
    public class PowerCorrectionHelper
    {
        /// <summary>
        /// The pos and neg fields adjust the curve separately on the positive and negative side of
        /// each axis.
        /// </summary>
        private readonly int xpos_curve_adjust;
        private readonly int xneg_curve_adjust;
        private readonly int ypos_curve_adjust;
        private readonly int yneg_curve_adjust;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="xpos_curve">ＸＹ増中央補正時の、Ｘ正側縁部パワー補正カーブ調整値</param>
        /// <param name="xneg_curve">ＸＹ増中央補正時の、Ｘ負側縁部パワー補正カーブ調整値</param>
        /// <param name="ypos_curve">ＸＹ増中央補正時の、Ｙ正側縁部パワー補正カーブ調整値</param>
        /// <param name="yneg_curve">ＸＹ増中央補正時の、Ｙ負側縁部パワー補正カーブ調整値</param>
        public PowerCorrectionHelper(int xpos_curve, int xneg_curve, int ypos_curve, int yneg_curve)
        {
            this.xpos_curve_adjust = xpos_curve;
            this.xneg_curve_adjust = xneg_curve;
            this.ypos_curve_adjust = ypos_curve;
            this.yneg_curve_adjust = yneg_curve;
        }

        /// <summary>
        /// 任意の座標におけるパワー補正値を算出する。
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <returns></returns>
        public double Original(PowerCorrectionParameterSetting setting, double x, double y)
        {
            // 曲線調整
            var xposAdjust = (double)this.xpos_curve_adjust / 10d;
            // For example, adjust 10 gives 10 / 10 / 5 = 0.2, so the exponent is 3.2; adjust 0
            // leaves a cubic curve, and -50 gives an exponent of 2.
            var xpos_cv = 3d + xposAdjust / 5d;
            var xnegAdjust = (double)this.xneg_curve_adjust / 10d;
            var xneg_cv = 3d + xnegAdjust / 5d;
            var yposAdjust = (double)this.ypos_curve_adjust / 10d;
            var ypos_cv = 3d + yposAdjust / 5d;
            var ynegAdjust = (double)this.yneg_curve_adjust / 10d;
            var yneg_cv = 3d + ynegAdjust / 5d;

            // 増減率
            var xpos_up = (double)setting.RightEdgePowerCorrectionValue * 0.001;
            // Setting values are in thousandths: 100 gives a rate of 0.1, so at x = 1 the right
            // edge factor is 1 + 0.1 * 1 = 1.1. Right and left map to +x and -x, and top and
            // bottom map to +y and -y.
            var xneg_up = (double)setting.LeftEdgePowerCorrectionValue * 0.001;
            var ypos_up = (double)setting.TopEdgePowerCorrectionValue * 0.001;
            var yneg_up = (double)setting.BottomEdgePowerCorrectionValue * 0.001;
            var xneg_ypos_up = (double)setting.LeftTopCornerPowerCorrectionValue * 0.001;
            var xpos_ypos_up = (double)setting.RightTopCornerPowerCorrectionValue * 0.001;
            var xneg_yneg_up = (double)setting.LeftBottomCornerPowerCorrectionValue * 0.001;
            var xpos_yneg_up = (double)setting.RightBottomCornerPowerCorrectionValue * 0.001;

            // 各成分値算出
            var Xcamp = 0.0;
            var Ycamp = 0.0;
            // A coordinate within the DoubleOperations tolerance of 0 gives a factor of exactly 1.
            if (DoubleOperations.AreVirtuallyEqual(x, 0d))
            {
                Xcamp = 1.0;
            }
            else
            {
                if (x > 0.0)
                {
                    Xcamp = 1d + xpos_up * Math.Pow(x, xpos_cv);
                }
                if (x < 0.0)
                {
                    // The negative side uses -x so that Math.Pow always gets a positive base; a
                    // negative base with a non-integer exponent such as 3.2 would return NaN.
                    Xcamp = 1d + xneg_up * Math.Pow(-x, xneg_cv);
                }
            }

            if (DoubleOperations.AreVirtuallyEqual(y, 0d))
            {
                Ycamp = 1.0;
            }
            else
            {
                if (y > 0.0)
                {
                    Ycamp = 1d + ypos_up * Math.Pow(y, ypos_cv);
                }
                if (y < 0.0)
                {
                    Ycamp = 1d + yneg_up * Math.Pow(-y, yneg_cv);
                }
            }

            var Zcamp = 0.0;
            // The corner factor grows with the product of the distances along both axes and uses
            // the rate of the point's quadrant: x = 0.5, y = -0.5 and a right-bottom value of 200
            // give 1 + 0.2 * 0.5 * 0.5 = 1.05. A point on either axis gets 1.
            if (x > 0.0 && y > 0.0)
            {
                Zcamp = 1d + xpos_ypos_up * x * y;
            }
            else if (x > 0.0 && y < 0.0)
            {
                Zcamp = 1d + xpos_yneg_up * x * -y;
            }
            else if (x < 0.0 && y > 0.0)
            {
                Zcamp = 1d + xneg_ypos_up * -x * y;
            }
            else if (x < 0.0 && y < 0.0)
            {
                Zcamp = 1d + xneg_yneg_up * -x * -y;
            }
            else
            {
                Zcamp = 1.0;
            }

            // パワー補正値を算出
            return Xcamp * Ycamp * Zcamp;
        }

        /// <summary>
        /// 任意の座標におけるパワー補正値を算出する。
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="markingAreaWidth">マーキングエリア幅[mm]</param>
        /// <param name="markingAreaHeight">マーキングエリア高[mm]</param>
        /// <returns></returns>
        public double CalcCorrection(PowerCorrectionParameterSetting setting, double x, double y, double markingAreaWidth, double markingAreaHeight)
        {
            // 曲線調整
            var xposAdjust = (double)this.xpos_curve_adjust / 10d;
            // These are the same exponents and rates as in Original; only the coordinates differ.
            var xpos_cv = 3d + xposAdjust / 5d;
            var xnegAdjust = (double)this.xneg_curve_adjust / 10d;
            var xneg_cv = 3d + xnegAdjust / 5d;
            var yposAdjust = (double)this.ypos_curve_adjust / 10d;
            var ypos_cv = 3d + yposAdjust / 5d;
            var ynegAdjust = (double)this.yneg_curve_adjust / 10d;
            var yneg_cv = 3d + ynegAdjust / 5d;

            // 増減率
            var xpos_up = (double)setting.RightEdgePowerCorrectionValue * 0.001;
            var xneg_up = (double)setting.LeftEdgePowerCorrectionValue * 0.001;
            var ypos_up = (double)setting.TopEdgePowerCorrectionValue * 0.001;
            var yneg_up = (double)setting.BottomEdgePowerCorrectionValue * 0.001;
            var xneg_ypos_up = (double)setting.LeftTopCornerPowerCorrectionValue * 0.001;
            var xpos_ypos_up = (double)setting.RightTopCornerPowerCorrectionValue * 0.001;
            var xneg_yneg_up = (double)setting.LeftBottomCornerPowerCorrectionValue * 0.001;
            var xpos_yneg_up = (double)setting.RightBottomCornerPowerCorrectionValue * 0.001;

            // 正規化した x,y 座標
            var xtemp = x / (markingAreaWidth / 2d);
            // Normalizes to the range Original takes: the center maps to 0 and the edges to -1
            // and 1. For example, width 100 maps x -50 to -1 and x 0 to 0. A zero width or height
            // makes these values non-finite.
            var ytemp = y / (markingAreaHeight / 2d);

            // 各成分値算出
            var Xcamp = 0.0;
            var Ycamp = 0.0;
            // From here the formula matches Original, applied to the scaled coordinates: with
            // width 100 and x = 25, xtemp is 0.5, and a right edge rate of 0.1 with exponent 3
            // gives 1 + 0.1 * 0.125 = 1.0125.
            if (DoubleOperations.AreVirtuallyEqual(xtemp, 0d))
            {
                Xcamp = 1.0;
            }
            else
            {
                if (xtemp > 0.0)
                {
                    Xcamp = 1d + xpos_up * Math.Pow(xtemp, xpos_cv);
                }
                if (xtemp < 0.0)
                {
                    Xcamp = 1d + xneg_up * Math.Pow(-xtemp, xneg_cv);
                }
            }

            if (DoubleOperations.AreVirtuallyEqual(ytemp, 0d))
            {
                Ycamp = 1.0;
            }
            else
            {
                if (ytemp > 0.0)
                {
                    Ycamp = 1d + ypos_up * Math.Pow(ytemp, ypos_cv);
                }
                if (ytemp < 0.0)
                {
                    Ycamp = 1d + yneg_up * Math.Pow(-ytemp, yneg_cv);
                }
            }

            var Zcamp = 0.0;
            // The quadrant is chosen from the signs of the scaled values, so a point beyond the
            // area, where the absolute value of xtemp is above 1, still gets a factor that keeps
            // growing past the edge value.
            if (xtemp > 0.0 && ytemp > 0.0)
            {
                Zcamp = 1d + xpos_ypos_up * xtemp * ytemp;
            }
            else if (xtemp > 0.0 && ytemp < 0.0)
            {
                Zcamp = 1d + xpos_yneg_up * xtemp * -ytemp;
            }
            else if (xtemp < 0.0 && ytemp > 0.0)
            {
                Zcamp = 1d + xneg_ypos_up * -xtemp * ytemp;
            }
            else if (xtemp < 0.0 && ytemp < 0.0)
            {
                Zcamp = 1d + xneg_yneg_up * -xtemp * -ytemp;
            }
            else
            {
                Zcamp = 1.0;
            }

            // パワー補正値を算出
            var out_put = Xcamp * Ycamp * Zcamp;

            return out_put;
        }
    }
}
