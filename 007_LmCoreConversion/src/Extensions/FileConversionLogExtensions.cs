using LmCore.Conversion;
using LmCore.MarkingData;

namespace LmCore.Extensions
{
    /// <summary>
    /// Indexed names for conversion logs, written as calls on the name or on the data.
    /// </summary>
    internal static class FileConversionLogExtensions
    {
        /// <summary>
        /// The name followed by the index, or by the "not entered" text when there is none.
        /// </summary>
        internal static string FormatIndexedName(this string name, int? index = null)
            => FileConversionLogFormatter.FormatIndexedName(name, index);

        /// <summary>
        /// The display name of the data's type followed by the index.
        /// </summary>
        internal static string FormatIndexedName(this MarkingDataBase data, int? index = null)
            => FileConversionLogFormatter.FormatIndexedName(data, index);
    }
}
