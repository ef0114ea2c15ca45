namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 初期化実行.
        /// </summary>
        public static string RES_InitializingDialogCaption {
            get {
                // Caption meaning run initialization; the culture follows Culture, or
                // CurrentUICulture while that is null.
                return ResourceManager.GetString("RES_InitializingDialogCaption", resourceCulture);
            }
        }
    }
}
