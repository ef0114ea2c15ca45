namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to ユーザ管理がオンになっています。&lt;br /&gt;このコマンドには初期パスワードによるログインが必須ですので管理パスワード（初期パスワード）を入力して下さい。.
        /// </summary>
        public static string RES_PasswordInputDialogMessage {
            get {
                // The text breaks its line where the Japanese original has its <br /> tag.
                return ResourceManager.GetString("RES_PasswordInputDialogMessage", resourceCulture);
            }
        }
    }
}
