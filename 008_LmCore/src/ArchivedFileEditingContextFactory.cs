using System;
using System.Diagnostics;

namespace LmCore
{
    /// <summary>
    /// <see cref="ArchivedFileEditingContext"/> のファクトリ。
    /// </summary>
    internal class ArchivedFileEditingContextFactory
    {
        #region instance

        /// <summary>
        /// Created on the first call to GetInstance and reused afterwards.
        /// </summary>
        private static ArchivedFileEditingContextFactory instance = null;

        #endregion

        #region constructor

        [DebuggerStepThrough]
        private ArchivedFileEditingContextFactory()
        {
        }

        #endregion

        #region method

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        /// <returns><see cref="ArchivedFileEditingContextFactory"/> のインスタンス。</returns>
        [DebuggerStepThrough]
        internal static ArchivedFileEditingContextFactory GetInstance()
        {
            // The instance is made lazily with no locking, and the same instance is returned on
            // every later call.
            return instance ?? (instance = new ArchivedFileEditingContextFactory());
        }

        /// <summary>
        /// パッケージファイル（マーキングファイル or バックアップファイル）に従ったインスタンスを返します。
        /// </summary>
        /// <param name="type">ファイルの種類。</param>
        /// <returns>生成したインスタンス。</returns>
        /// <exception cref="NotSupportedException">対応していない型</exception>
        internal ArchivedFileEditingContext Create(NaviFileType type)
        {
            // Each call returns a new context that the caller must dispose. Backup files and the
            // compatible backup folders get ArchivedBackupFileEditingContext. Marking files and the
            // compatible (NLM, ZLM) marking files get ArchivedMarkingFileEditingContext.
            switch (type)
            {
                case NaviFileType.SolsaviaBkupDirectory:
                case NaviFileType.BackupFile:
                case NaviFileType.SolsaviaBackupDirectory:
                    return new ArchivedBackupFileEditingContext();

                case NaviFileType.MarkerFile:
                case NaviFileType.NlmFile:
                case NaviFileType.PackageFolder:
                case NaviFileType.ZlmFile:
                    return new ArchivedMarkingFileEditingContext();

                default:
                    break;
            }

            // Any other type, including values added to NaviFileType later, throws
            // NotSupportedException rather than returning null.
            throw new NotSupportedException($"対応していないファイルタイプです。: {type}");
        }
        #endregion
    }
}
