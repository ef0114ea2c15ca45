/*
 * Writer for the lmb format that rejects every write with NotSupportedException, so it never
 * produces a file.
 */
using System;

namespace LmCore.Packaging {
    ///<summary>
    /// lmbファイルの書き込みクラス
    ///</summary>
    internal class ArchivedBackupFileWriterV2 : ArchivedBackupFileWriter {
        protected override void InternalWrite(string exportPath, ArchivedFileWriteData data, string workingDir) {
            throw new NotSupportedException("lmbファイルの保存はサポートしていません。");
        }
    }
}
