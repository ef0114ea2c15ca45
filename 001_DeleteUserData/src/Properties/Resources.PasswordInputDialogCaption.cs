namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to パスワード入力.
        /// </summary>
        public static string RES_PasswordInputDialogCaption {
            get {
                // Caption meaning password input; the entered password is then checked by
                // LaserMarker.CheckPassword.
                return ResourceManager.GetString("RES_PasswordInputDialogCaption", resourceCulture);
            }
        }
    }
}
