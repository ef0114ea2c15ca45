using System;

namespace Navi.Utilities
{
    /// <summary>
    /// 表示中のメッセージ ボックスを強制的に閉じます。閉じる処理はビュー側 (アプリケーション) が設定します。
    /// </summary>
    public static class MessageBoxClosingHelper
    {
        /// <summary>
        /// 表示中のメッセージ ボックスをすべて閉じる処理を取得または設定します。
        /// </summary>
        public static Action CloseAllAction { get; set; }

        /// <summary>
        /// 表示中のメッセージ ボックスをすべて閉じます (処理が未設定の場合は何もしません)。
        /// </summary>
        public static void CloseAll()
        {
            CloseAllAction?.Invoke();
        }
    }
}
