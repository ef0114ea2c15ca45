/*
 * Obsolete direction enum, and referencing it is a compile-time error.
 */
using System;

namespace LmCore.MarkingData
{
    [Obsolete("使うな", true)]
    public enum MoveDirectionType
    {
        STOP,
        LEFT,
        RIGHT,
        FRONT,
        BACK,
    }
}
