namespace LmCore.MarkingEdit {

    /// <summary>
    /// 時計設定に関する通知の種類
    /// </summary>
    public enum ClockConfigNotificationType {

        /// <summary>
        /// 通知なし
        /// </summary>
        None,

        /// <summary>
        /// 未設定を通知
        /// </summary>
        NotifyUnconfigured,

        /// <summary>
        /// 設定が必要
        /// </summary>
        NeedsConfiguration
    }
}
