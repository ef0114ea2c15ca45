/*
 * Carries the inputs of a full restore taken from a preparation result, and checks statically
 * whether a path's file type can be restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Packaging;

namespace LmCore.Backup
{
    /// <summary>
    ///     フル復元パラメータを保持するクラスです。
    /// </summary>
    public class FullRestoreParameter : BackupParameterBase
    {
        /// <summary> 
        ///     サポートするファイル種別を取得します。
        /// </summary>
        public static readonly IEnumerable<NaviFileType> SupportedTypes = new[]
        {
            NaviFileType.BackupFile,
            NaviFileType.Letra,
        };

        /// <summary>
        ///     クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="options">復元設定</param>
        public FullRestoreParameter(
            PrepareRestorationResult prepareResult,
            FullRestoreOptions options)
        {
            // A null prepareResult leaves RestoreData null and both strings empty, so IsExecutable
            // returns false; null options become a new instance with every flag false.
            this.Options = options ?? new FullRestoreOptions();
            this.RestoreData = prepareResult?.RestoreData;
            this.SrcFilePath = prepareResult?.SrcFilePath ?? String.Empty;
            this.TargetSessionId = prepareResult?.TargetSessionId ?? String.Empty;
        }

        /// <summary>
        ///     復元設定を取得します。
        /// </summary>
        internal FullRestoreOptions Options { get; private set; }

        /// <summary>
        ///     復元に使用する値群を取得します。
        /// </summary>
        internal ArchivedFileReadData RestoreData { get; private set; }

        /// <summary>
        ///     復元元のファイルパスを取得します。
        /// </summary>
        internal String SrcFilePath { get; private set; }

        /// <summary>
        /// Passed on to FullRestoreResult, where it must match the data manager's current session
        /// before data is loaded.
        /// </summary>
        internal String TargetSessionId { get; private set; }

        /// <summary>
        ///     復元が実行可能な状態であることを表す値を取得します。
        /// </summary>
        /// <returns>
        ///     実行可能である場合は <c>true</c>、そうでない場合は <c>false</c> を返します。
        /// </returns>
        internal Boolean IsExecutable() =>
            (String.IsNullOrEmpty(this.SrcFilePath) == false) && (this.RestoreData != null);

        /// <summary>
        /// A null path is treated as empty; returns true only when the path converts to BackupFile
        /// or Letra.
        /// </summary>
        public static Boolean ValidateFileType(String path)
        {
            String extendedConvFilePath = path ?? String.Empty;
            NaviFileType fileType = PackagingUtil.GetInstance().ConvertToFileType(extendedConvFilePath);
            return (SupportedTypes.Contains(fileType));
        }
    }
}
