namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to ユーザー管理が未設定のため、ユーザー設定を削除する必要はありません。
        ///プログラムを終了します。.
        /// </summary>
        public static string RES_DetectionSuccessEndMessage {
            get {
                // Text says user management is not set, so nothing needs deleting and the program
                // ends.
                return ResourceManager.GetString("RES_DetectionSuccessEndMessage", resourceCulture);
            }
        }
    }
}
