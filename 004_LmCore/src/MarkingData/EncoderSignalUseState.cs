/*
 * Obsolete with error set to true makes any use of this enum a compile error.
 */
using System;

namespace LmCore.MarkingData
{
    [Obsolete("使うな", error: true)]
    public enum EncoderSignalUseState
    {
        NONE = 0,
        USE = 1,
    }
}
