namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 名称.
        /// </summary>
        public static string RES_LaserMarkerName {
            get {
                // Label meaning name; it matches DeviceInfo.LaserMarkerName taken from the
                // device's markerName.
                return ResourceManager.GetString("RES_LaserMarkerName", resourceCulture);
            }
        }
    }
}
