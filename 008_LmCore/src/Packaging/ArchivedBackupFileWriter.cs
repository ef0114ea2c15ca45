/*
 * Base for backup writers. Write validates the arguments and refuses a backup whose model's
 * parameters differ from the current editing machine's. It then has SaveHelper call the derived
 * InternalWrite with a temporary path instead of exportPath.
 */
using System;
using System.ComponentModel;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Packaging {
    /// <summary>
    /// アーカイブバックアップファイルの書き込み基底クラス
    /// </summary>
    internal abstract class ArchivedBackupFileWriter : ICancellableInsideAsyncOperation, IReportableInsideAsyncOperation {
        #region Properties

        /// <summary>
        /// These are explicit interface implementations, reachable only through the interface
        /// types. They hold the cancel check and the progress callback for the current write.
        /// </summary>
        Func<bool> ICancellableInsideAsyncOperation.CurrentCancelFunc { get; set; }

        Action<ProgressChangedEventArgs> IReportableInsideAsyncOperation.CurrentReportProgressAction { get; set; }

        #endregion

        #region Methods
        ///<summary>
        /// ファイル出力
        ///</summary>
        internal void Write(string exportPath, ArchivedFileWriteData data, string workingDir) {
            ThrowIf.NullOrEmpty(exportPath, nameof(exportPath));
            ThrowIf.Null(data, nameof(data));
            ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));

            ThrowIfNotCurrentMachine(data.GetBackupInfo());

            // セーブ本体処理
            SaveHelper.SaveToLocalFile(tmpPath => {
                // InternalWrite receives tmpPath, so derived writers never write to exportPath
                // directly.
                this.InternalWrite(tmpPath, data, workingDir);                    
            }, exportPath);
        }

        #endregion

        #region Implementations

        /// <summary>
        /// ファイルの作成と書き出しを行います。
        /// </summary>
        /// <param name="exportPath">出力パス</param>
        /// <param name="data">アーカイブファイルの書き込みデータ</param>
        /// <param name="workingDir">作業ディレクトリ</param>
        protected abstract void InternalWrite(string exportPath, ArchivedFileWriteData data, string workingDir);

        private void ThrowIfNotCurrentMachine(BackupInfo backupInfo) {
            ThrowIf.Null(backupInfo, nameof(backupInfo));

            var targetModelName = backupInfo.GetModelName();
            // Parameters are resolved for the backup's model and compared with the current
            // machine's parameters using !=. Any difference throws InvalidOperationException
            // before anything is written.
            var mp = MachineParameterProvider.GetInstance().GetOrFailByModelName(targetModelName);
            var currentMp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            if (mp != currentMp) {
                throw new InvalidOperationException($"{targetModelName}は現在機種ではありません。");
            }
        }        
        #endregion
    }
}
