/*
 * Holds the outcome of reading a restoration file: either snippet data or full read data, together
 * with the source path and session ID copied from the reading parameter. Callers use it to build a
 * full-data read parameter from a snippet result, to check the session ID against the marking data
 * manager, and to obtain filter results, resource files or a snippet. Each getter falls back to
 * null or an empty value when the data it needs is absent, and Cleanup resets every field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Packaging;
using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    /// 復元用ファイルの読込完了状態を展開可能な形で表します。
    /// </summary>
    public class PrepareRestorationResult
    {
        /// <summary>
        /// 未使用時の状態を表します。タイムアウトや失敗時に使用します。
        /// </summary>
        internal const PrepareRestorationResult Invalid = null;

        /// <summary>
        /// 指定したパラメータで初期化された<see cref="PrepareRestorationResult"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="parameter">復元用ファイルの読込に用いたパラメータ。</param>
        private PrepareRestorationResult(PrepareRestorationParameter parameter)
        {
            // Shared by both internal constructors; a null parameter yields empty path and session
            // strings.
            this.SrcFilePath = parameter?.SrcFilePath ?? string.Empty;
            this.TargetSessionId = parameter?.TargetSessionId ?? string.Empty;
        }

        /// <summary>
        /// 指定したパラメータで初期化された<see cref="PrepareRestorationResult"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="parameter">復元用ファイルの読込に用いたパラメータ。</param>
        /// <param name="snippetData">復元用ファイル内のスニペットデータ。</param>
        internal PrepareRestorationResult(PrepareRestorationParameter parameter, ArchivedFileSnippetData snippetData)
            : this(parameter)
        {
            // A snippet result has no RestoreData, so FilterResults is null and GetResourceFiles
            // returns an empty sequence.
            this.SnippetData = snippetData;
        }

        /// <summary>
        /// 指定したパラメータで初期化された<see cref="PrepareRestorationResult"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="parameter">復元用ファイルの読込に用いたパラメータ。</param>
        /// <param name="restoreData">アーカイブ済みのフルデータ。</param>
        internal PrepareRestorationResult(PrepareRestorationParameter parameter, ArchivedFileReadData restoreData)
            : this(parameter)
        {
            // A full-data result has no stored snippet; GetSnippet derives one from this data on
            // each call.
            this.RestoreData = restoreData;
        }

        /// <summary>
        /// Set only through the snippet constructor or cleared by Cleanup.
        /// </summary>
        private ArchivedFileSnippetData SnippetData { get; set; }

        /// <summary>
        /// 復元用ファイルから抽出したフルデータ。
        /// </summary>
        internal ArchivedFileReadData RestoreData { get; private set; }

        /// <summary>
        /// 復元用ファイルパス。
        /// </summary>
        internal string SrcFilePath { get; private set; }

        /// <summary>
        /// 復元対象セッションID。
        /// </summary>
        internal string TargetSessionId { get; private set; }

        /// <summary>
        /// スキャニング補正テーブルに対するデータフィルタの結果を取得します。
        /// </summary>
        public MarkingDataFilterResults FilterResults => RestoreData?.GetFilterResults();

        /// <summary>
        /// 自身のインスタンスより生成したフルデータ読込用のパラメータをあらたに生成します。
        /// </summary>
        /// <param name="workingDir">ワーキングフォルダのディレクトリパス。</param>
        /// <returns>生成されたパラメータインスタンス。</returns>
        public PrepareRestorationParameter CreateReadFullDataParameter(string workingDir)
        {
            var srcFilePath = this.SrcFilePath;
            var sessionId = this.TargetSessionId;
            // The new parameter gets a clone of FunctionLimitChecker.Current, made through
            // ICloneable, rather than the current instance itself; the path and session ID are
            // carried over while the working directory is new.
            var funcLimChecker = ((ICloneable)FunctionLimitChecker.Current).CreateClone<IFunctionLimitChecker>();
            return new PrepareRestorationParameter(srcFilePath, sessionId, workingDir, funcLimChecker);
        }

        /// <summary>
        /// 復元対象のセッションIDのチェック。
        /// </summary>
        /// <param name="dataManager">マーキング情報管理クラス。</param>
        /// <returns>true: チェックOK、false: チェックNG</returns>
        public bool CheckSessionId(MarkingDataManager dataManager)
        {
            // An empty session ID always fails; otherwise the check is an ordinal comparison with
            // the manager's current session ID.
            var sid = this.TargetSessionId;
            return !string.IsNullOrEmpty(sid)
                && StringHelper.CompareOrdinal(dataManager.CurrentSessionId, sid);
        }

        /// <summary>
        /// アーカイブに含まれていたレソースファイルのコレクションを取得します。
        /// </summary>
        /// <returns>アーカイブに含まれていたレソースファイルのコレクション。</returns>
        public IEnumerable<ResourceFile> GetResourceFiles() =>
            this.RestoreData?.GetResourceFiles() ?? Enumerable.Empty<ResourceFile>();

        /// <summary>
        /// アーカイブに含まれているスニペットデータを取得します。
        /// </summary>
        /// <returns>アーカイブに含まれているスニペットデータ。</returns>
        public ArchivedFileSnippetData GetSnippet()
        {
            // A stored snippet takes precedence; otherwise one is built from RestoreData with
            // sysReserve null, or NoData is returned. The built snippet is not stored.
            if (SnippetData != null) { return SnippetData; }

            return this.RestoreData != null
                ? ArchivedFileSnippetDataFactory.GetInstance().Create(this.RestoreData, sysReserve: null)
                : ArchivedFileSnippetData.NoData;
        }

        /// <summary>
        /// 内部リソースを破棄し、新しいデータを受け付ける初期状態に戻します。
        /// </summary>
        public void Cleanup()
        {
            // Afterwards the getters return their empty fallbacks and CheckSessionId returns
            // false.
            this.SnippetData = null;
            this.RestoreData = null;
            this.SrcFilePath = string.Empty;
            this.TargetSessionId = string.Empty;
        }
    }
}
