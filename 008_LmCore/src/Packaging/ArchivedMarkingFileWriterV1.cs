using System;
namespace LmCore.Packaging
{
    /// <summary>
    /// メモリ上に展開している複合形式データを旧複合形式ファイル(lmsファイル)へと書き出します。
    /// </summary>
    internal class ArchivedMarkingFileWriterV1 : ArchivedMarkingFileWriter
    {
        /// <summary>
        /// 複合形式ファイルへと書き出します。
        /// </summary>
        /// <param name="exportPath">保存パス。</param>
        /// <param name="data">書き出し情報。</param>
        /// <param name="workingDir">作業用のディレクトリ。</param>
        protected override void InternalWrite(string exportPath, ArchivedFileWriteData data, string workingDir)
        {
            // Old lms packages can be read but never written. Every call throws, even after the
            // model check in Write has passed.
            throw new NotSupportedException("lmsファイルの保存はサポートしていません。");
        }
    }
}
