namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to ログインしているユーザが存在します。ログインしているユーザを解除した後に再度実行して下さい。.
        /// </summary>
        public static string RES_InitializeResultMessageAlreadyConnected {
            get {
                // Text asks to release the logged-in user and retry; BeginSession returns
                // AlreadyConnected when Session.Initialize fails.
                return ResourceManager.GetString("RES_InitializeResultMessageAlreadyConnected", resourceCulture);
            }
        }
    }
}
