namespace LmCore.Utility
{
  /// <summary>
  /// 本機初期設定データバックアップの実行結果（エラーコード）を表現します。
  /// </summary>
  public class SystemBackupResult
  {
    /// <summary>
    /// 未実行の結果で初期化
    /// </summary>
    public SystemBackupResult() : this(SystemBackupErrorCode.Unexecuted)
    {
    }
    /// <summary>
    /// 結果（エラーコード）を指定して初期化
    /// </summary>
    /// <param name="errorCode">実行結果（エラーコード）</param>
    public SystemBackupResult(SystemBackupErrorCode errorCode)
    {
      // The parameterless constructor yields Unexecuted, distinct from NoError.
      this.ErrorCode = errorCode;
    }
    /// <summary>
    /// 実行結果（エラーコード）を取得
    /// </summary>
    public SystemBackupErrorCode ErrorCode { get; internal set; }
  }
}
