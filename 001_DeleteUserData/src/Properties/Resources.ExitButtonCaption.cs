namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 終了.
        /// </summary>
        public static string RES_ExitButtonCaption {
            get {
                // Bound as the btnExit caption; returns null when no resource exists under this
                // key.
                return ResourceManager.GetString("RES_ExitButtonCaption", resourceCulture);
            }
        }
    }
}
