namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 初期化結果.
        /// </summary>
        public static string RES_InitializeResult {
            get {
                // Heading text meaning initialization result; the lookup honours the Culture
                // override when it is set.
                return ResourceManager.GetString("RES_InitializeResult", resourceCulture);
            }
        }
    }
}
