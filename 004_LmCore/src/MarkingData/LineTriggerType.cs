/*
 * Obsolete enum with error set to true, so any use fails compilation.
 */
using System;

namespace LmCore.MarkingData
{
    [Obsolete("使うな", true)]
    public enum LineTriggerType
    {
        TRIGGER,
        EQUAL_INTERVAL
    }
}
