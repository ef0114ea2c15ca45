/*
 * Chooses the RS-232C port use, command control as 0 or code reader as 1, each localized.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum RS232CPortUsePurpsoe
    {
        [LocalizedEnumDisplayName("ForCommandControlName")]
        FOR_COMMAND_CONTROL = 0,
        [LocalizedEnumDisplayName("ForCodeReaderName")]
        FOR_CODE_READER = 1,
    }
}
