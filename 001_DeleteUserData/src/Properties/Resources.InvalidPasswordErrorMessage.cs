namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 入力されたパスワードが正しくありません。.
        /// </summary>
        public static string RES_InvalidPasswordErrorMessage {
            get {
                // Text says the entered password is wrong; it pairs with a false result from
                // CheckPassword.
                return ResourceManager.GetString("RES_InvalidPasswordErrorMessage", resourceCulture);
            }
        }
    }
}
