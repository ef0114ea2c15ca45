/*
 * Builds the table of display names for a radix choice, with one entry for every radix from
 * FunctionCounterSetting.RADIX_MIN to RADIX_MAX inclusive, keyed by the radix itself.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 基数の補助テキスト型となる変換クラスです。
    /// </summary>
    public sealed class RadixFormatConverter : AuxTextIndexedOptionConverterBase
    {
        /// <summary>
        /// RadixFormatConverterクラスのインスタンスを初期化します。
        /// </summary>
        public RadixFormatConverter()
            : base()
        {
        }

        /// <summary>
        /// 索引をキーとした表示名のディクショナリーを構築します。
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        protected override Dictionary<int, string> BuildIndexedDisplayNames(CultureInfo culture)
        {
            var minRadix = FunctionCounterSetting.RADIX_MIN;
            var maxRadix = FunctionCounterSetting.RADIX_MAX;
            // The count is inclusive: a minimum of 2 and a maximum of 16 give 15 entries.
            var count = maxRadix - minRadix + 1;
            var enumValues = Enumerable.Range(minRadix, count);
            var displayNames = new Dictionary<int, string>();
            if (culture != null)
            {
                foreach (var value in enumValues)
                {
                    // Radixes above 10 use the second format, which also receives Radix.ToBaseN(1,
                    // value - 1, value). Radixes up to 10 use the first format with only the
                    // radix.
                    if (10 < value)
                    {
                        var zeroAlphabet = Radix.ToBaseN(1, value - 1, value);
                        displayNames.Add(value, string.Format(LmData.Properties.Resources.RadixNameFormat2, value, zeroAlphabet));
                    }
                    else
                    {
                        displayNames.Add(value, string.Format(LmData.Properties.Resources.RadixNameFormat1, value));
                    }
                }
            }
            else
            {
                // Without a culture the keys are the same, but every name is empty.
                foreach (var value in enumValues)
                {
                    displayNames.Add(value, string.Empty);
                }
            }
            return displayNames;
        }
    }
}
