namespace DeleteUserData.Properties
{
    /// <summary>
    ///   Finds localized strings etc.
    /// </summary>
    public partial class Resources
    {
        /// <summary>
        ///   Looks up localized string similar to このプログラムはユーザー管理の設定と、50ユーザ分のユーザー名とパスワードを削除します。
        ///リセットするレーザーマーカーをUSB経由で接続して、保守モード対象ステータスの下で開始ボタンを押して下さい。.
        /// </summary>
        public static string RES_WelcomeMessage {
            get {
                // Text asks to connect the marker over USB and press Start while it is in the
                // maintenance-mode status.
                return ResourceManager.GetString("RES_WelcomeMessage", resourceCulture);
            }
        }
    }
}
