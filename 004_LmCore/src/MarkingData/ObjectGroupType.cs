/*
 * Object group kinds with explicit codes 0 to 5. Only the first three carry localized display
 * names.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ObjectGroupType
    {
        /// <summary>
        /// Basic is 0, so it is the value of any unset field.
        /// </summary>
        [LocalizedEnumDisplayName( "RES_CompatibleTypeOff" )]
        Basic           = 0,
        [LocalizedEnumDisplayName("RES_CompatibleType400V")]
        Compatible_1    = 1,
        [LocalizedEnumDisplayName("RES_CompatibleTypeMSZ")]
        Compatible_2    = 2,
        /// <summary>Julian date group.</summary>
        Julian = 3,
        /// <summary>Serial number group.</summary>
        Serial = 4,
        /// <summary>Multiple step and repeat group.</summary>
        MultipleStepRepeat = 5,
    }
}
