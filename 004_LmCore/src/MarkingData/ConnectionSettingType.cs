using System;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Connection setting type used for marker communication.
    /// </summary>
    [Obsolete("使うな", error: true)]
    public enum ConnectionSettingType
    {
        /// <summary>
        /// Marked obsolete with error set, so any reference fails to compile.
        /// </summary>
        NORMAL = 0,
        CONNECTION = 1,
    }
}
