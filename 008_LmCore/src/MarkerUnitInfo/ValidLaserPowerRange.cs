/*
 * Describes the valid laser power range derived from a correction ratio. Create builds the range,
 * and ToString formats each bound with one decimal.
 */
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// 有効なレーザパワーの範囲
    /// </summary>
    public struct ValidLaserPowerRange
    {
        #region Field

        /// <summary>最小値</summary>
        public double Minimum;

        /// <summary>最大値</summary>
        public double Maximum;

        #endregion

        #region Method

        public override string ToString()
        {
            // Formats with the current culture; Minimum 5 and Maximum 125 give "5.0 - 125.0" where
            // the decimal separator is a period.
            return string.Format("{0:F1} - {1:F1}", Minimum, Maximum);
        }

        /// <summary>
        /// 補正比から有効なレーザパワーの範囲を生成する
        /// </summary>
        /// <param name="ratio">補正比</param>
        /// <param name="machineParameters">装置パラメータ</param>
        /// <returns>
        /// <para>有効なレーザパワーの範囲</para>
        /// <para>補正比が未取得または 0 の場合は null</para>
        /// </returns>
        internal static ValidLaserPowerRange? Create(int? ratio, MachineParameters machineParameters)
        {
            if (ratio.HasValue)
            {
                // A ratio of 800 gives a rate of 0.8 and a Maximum of 100 / 0.8 = 125. A rate that
                // AreVirtuallyEqual treats as zero returns null instead of dividing. Minimum is
                // LaserPowerMin * 0.1 whatever the ratio, so a LaserPowerMin of 50 gives 5.0.
                var rate = ratio.Value / 1000d;
                if (!DoubleOperations.AreVirtuallyEqual(0d, rate))
                {
                    return new ValidLaserPowerRange
                    {
                        Minimum = machineParameters.LaserPowerMin * 0.1,
                        Maximum = 100d / rate
                    };
                }
            }

            return null;
        }

        #endregion
    }
}
