namespace Navi.Utilities
{
    /// <summary>
    /// Explicit values keep the numbering fixed; Disconnected is zero and is the default.
    /// </summary>
    public enum HostConnectionType
    {
        Disconnected = 0, // 未接続
        Online       = 1, // オンライン
        Offline      = 2, // オフライン
        Backup       = 3, // バックアップ
    }
}
