using LmCore.Session;
using System;
using System.Diagnostics;

namespace LmCore.Packaging
{
    /// <summary>
    /// バックアップファイルを読み込むリーダを保持するファクトリのクラス。
    /// </summary>
    internal class ArchivedBackupFileReaderFactory
    {
        #region コンストラクタ

        // コンストラクタ
        [DebuggerStepThrough]
        internal ArchivedBackupFileReaderFactory() { }

        #endregion コンストラクタ

        #region ファクトリメソッド

        private static ArchivedBackupFileReaderFactory _instance = null;

        // このクラスのインスタンスを取得する
        [DebuggerStepThrough]
        internal static ArchivedBackupFileReaderFactory GetInstance()
        {
            // Created on first use and reused afterwards; the factory keeps no per-file state.
            return _instance ?? (_instance = new ArchivedBackupFileReaderFactory());
        }

        #endregion ファクトリメソッド

        #region メソッド

        /// <summary>
        /// バックアップファイルを読み込むリーダを取得する。
        /// </summary>
        internal virtual ArchivedBackupFileReader Create(string path)
        {
            var util = PackagingUtil.GetInstance();
            var type = util.ConvertToFileType(path);

            // Lmp files are told apart by content: a zip archive gets V2 and any other Lmp gets
            // V1. BackupFile always gets V3, and every other type throws NotSupportedException.
            switch (type)
            {
                case NaviFileType.Lmp:
                    if (CompressedFile.IsZipFile(path))
                    {
                        return new ArchivedBackupFileReaderV2();
                    }
                    else
                    {
                        return new ArchivedBackupFileReaderV1();
                    }
                case NaviFileType.BackupFile:
                    return new ArchivedBackupFileReaderV3();
                default:
                    throw new NotSupportedException("対応していないファイルです。: " + path);
            }
        }

        #endregion メソッド
    }
}
