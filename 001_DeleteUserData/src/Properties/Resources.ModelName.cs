namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 型式.
        /// </summary>
        public static string RES_ModelName {
            get {
                // Label meaning model; DeviceInfo.ModelName holds the unit name text before its
                // first parenthesis.
                return ResourceManager.GetString("RES_ModelName", resourceCulture);
            }
        }
    }
}
