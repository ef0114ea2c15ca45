/*
 * Carries the source file path, target session ID, working directory and function limit checker
 * used to read either the snippet part or the full data part of a restoration file. Null strings
 * are turned into empty strings so IsExecutable can test them uniformly.
 */
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    /// 復元用ファイルの読込処理のパラメータを表します。
    /// 復元用ファイルの読込処理は、スニペット部の読込とフルデータ部の読込のいずれかに該当します。
    /// </summary>
    public class PrepareRestorationParameter : BackupParameterBase
    {
        #region プロパティ
        /// <summary>
        /// 復元ソースファイルパス。
        /// </summary>
        internal string SrcFilePath { get; private set; }

        /// <summary>
        /// 復元対象セッションID。
        /// </summary>
        internal string TargetSessionId { get; private set; }

        /// <summary>
        /// ワーキングディレクトリ。
        /// </summary>
        internal string WorkingDir { get; private set; }

        /// <summary>
        /// 機能制限チェッカ。
        /// </summary>
        internal IFunctionLimitChecker FuncLimChecker { get; private set; }

        /// <summary>
        /// 指定したパラメータで初期化された<see cref="PrepareRestorationParameter"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="srcFilePath">復元ソースファイルパス。</param>
        /// <param name="sessionId">復元対象のセッションID。</param>
        /// <param name="workingDir">ワーキングフォルダ。</param>
        /// <param name="funcLimChecker">機能制限チェッカ。</param>
        public PrepareRestorationParameter(string srcFilePath, string sessionId, string workingDir, IFunctionLimitChecker funcLimChecker)
        {
            // The three strings are never null after construction, while the checker keeps
            // whatever was passed, including null.
            this.SrcFilePath = srcFilePath ?? string.Empty;
            this.TargetSessionId = sessionId ?? string.Empty;
            this.WorkingDir = workingDir ?? string.Empty;
            this.FuncLimChecker = funcLimChecker;
        }
        #endregion プロパティ

        /// <summary>
        /// <see cref="PrepareRestorationParameter"/>クラスのインスタンスが実行可能な状態か判定します。
        /// </summary>
        /// <param name="requireFuncLim">機能制限チェッカの指定有無の要否フラグ。</param>
        /// <returns>実行可能であればtrue、実行不能であればfalseを返す。</returns>
        internal bool IsExecutable(bool requireFuncLim)
        {
            // A missing checker fails only when the caller requires one; otherwise the source path
            // and the working directory must both be non-empty, while an empty session ID is still
            // accepted here.
            if (requireFuncLim && (this.FuncLimChecker == null)) { return false; }
            return !string.IsNullOrEmpty(this.SrcFilePath)
                && !string.IsNullOrEmpty(this.WorkingDir);
        }
    }
}
