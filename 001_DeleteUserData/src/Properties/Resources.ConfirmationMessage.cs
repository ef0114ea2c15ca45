namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to ユーザー管理の設定とユーザー情報を削除して初期化します。
        ///操作に間違い等が無いことを確認して削除を開始して下さい。.
        /// </summary>
        public static string RES_ConfirmationMessage {
            get {
                // Text warns that user-management settings and user data will be deleted, and asks
                // for confirmation first.
                return ResourceManager.GetString("RES_ConfirmationMessage", resourceCulture);
            }
        }
    }
}
