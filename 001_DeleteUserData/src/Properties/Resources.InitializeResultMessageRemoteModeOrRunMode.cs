namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 現在RUN状態です。ユーザログインを行うには、レーザーマーカー本体の保守モードのマーカーステータスに遷移してから再度実行して下さい。.
        /// </summary>
        public static string RES_InitializeResultMessageRemoteModeOrRunMode {
            get {
                // Text asks to move to the maintenance-mode marker status; it pairs with
                // RemoteModeOrRunMode from IsRemoteModeOrRunMode.
                return ResourceManager.GetString("RES_InitializeResultMessageRemoteModeOrRunMode", resourceCulture);
            }
        }
    }
}
