namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up a localized string similar to 削除確認
        ///.
        /// </summary>
        public static string RES_ConfirmationDialogCaption {
            get {
                // The documented value ends with a line break after the caption text.
                return ResourceManager.GetString("RES_ConfirmationDialogCaption", resourceCulture);
            }
        }
    }
}
