/*
 * Supplies the date-source dropdown for LimitDateAuxTextInfo.SelectedId. Key 0 is the current
 * date, followed by every ID from IndvidualLimitDateIDMin to CommonLimitDateIDMax, inclusive,
 * named by FunctionLimitDateSetting.GetDisplayName. All names are empty when no culture is given.
 */
using System.Collections.Generic;
using System.Globalization;

using System.Linq;

using LmCore.Conversion;
using LmCore.MarkingData;

using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// <see cref="LimitDateAuxTextInfo.SelectedId"/>値の値メタ型コンバータ
    /// </summary>
    public sealed class LimitDateAuxTextIdConverter
        : AuxTextIndexedOptionConverterBase
    {
        /// <inheritdoc />
        protected override Dictionary<int, string> BuildIndexedDisplayNames(CultureInfo culture)
        {
            var idMin = Constants.Default.IndvidualLimitDateIDMin;
            var idMax = Constants.Default.CommonLimitDateIDMax;
            var count = idMax - idMin + 1;
            var range = Enumerable.Range(idMin, count);
            var result = new Dictionary<int, string>();
            if (null != culture)
            {
                // Key 0 is added before the range, so the range has to start above 0; otherwise
                // Dictionary.Add throws on the repeated key.
                result.Add(0, Resources.CurrentDate);
                foreach (var number in range)
                {
                    result.Add(number, FunctionLimitDateSetting.GetDisplayName(number));
                }
            }
            else
            {
                result.Add(0, string.Empty);
                foreach (var number in range)
                {
                    result.Add(number, string.Empty);
                }
            }

            return result;
        }
    }
}
