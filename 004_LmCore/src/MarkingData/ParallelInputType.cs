/*
 * Byte-backed parallel input widths of eight or four bits. AllInput carries no localized display
 * name.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ParallelInputType : byte
    {
        [LocalizedEnumDisplayName( "Parallel8Name")]
        EIGHT_BITS,
        [LocalizedEnumDisplayName("Parallel4Name")]
        FOUR_BITS,
        /// <summary>All inputs.</summary>
        AllInput,
    }
}
