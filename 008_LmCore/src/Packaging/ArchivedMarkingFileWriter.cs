/*
 * Base writer that checks the export path, the data and the working folder, and refuses to write
 * unless the data's model is the current machine. It then lets the subclass write to the path that
 * SaveHelper.SaveToLocalFile supplies.
 */
using System;
using LmCore.Utility;
using LmCore.MarkingData;
namespace LmCore.Packaging
{
    /// <summary>
    /// メモリ上に展開している複合形式データをファイルへと書き出します。
    /// </summary>
    internal abstract class ArchivedMarkingFileWriter
    {
        /// <summary>
        /// 複合形式ファイルへと書き出します。
        /// </summary>
        /// <param name="exportPath">保存パス。</param>
        /// <param name="data">書き出し情報。</param>
        /// <param name="workingDir">作業用のディレクトリ。</param>
        protected abstract void InternalWrite(string exportPath, ArchivedFileWriteData data, string workingDir);

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        protected ArchivedMarkingFileWriter() { }

        /// <summary>
        /// 複合形式ファイルへと書き出します。
        /// </summary>
        /// <param name="exportPath">保存パス。</param>
        /// <param name="data">書き出し情報。</param>
        /// <param name="workingDir">作業用のディレクトリ。</param>
        internal void Write(string exportPath, ArchivedFileWriteData data, string workingDir)
        {
            ThrowIf.NullOrEmpty(exportPath, nameof(exportPath));
            ThrowIf.Null(data, nameof(data));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            // Runs before SaveToLocalFile is called, so a mismatched model throws before any
            // writing starts.
            ThrowIfNotCurrentMachine(data.GetBackupInfo());

            // The subclass receives the path SaveHelper passes in, not exportPath itself.
            SaveHelper.SaveToLocalFile((tmpPath) => {
                InternalWrite(tmpPath, data, workingDir);
            },
            exportPath);
        }

        /// <summary>
        /// 指定された機種が現在機と一致するかどうか検証し一致しない場合は、現在機でないことをを示す例外を送出します。
        /// </summary>
        /// <param name="backupInfo">複合形式ファイル情報。</param>
        private void ThrowIfNotCurrentMachine(BackupInfo backupInfo)
        {
            ThrowIf.Null(backupInfo, nameof(backupInfo));

            var modelName = backupInfo.GetModelName();
            var machineParams = MachineParameterProvider.GetInstance().GetOrFailByModelName(modelName);
            var currentParams = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

            // Compared by reference: the lookup must return the very same parameters object as the
            // current editing context, not merely an equal one.
            if (!ReferenceEquals(machineParams, currentParams))
            {
                throw new InvalidOperationException($"{modelName}は現在機種ではありません。");
            }
        }
    }
}
