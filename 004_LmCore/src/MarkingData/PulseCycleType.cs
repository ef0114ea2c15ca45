/*
 * Byte codes 50, 100 and 200. None is 0, so a default value has no name.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PulseCycleType : byte
    {
        FiveKHz = 50,

        TenKHz = 100,

        TwentyKHz = 200,
    }
}
