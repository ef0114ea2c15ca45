namespace DeleteUserData.Controllers
{
    /// <summary>
    /// レーザマーカ接続初期化処理結果
    /// </summary>
    public enum InitializeResult
    {
        /// <summary>
        /// 正常終了
        /// </summary>
        NoError,

        /// <summary>
        /// 通信失敗
        /// </summary>
        CommunicationFailure,

        /// <summary>
        /// ログインしているユーザが存在する
        /// </summary>
        AlreadyConnected,

        /// <summary>
        /// 使用できないバージョン
        /// </summary>
        NotSupportedVersion,

        /// <summary>
        /// リモート状態またはRUN状態
        /// </summary>
        RemoteModeOrRunMode,

        /// <summary>
        /// 初期化処理の実行エラー
        /// </summary>
        ExecuteError,
    }
}
