namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to バージョン.
        /// </summary>
        public static string RES_Version {
            get {
                // Label meaning version; DeviceInfo.Version shows a four-digit major version in
                // the form d.d.dd.
                return ResourceManager.GetString("RES_Version", resourceCulture);
            }
        }
    }
}
