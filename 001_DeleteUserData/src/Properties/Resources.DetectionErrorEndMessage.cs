namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 異常が見つかったため、ユーザー管理は削除できません。.
        /// </summary>
        public static string RES_DetectionErrorEndMessage {
            get {
                // Text says user management cannot be deleted because an anomaly was found.
                return ResourceManager.GetString("RES_DetectionErrorEndMessage", resourceCulture);
            }
        }
    }
}
