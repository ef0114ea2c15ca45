using System;
using System.Diagnostics;

namespace LmCore.Packaging {
    ///<summary>
    ///ファイルの種類に応じたライター生成クラス
    ///</summary>
    internal class ArchivedBackupFileWriterFactory {
        #region Methods

        [DebuggerStepThrough]
        internal static ArchivedBackupFileWriterFactory GetInstance() {
            // Created on first call and reused on every later call.
            return instance ?? (instance = new ArchivedBackupFileWriterFactory());
        }

        /// <summary>
        /// V2 maps to a writer whose every write throws, so only BackupFile can produce a file. Any other
        /// type throws NotSupportedException.
        /// </summary>
        internal ArchivedBackupFileWriter Create(NaviFileType type) {
            switch (type) {
                case NaviFileType.V2:
                    return new ArchivedBackupFileWriterV2();
                case NaviFileType.BackupFile:
                    return new ArchivedBackupFileWriterV3();
                default:
                    throw new NotSupportedException("対応していないファイルタイプです。: " + type);
            }
        }
        #endregion

        #region Privates

        private static ArchivedBackupFileWriterFactory instance = null;

        [DebuggerStepThrough]
        private ArchivedBackupFileWriterFactory() {
            // Do nothing
        }
        #endregion
    }
}
