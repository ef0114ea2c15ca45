/*
 * Byte-backed parity choice of none, odd or even, each with a localized display name.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>非同期通信でのパリティビットの有無と偶奇を表す値</summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ParityType : byte
    {
        /// <summary>
        /// None is 0, so it is the value of an unset field.
        /// </summary>
        [LocalizedEnumDisplayName("RES_ParityTypeNone")]
        None,
        [LocalizedEnumDisplayName("RES_ParityTypeOdd")]
        Odd,
        [LocalizedEnumDisplayName("RES_ParityTypeEven")]
        Even
    }
}
