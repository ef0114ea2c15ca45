/*
 * Flag set selecting which archived data to read for export.
 */
using System;

namespace LmCore.Packaging {

    /// <summary>
    /// 外部への出力対象となる、圧縮ファイル内のデータの読み込む対象を表します。
    /// </summary>
    [Flags]
    public enum ArchivedFileExportingDataReadType {
        None = 0,

        /// <summary>
        /// All equals this bit alone, value 1.
        /// </summary>
        ServiceInfo = 1 << 0,

        /// <summary>すべてのデータを対象とする場合の値</summary>
        All = ServiceInfo
    }
}
