namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 初期化が失敗しました。再度実行して下さい。.
        /// </summary>
        public static string RES_InitializeResultMessageExecuteError {
            get {
                // Text says initialization failed and asks for a retry; it pairs with ExecuteError
                // from ExecuteInitializeLaserMarker.
                return ResourceManager.GetString("RES_InitializeResultMessageExecuteError", resourceCulture);
            }
        }
    }
}
