using System;

namespace LmUtil.Core {
    /// <summary>
    /// Values combine by OR. Both equals ConsoleOnly | LogOnly (1 | 2 = 3).
    /// </summary>
    [Flags]
    internal enum ResultOutputMode {
        None = 0,

        /// <summary>
        /// コンソール出力。
        /// </summary>
        ConsoleOnly = 1,

        /// <summary>
        /// ログ出力。
        /// </summary>
        LogOnly = 2,

        /// <summary>
        /// ConsoleOnly と LogOnly の両方。
        /// </summary>
        Both = 3,

        /// <summary>
        /// ConsoleOnly と同時に戻り値で終了コードを返す。
        /// </summary>
        ConsoleTextWithExitCode = 4,
    }
}
