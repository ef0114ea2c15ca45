using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    /// マーキングファイルインポートに関するインタラクションを行うためのインターフェースを表します。
    /// </summary>
    public interface IMarkFileImportInteraction
    {
        /// <summary>
        /// データフィルタの結果取得時にユーザに確認を行います。
        /// </summary>
        /// <param name="userMessage">ユーザ向けの確認メッセージ。</param>
        /// <returns>ユーザが選択した確認結果。結果がOKだった場合はtrue、それ以外はfalseを返します。</returns>
        bool ConfirmFilterResults(string userMessage);

        /// <summary>
        /// エラーが発生した際に、ユーザにエラー通知を行います。
        /// </summary>
        /// <param name="code">エラーコード。</param>
        /// <param name="message">エラーの詳細。規定のメッセージ以外の内容。</param>
        void HandleError(MarkFileImportErrorCode code, string message);

        /// <summary>
        /// 同名リソースファイルを上書きする際に、ユーザに確認を行います。
        /// </summary>
        /// <param name="resourceFile">確認対象のリソースファイル。</param>
        /// <returns>上書きの是非。上書きする場合はtrue、しない場合はfalse、キャンセルの場合はnull。</returns>
        bool? ConfirmOverwriteResourceFile(ResourceFile resourceFile);

        /// <summary>
        /// 取得するロゴファイルに対して、内容の確認を行います。
        /// </summary>
        /// <param name="resourceFiles">確認対象のレソースファイル。</param>
        /// <param name="bwContext">処理コンテキスト。</param>
        /// <returns>確認結果がOKの場合はtrue、それ以外はfalseを返します。</returns>
        bool ConfirmVecFileContents(IEnumerable<ResourceFile> resourceFiles, BwDoWorkEventContext bwContext);
    }

    /// <summary>
    /// マーキングファイルインポートに関する規定エラーのコードを表します。
    /// </summary>
    public enum MarkFileImportErrorCode
    {
        /// <summary>
        /// None is the default value and stands for no error. Values are implicit from 0, so
        /// inserting a member renumbers every later one. MarkFileImportServiceBase raises only
        /// InvalidCounterCount, InvalidMarkingDataCount, InvalidResourceFileCount and OverCapacity.
        /// </summary>
        None,
        /// <summary>マーキング条件数の初期値を超えます。</summary>
        LimitedData,
        /// <summary>カウンタの個数が合致しません。</summary>
        InvalidCounterCount,
        /// <summary>データ件数(点数×レコード数)がインポート先システムの仕様を超えています。</summary>
        InvalidMarkingDataCount,
        /// <summary>ロゴファイル追加後のファイル数が、インポート先システムの仕様を超えています。</summary>
        InvalidResourceFileCount,
        /// <summary>VECファイル読込で書式エラーを検知しました。</summary>
        InvalidVecFileFormat,
        /// <summary>クラスタ容量を超えています。</summary>
        OverCapacity,
        /// <summary>各種ファイル送信中にエラーが発生した。</summary>
        FileSendFailed,
        /// <summary>
        /// The import was stopped because the filtering by function limits was declined, as a
        /// user cancel.
        /// </summary>
        ImportStopped_CanceledByUser,
    }
}
