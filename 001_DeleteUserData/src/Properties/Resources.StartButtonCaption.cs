namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to 開始.
        /// </summary>
        public static string RES_StartButtonCaption {
            get {
                // Bound as the btnStart caption in MainWindow.xaml through x:Static.
                return ResourceManager.GetString("RES_StartButtonCaption", resourceCulture);
            }
        }
    }
}
