using System;

namespace Navi.Media3D
{
    /// <summary>
    /// 単位変換クラス
    /// </summary>
    public class UnitConverter
    {
        /// <summary>
        /// マイクロからミリに単位変換する
        /// </summary>
        /// <param name="value">単位変換前の値</param>
        /// <returns>単位変換後の値</returns>
        public static double MicroToMilli(double value)
        {
            // For example, 1500 micrometres become 1.5 millimetres.
            return value * 0.001;
        }
        /// <summary>
        /// ミリからマイクロに単位変換する
        /// </summary>
        /// <param name="value">単位変換前の値</param>
        /// <returns>単位変換後の値</returns>
        public static double MilliToMicro(double value)
        {
            return value * 1000.0;
        }
        /// <summary>
        /// 度をラジアンに単位変換する
        /// </summary>
        /// <param name="angle">度</param>
        /// <returns>ラジアン</returns>
        public static double DegreeToRadian(double angle)
        {
            // For example, 90 degrees become pi / 2, about 1.5708.
            return angle / 180.0 * Math.PI;
        }
        /// <summary>
        /// ラジアンを度に単位変換する
        /// </summary>
        /// <param name="angle">ラジアン</param>
        /// <returns>度</returns>
        public static double RadianToDegree(double angle)
        {
            return angle * (180.0 / Math.PI);
        }
        /// <summary>
        /// ミリ度から度に単位変換する
        /// </summary>
        /// <param name="mdeg">ミリ度</param>
        /// <returns>度</returns>
        public static double MdegToDeg(int mdeg)
        {
            // Takes an integer count of thousandths of a degree, for example 45000 becomes 45.0.
            return mdeg * 0.001;
        }
    }
}
