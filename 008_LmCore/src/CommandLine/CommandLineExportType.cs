using System;

namespace LmCore.CommandLine
{
    /// <summary>
    /// コマンドラインによる出力対象の種別を表します。
    /// </summary>
    [Flags]
    public enum CommandLineExportType
    {
        /// <summary>出力しません。</summary>
        None = 0,
        /// <summary>サービス情報。</summary>
        ServiceInfo = 1,
        /// <summary>すべて。</summary>
        All = 1,
    }
}
