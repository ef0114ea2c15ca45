/*
 * Builds the rank dropdown names for RankAuxTextInfo.SelectedId. The IDs run from the hardware
 * interface's low rank to its high rank, inclusive, and each maps to its RES_BitBarrelTestRank
 * text, or to an empty string when no culture is given.
 */
using System.Collections.Generic;
using System.Globalization;

using LmData.Properties;

using System.Linq;

using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// <see cref="RankAuxTextInfo.SelectedId"/>値のメタ型コンバータ
    /// </summary>
    public sealed partial class RankAuxTextIdConverter
        : AuxTextIndexedOptionConverterBase
    {
        /// <inheritdoc />
        protected override Dictionary<int, string> BuildIndexedDisplayNames(CultureInfo culture)
        {
            var idMin = hardwareInterface.GetParallelInputDeviceLowRank();
            var idMax = hardwareInterface.GetParallelInputDeviceHighRank();
            // The count is inclusive: a low rank of 1 and a high rank of 4 give four IDs, 1
            // through 4.
            var count = idMax - idMin + 1;
            var range = Enumerable.Range(idMin, count);
            var result = new Dictionary<int, string>();

            if (null != culture)
            {
                foreach (var number in range)
                {
                    // A missing resource falls back to the key text itself, so an entry is never
                    // null.
                    result.Add(number, Resources.ResourceManager.GetString($"RES_BitBarrelTestRank{number}", CultureInfo.CurrentUICulture) ?? $"RES_BitBarrelTestRank{number}");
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
