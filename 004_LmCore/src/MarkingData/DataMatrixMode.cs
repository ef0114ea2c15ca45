using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines the encoding mode for data matrix barcodes.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DataMatrixMode
    {
        /// <summary>
        /// ASCII is 0, so a zero or default value selects ASCII mode.
        /// </summary>
        [LocalizedEnumDisplayName("DataMatrixModeASCIIName")]
        ASCII = 0x00,

        [LocalizedEnumDisplayName("DataMatrixModeShiftJISName")]
        ShiftJIS = 0x01,
    }
}
