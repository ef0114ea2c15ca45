namespace Navi.Utilities
{
    /// <summary>
    /// ビューに送信するメッセージのキー (MessageKey) です。
    /// </summary>
    internal static class InteractionMessageType
    {
        /// <summary>ウィンドウのアクティブ化</summary>
        internal const string ActivateWindow = "MK_ActivateWindow";

        /// <summary>メッセージ ボックス</summary>
        internal const string ShowMessage = "MK_ShowMessage";

        /// <summary>確認メッセージ</summary>
        internal const string ShowConfirmationMessage = "MK_ShowConfirmationMessage";

        /// <summary>印字品質チェッカー</summary>
        internal const string ShowMarkingQualityChecker = "MK_ShowMarkingQualityChecker";

        /// <summary>旧形式ファイル変換の対象機種選択</summary>
        internal const string ShowOldFileConversionTargetModelSelector = "MK_ShowOldFileConversionTargetModelSelector";

        /// <summary>サービス用電源種別設定ダイアログ</summary>
        internal const string ShowServicePowerTypeSettingDialog = "MK_ShowServicePowerTypeSettingDialog";

        /// <summary>サービス用システム設定ダイアログ</summary>
        internal const string ShowServiceSystemSettingDialog = "MK_ShowServiceSystemSettingDialog";

        /// <summary>サービス用 MAC アドレス設定ダイアログ</summary>
        internal const string ShowServiceMacAddressSettingDialog = "MK_ShowServiceMacAddressSettingDialog";

        /// <summary>ツール操作設定</summary>
        internal const string ShowToolOperationSetting = "MK_ShowToolOperationSetting";

        /// <summary>視覚効果の設定</summary>
        internal const string ShowVisualEffectsEditor = "MK_ShowVisualEffectsEditor";

        /// <summary>フォント ファイル選択</summary>
        internal const string ShowFontFileSelector = "MK_ShowFontFileSelector";
    }
}
