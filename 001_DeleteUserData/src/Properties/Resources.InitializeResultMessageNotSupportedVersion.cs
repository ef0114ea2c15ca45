namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 使用できないバージョンです。.
        /// </summary>
        public static string RES_InitializeResultMessageNotSupportedVersion {
            get {
                // Text says the version cannot be used; CheckControllerVersion rejects major
                // versions up to 3000.
                return ResourceManager.GetString("RES_InitializeResultMessageNotSupportedVersion", resourceCulture);
            }
        }
    }
}
