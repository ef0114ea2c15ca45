/*
 * Names the input sources of a displacement sensor; the analog current signal, value 0, is the
 * only one.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DisplacementSensorInputSourceType
    {
        [LocalizedEnumDisplayName("RES_AnalogCurrentSignalName")]
        AnalogCurrentSignal = 0,
    }
}
