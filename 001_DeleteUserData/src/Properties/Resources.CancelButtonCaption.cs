namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up the localized caption of the cancel button.
        /// </summary>
        public static string RES_CancelButtonCaption {
            get {
                // Bound as the btnCancel caption in MainWindow.xaml; looked up with the culture
                // set through Culture.
                return ResourceManager.GetString("RES_CancelButtonCaption", resourceCulture);
            }
        }
    }
}
