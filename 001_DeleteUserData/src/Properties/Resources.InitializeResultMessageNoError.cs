namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 初期化が完了しました。.
        /// </summary>
        public static string RES_InitializeResultMessageNoError {
            get {
                // Text says initialization completed; it pairs with the NoError result of
                // ExecuteInitializeLaserMarker.
                return ResourceManager.GetString("RES_InitializeResultMessageNoError", resourceCulture);
            }
        }
    }
}
