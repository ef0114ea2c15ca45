/*
 * Byte-backed reset trigger, on marking or at a time. FileToMarked has no display-name attribute,
 * unlike DateTime.
 */
using LmCore.Utility;
using System;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ResetTriggerType : byte
    {
        /// <summary>印字実行時</summary>
        FileToMarked,

        /// <summary>時刻</summary>
        [LocalizedEnumDisplayName("時刻")]
        DateTime,
    }
}
