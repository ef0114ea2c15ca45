namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to パスワードエラー.
        /// </summary>
        public static string RES_PasswordErrorDialogCaption {
            get {
                // Caption meaning password error; like every getter here it returns null if the
                // key is absent.
                return ResourceManager.GetString("RES_PasswordErrorDialogCaption", resourceCulture);
            }
        }
    }
}
