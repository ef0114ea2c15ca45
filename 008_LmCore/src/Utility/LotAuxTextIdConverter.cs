/*
 * Supplies the lot ID dropdown for LotAuxTextInfo.SelectedId. It lists every ID from
 * IndvidualLotIDMin to CommonLotIDMax, inclusive, named by FunctionLotSetting.GetDisplayId, or
 * with empty names when no culture is given.
 */
using System.Collections.Generic;

using LmCore.MarkingData;
using LmData.Properties;

using System.Linq;
using System.Globalization;

namespace LmCore.Utility
{
    /// <summary>
    /// <see cref="LotAuxTextInfo.SelectedId"/>値のメタ型コンバータ
    /// </summary>
    public sealed class LotAuxTextIdConverter
        : AuxTextIndexedOptionConverterBase
    {
        /// <inheritdoc />
        protected override Dictionary<int, string> BuildIndexedDisplayNames(CultureInfo culture)
        {
            var idMin = Constants.Default.IndvidualLotIDMin;
            var idMax = Constants.Default.CommonLotIDMax;
            // The count is inclusive, so 1 to 20 yields 20 IDs; a maximum below the minimum minus
            // one makes Enumerable.Range throw.
            var count = idMax - idMin + 1;
            var range = Enumerable.Range(idMin, count);
            var result = new Dictionary<int, string>();
            if (null != culture)
            {
                foreach (var number in range)
                {
                    result.Add(number, FunctionLotSetting.GetDisplayId(number));
                }
            }
            else
            {
                foreach (var number in range)
                {
                    result.Add(number, string.Empty);
                }
            }

            return result;
        }
    }
}
