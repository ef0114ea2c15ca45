namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 対象レーザーマーカー.
        /// </summary>
        public static string RES_TargetLaserMarker {
            get {
                // Heading meaning target laser marker; only the first valid USB device found is
                // ever targeted.
                return ResourceManager.GetString("RES_TargetLaserMarker", resourceCulture);
            }
        }
    }
}
