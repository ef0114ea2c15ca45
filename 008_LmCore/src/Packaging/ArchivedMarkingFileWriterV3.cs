/*
 * Writes current packages: it adds the management files for the data to the package file list,
 * then compresses every listed file into a headered zip at the given path.
 */
using LmCore.Session;
namespace LmCore.Packaging
{
    /// <summary>
    /// メモリ上に展開している複合形式データをlmpファイルへと書き出します。
    /// </summary>
    internal class ArchivedMarkingFileWriterV3 : ArchivedMarkingFileWriter
    {
        /// <summary>
        /// 複合形式ファイルへと書き出します。
        /// </summary>
        /// <param name="exportPath">保存パス。</param>
        /// <param name="data">書き出し情報。</param>
        /// <param name="workingDir">作業用のディレクトリ。</param>
        protected override void InternalWrite(string exportPath, ArchivedFileWriteData data, string workingDir)
        {
            LmFileInfoList lmFileInfoList = data.GetLmFileInfoList();
            PackageFileList packageFiles  = data.GetPackageFileList();
            // Returns without writing anything if either list is missing.
            if (lmFileInfoList == null || packageFiles == null) return;

            // 添付ファイルに各種管理ファイルを追加する
            var packFileManager = new PackageFileManager(packageFiles, lmFileInfoList);
            packFileManager.AddManageFiles(data, workingDir, null);

            // 書き出す為に圧縮
            ushort version = 257;
            ushort fmWriteVersion = 1;
            // The header version matches the one the V3 reader decompresses with; the write
            // version is set only here.
            var file = new CompressedFile(new HeaderedZipFile(version) { WritingFileVersion = fmWriteVersion });

            file.Compress(exportPath, packageFiles);
        }
    }
}
