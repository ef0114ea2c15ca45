namespace LmCore.Utility
{
  /// <summary>
  /// 本機初期設定データリストアの実行結果（エラーコードなど）を表現します。
  /// </summary>
  public class SystemRestoreResult
  {
    /// <summary>
    /// 未実行の結果で初期化
    /// </summary>
    public SystemRestoreResult() : this(SystemRestoreErrorCode.Unexecuted)
    {
    }
    /// <summary>
    /// 結果（エラーコード）を指定して初期化
    /// </summary>
    /// <param name="errorCode">実行結果（エラーコード）</param>
    public SystemRestoreResult(SystemRestoreErrorCode errorCode)
    {
      this.ErrorCode = errorCode;
      this.CsvFailCount = 0;
      this.UnknownDataCount = 0;
      // -1 means no write failed. Both counters accumulate only while the restore keeps going.
      this.FailAddress = -1;
    }
    /// <summary>
    /// 実行結果（エラーコード）を取得
    /// </summary>
    public SystemRestoreErrorCode ErrorCode { get; internal set; }
    /// <summary>
    /// 復元失敗データ数を取得
    /// </summary>
    public int CsvFailCount { get; internal set; }
    /// <summary>
    /// 認識不能データ数を取得
    /// </summary>
    public int UnknownDataCount { get; internal set; }
    /// <summary>
    /// エラー時のアドレスを取得
    /// </summary>
    public int FailAddress { get; internal set; }
  }
}
