namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to プログラムを終了します。.
        /// </summary>
        public static string RES_EndMessage {
            get {
                // Text says the program will exit; it is a generic closing message with no result
                // detail.
                return ResourceManager.GetString("RES_EndMessage", resourceCulture);
            }
        }
    }
}
