namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to マーカーとの通信に失敗しました。USBケーブルが接続されていること、またUSBドライバが正しくインストールされていることを確認して下さい。.
        /// </summary>
        public static string RES_InitializeResultMessageCommunicationFailure {
            get {
                // Text asks to check the USB cable and driver; it matches CommunicationFailure
                // from the connect, version or status calls.
                return ResourceManager.GetString("RES_InitializeResultMessageCommunicationFailure", resourceCulture);
            }
        }
    }
}
