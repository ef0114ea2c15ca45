namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to ユーザ情報削除.
        /// </summary>
        public static string RES_MainWindowCaption {
            get {
                // Window title bound through x:Static, so it is read once when the window loads.
                return ResourceManager.GetString("RES_MainWindowCaption", resourceCulture);
            }
        }
    }
}
