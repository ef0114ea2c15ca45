namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 削除予定残りユーザ数が 0 となっているユーザー管理が検出されたため削除できません。
        ///プログラムを終了し、レーザーマーカー本体の発見機能を使って、ユーザー管理情報ファイルを手動で削除して下さい。.
        /// </summary>
        public static string RES_DetectionErrorMessage {
            get {
                // Text reports user management with zero users remaining to delete, and points to
                // deleting the file manually on the marker.
                return ResourceManager.GetString("RES_DetectionErrorMessage", resourceCulture);
            }
        }
    }
}
