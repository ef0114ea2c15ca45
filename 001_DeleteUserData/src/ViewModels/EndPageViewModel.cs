/*
 * Holds the completion text for the end page, chosen once in the constructor from the
 * InitializeResult that the main window passes after an erase attempt.
 */
using DeleteUserData.Utility;

namespace DeleteUserData.ViewModels
{
    /// <summary>
    /// 完了画面ビューモデルクラス
    /// </summary>
    public class EndPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts empty and is replaced in the constructor. The setter goes through
        /// SetPropertyValue, so a bound view is notified of the change.
        /// </summary>
        private string endMessage = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">コントローラー接続初期化処理結果</param>
        public EndPageViewModel(Controllers.InitializeResult result)
        {
            // Each listed result maps to its own resource string. ExecuteError and any value not
            // listed share the execute-error text, so a new enum member shows that text until it
            // gets its own case.
            switch (result)
            {
                case Controllers.InitializeResult.NoError:
                    EndMessage = Properties.Resources.RES_InitializeResultMessageNoError;
                    break;
                case Controllers.InitializeResult.CommunicationFailure:
                    EndMessage = Properties.Resources.RES_InitializeResultMessageCommunicationFailure;
                    break;
                case Controllers.InitializeResult.AlreadyConnected:
                    EndMessage = Properties.Resources.RES_InitializeResultMessageAlreadyConnected;
                    break;
                case Controllers.InitializeResult.NotSupportedVersion:
                    EndMessage = Properties.Resources.RES_InitializeResultMessageNotSupportedVersion;
                    break;
                case Controllers.InitializeResult.RemoteModeOrRunMode:
                    EndMessage = Properties.Resources.RES_InitializeResultMessageRemoteModeOrRunMode;
                    break;
                case Controllers.InitializeResult.ExecuteError:
                default:
                    EndMessage = Properties.Resources.RES_InitializeResultMessageExecuteError;
                    break;
            }
        }

        #region Public Propertiesの定義
        /// <summary>
        /// 完了画面メッセージ
        /// </summary>
        public string EndMessage
        {
            get { return endMessage; }
            set { SetPropertyValue(value, ref endMessage, nameof(EndMessage)); }
        }
        #endregion
    }
}
