namespace LmCore.DrawingMedia
{
    /// <summary>
    /// 表示倍率と表示ピクセルの換算を行います。
    /// </summary>
    public static class DisplayScaleConverter
    {
        /// <summary>
        /// At scale 1, 96 / 25400 ≈ 0.00378 px per μm, so 1 mm is about 3.78 px; at scale 10 it is
        /// about 37.8 px.
        /// </summary>
        private const double UM_PER_INCH = 25400d;
        private const double DPI = 96d;

        /// <summary>
        /// 1 μm あたりのピクセル数を倍率に変換します。
        /// </summary>
        /// <param name="pxPerUm">1 μm あたりのピクセル数。</param>
        /// <returns>倍率。</returns>
        internal static double ToScale(double pxPerUm)
        {
            return pxPerUm * UM_PER_INCH / DPI;
        }

        /// <summary>
        /// 倍率を 1 μm あたりのピクセル数に変換します。
        /// </summary>
        /// <param name="scale">倍率。</param>
        /// <returns>1 μm あたりのピクセル数。</returns>
        internal static double ToPxPerUm(double scale)
        {
            return DPI / UM_PER_INCH * scale;
        }

        /// <summary>
        /// 倍率を 1 ピクセルあたりの μm に変換します。
        /// </summary>
        /// <param name="scale">倍率。</param>
        /// <returns>1 ピクセルあたりの μm。</returns>
        public static double ToUmPerPx(double scale)
        {
            // A scale of 0 makes the divisor 0 and the result positive infinity.
            return 1d / (DPI / UM_PER_INCH * scale);
        }
    }
}
