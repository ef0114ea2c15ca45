/*
 * Enum of version comparison outcomes: New, Old, Equal or Unknown (3).
 */
using LmCore.Annotations;
using LmCore.Utility;

namespace LmCore.Utility
{
    public enum VersionCompareResult
    {
        New = 0,
        Old = 1,
        Equal = 2,
        Unknown = 3
    }
}
