namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 製造番号.
        /// </summary>
        public static string RES_SerialNo {
            get {
                // Label meaning serial number; DeviceInfo.SerialNo holds the text inside the unit
                // name's parentheses.
                return ResourceManager.GetString("RES_SerialNo", resourceCulture);
            }
        }
    }
}
