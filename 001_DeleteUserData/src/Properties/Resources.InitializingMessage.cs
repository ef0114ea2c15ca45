namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 初期化処理中...しばらくお待ち下さい。.
        /// </summary>
        public static string RES_InitializingMessage {
            get {
                // Text asks the user to wait while initialization runs, including the Format
                // polling loop.
                return ResourceManager.GetString("RES_InitializingMessage", resourceCulture);
            }
        }
    }
}
