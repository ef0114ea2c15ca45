/*
 * Helps convert legacy files by matching a model name to a known source model and checking source
 * and target models against each other.
 */
using System.Linq;
using LmData.Properties;
using LmCore;
using LmCore.Conversion;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal static class LmUtilLegacyFileConversionUtil
    {
        internal static bool TryFindCompatibleModelName(string searchModelName, NaviFileType fileType, out string sourceModelName)
        {
            var modelNames = ConversionUtil.GetInstance().GetModelNames(fileType);
            // Longer names are tried first, so the most specific prefix wins; for example, with
            // known names "AB" and "ABC", the search name "ABC-10" matches "ABC".
            var sortedModelNames = modelNames.OrderByDescending(s => s.Length);

            foreach (var modelName in sortedModelNames)
            {
                // The match is a case-insensitive prefix test on the search name, and a failed
                // search returns an empty name with false.
                if (searchModelName.StartsWith(modelName, System.StringComparison.OrdinalIgnoreCase))
                {
                    sourceModelName = modelName;
                    return true;
                }
            }

            sourceModelName = string.Empty;
            return false;
        }

        /// <summary>
        /// An empty source returns UnknownSourceModel. A source found, ignoring case, among the
        /// ZlmFile model names is allowed only when the target starts with the LpZv series name;
        /// otherwise it returns FailedModelConversion. A source not in that list returns OK.
        /// </summary>
        internal static ResultCode ValidateModelCombination(string sourceModelName, string targetModelName)
        {
            if (string.IsNullOrEmpty(sourceModelName))
            {
                return ResultCode.UnknownSourceModel;
            }

            var modelNames = ConversionUtil.GetInstance().GetModelNames(NaviFileType.ZlmFile);
            foreach (var modelName in modelNames)
            {
                if (StringHelper.CompareOrdinalIgnoreCase(modelName, sourceModelName))
                {
                    if (targetModelName.StartsWith(Constants.Default.SeriesNameLpZv))
                    {
                        break;
                    }
                    return ResultCode.FailedModelConversion;
                }
            }

            return ResultCode.OK;
        }
    }
}
