/*
 * Drives one laser marker through the steps of clearing its user management. BeginSession opens
 * the USB link through a ConnectionManager. CheckControllerVersion and IsRemoteModeOrRunMode test
 * whether the unit may be initialized. CheckUserAuthSetting downloads and parses the
 * user-management file, and ExecuteInitializeLaserMarker runs the clearing commands. All of these
 * share the one Session created in the constructor. CheckPassword reads the usersInfo field that
 * CheckUserAuthSetting fills, so that call must come first.
 */
using System.Text;
using VeltaLor;
using DeleteUserData.Controllers.Datas;
using DeviceInfo = DeleteUserData.Controllers.Datas.DeviceInfo;
using System.IO;
using DeleteUserData.Utility;

namespace DeleteUserData.Controllers
{
    /// <summary>
    /// レーザーマーカー本体のユーザー管理情報の削除を行う
    /// </summary>
    public class LaserMarker
    {
        // 初期設定ファイル番号
        readonly int AuthUsersFileNo = 0x1FFFB; // 機種別指定ファイル番号'131067' 16進数の値指定('0x1FFFB')
        /// <summary>
        /// CheckControllerVersion refuses any controller version whose upper 16 bits are at most
        /// this value.
        /// </summary>
        readonly int ExcludedMaxVersion = 3000; // 旧書込制御ファイル バージョンの枝番を除外した値

        /// <summary>
        /// 管理者パスワードの設定の有無
        /// </summary>
        private bool hasAdminPassword; // 管理者パスワードの設定の有無

        /// <summary>
        /// 初期設定ファイルの情報
        /// </summary>
        AuthUsers usersInfo; // 初期設定ファイルの情報

        /// <summary>
        /// レーザーマーカー本体の情報を扱うコンストラクタ
        /// </summary>
        /// <param name="deviceInfo">Laser Marker Information</param>
        public LaserMarker(DeviceInfo deviceInfo)
        {
            LaserMarkerInfo = deviceInfo;
            // One Session lives as long as this object. Each BeginSession wraps it in a new
            // ConnectionManager but reuses the same session.
            Session = new Session(false);
        }

        /// <summary>
        /// Gets Laser Marker information.
        /// </summary>
        public DeviceInfo LaserMarkerInfo { get; set; }

        /// <summary>
        /// レーザーマーカー本体とのセッションマネージャー
        /// </summary>
        Session Session { get; set; }

        /// <summary>
        /// 接続管理クラス
        /// </summary>
        ConnectionManager ConnectionManager { get; set; }   

        /// <summary>
        /// リソース解放
        /// </summary>
        public void Dispose()
        {
            EndSession();
        }

        /// <summary>
        /// レーザーマーカー本体と接続する
        /// </summary>
        public InitializeResult BeginSession()
        {
            // 接続開始
            var connectionInfo = new ConnectionInfo()
            {
                UsbName = LaserMarkerInfo.UnitName
            };
            // Connects using UnitName, which LaserMarkerSearcher copies from the device's
            // lmpdname.
            ConnectionManager = new ConnectionManager(Session, connectionInfo);
            var connecteResult = ConnectionManager.Connect();

            // 接続結果から本プログラムの初期化結果へ変換
            var ret = InitializeResult.NoError;
            // InitializeError (the device opened but its link did not initialize) is reported as
            // AlreadyConnected, and every other failure becomes CommunicationFailure. Any failure
            // is followed by EndSession.
            switch (connecteResult)
            {
                case ConnectionResult.Success:
                    break;

                case ConnectionResult.InitializeError:
                    ret = InitializeResult.AlreadyConnected;
                    break;

                default:
                    ret = InitializeResult.CommunicationFailure;
                    break;
            }

            // 通信接続エラーの場合は、切断処理を行う
            if (connecteResult != ConnectionResult.Success)
            {
                // 切断処理
                EndSession();
            }

            return ret;
        }

        /// <summary>
        /// レーザーマーカー本体との接続を終了する
        /// </summary>
        public void EndSession()
        {
            // ConnectionManager is cleared after disconnecting, so a second EndSession, for
            // example from Dispose after a failed BeginSession, does nothing.
            if (ConnectionManager != null)
            {
                ConnectionManager.Disconnect();
                ConnectionManager = null;
            }
        }

        /// <summary>
        /// ユーザー管理の設定確認処理を行う
        /// </summary>
        /// <returns>true/false</returns>
        public bool CheckUserAuthSetting()
        {
            // 管理情報ファイルの取得
            usersInfo = ReadAuthUsers();
            // A download or parse that yields null leaves usersInfo null and counts as no
            // password. True means the legacy user has a plain password or a hash.
            hasAdminPassword = usersInfo?.HasLegacyUserPassword() ?? false;
            if (!hasAdminPassword)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// パスワードが正しいかどうかチェックする
        /// </summary>
        /// <param name="password">入力されたパスワード</param>
        public bool CheckPassword(string password)
        {
            // Only an explicit false from VerifyLegacyUserPassword rejects the entered password.
            if( usersInfo?.VerifyLegacyUserPassword(password) is false )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ユーザー管理情報ファイルを取得する。
        /// </summary>
        /// <returns>ユーザー管理情報、取得できなかった場合はnull</returns>
        AuthUsers ReadAuthUsers()
        {
            using (var stream = new MemoryStream())
            {
                // The whole file is buffered in memory before parsing. A failed download returns
                // null without creating the reader.
                var result = this.RetrieveFile(this.AuthUsersFileNo, stream);
                if (result == false)
                {
                    return null;
                }

                var reader = new AuthUsersReader();
                return reader.Read(stream, Encoding.UTF8);
            }
        }

        /// <summary>
        /// 指定したfileNoのファイルをダウンロードして、fileDataストリームに書き込む。
        /// </summary>
        /// <param name="fno">ファイル番号</param>
        /// <param name="fileData">ダウンロードデータストリーム</param>
        /// <returns>true:正常/false:異常</returns>
        bool RetrieveFile(int fno, Stream fileData)
        {
            // nullチェック
            ThrowIf.Null(fileData, nameof(fileData));

            // セッションにnullはNG
            if (this.Session == null)
            {
                // With no session, the download is reported as a failure instead of throwing.
                return false;
            }

            // ダウンロード
            return this.Session.RetrieveFile(fno, fileData);
        }

        /// <summary>
        /// レーザーマーカー本体が初期化できるのか確認を行う
        /// </summary>
        /// <returns>確認結果</returns>
        public InitializeResult CheckControllerVersion()
        {
            var result = InitializeResult.NoError;

            // 制御ファイルのバージョンを取得
            uint version;
            // A failed version query is reported as a communication failure, not as an unsupported
            // version.
            if (this.Session.GetControllerVersion(out version) == false)
            {
                // 制御ファイルバージョンの取得失敗
                result = InitializeResult.CommunicationFailure;
            }
            else
            {
                // 旧制御ファイルはエラーとする
                var majorVersion = (version & 0xFFFF0000) >> 16;
                // Only the upper 16 bits are compared. Version 0x0BB90005 has major 0x0BB9 = 3001
                // and passes, while 0x0BB80005 gives 3000 and yields NotSupportedVersion.
                if (majorVersion <= this.ExcludedMaxVersion)
                {
                    result = InitializeResult.NotSupportedVersion;
                }
            }

            return result;
        }

        /// <summary>
        /// UC情報のステータスがリモート状態またはRUN状態かどうか確認を行う
        /// </summary>
        /// <returns></returns>
        public InitializeResult IsRemoteModeOrRunMode()
        {
            var result = InitializeResult.NoError;

            // レーザーマーカー本体のステータスを取得
            int[] args;
            if (this.Session.GetLaserMarkerStatus(out args) == false)
            {
                result = InitializeResult.CommunicationFailure;
            }
            else
            {
                var isRemote = (args[0] == 1);            // リモート状態
                var isRun    = (args[6] == 2);            // RUN状態
                // Either condition on its own blocks initialization.
                if (isRemote || isRun)
                {
                    result = InitializeResult.RemoteModeOrRunMode;
                }
            }

            return result;
        }


        /// <summary>
        /// レーザーマーカー本体に初期化処理を実施する
        /// </summary>
        /// <returns>初期化結果</returns>
        public InitializeResult ExecuteInitializeLaserMarker()
        {
            var result = InitializeResult.NoError;

            // エラー履歴クリア
            // 送受信履歴クリア
            // 測定出力校正履歴クリア
            // 出力校正履歴クリア
            // レーザー積算計クリア
            // コンフィグ初期化
            // フォーマット,フラッシュメモリ初期化
            if (                                        // 各制御を行い失敗の場合は
                this.Session.ClearErrHistory()   == false ||
                this.Session.ClearCommHistory()  == false ||
                this.Session.ClearPowMeasHistory() == false ||
                this.Session.ClearPowCorrHistory() == false ||
                this.Session.CountAllClear()     == false ||
                this.Session.InitializeConfigData() == false ||
                this.Session.Format()            == false  )
            {
                // USB通信で失敗した場合かもしれないため、再度ステータスを取得。
                int[] args;
                // Reached when a step failed. Because || stops at the first failing step, the
                // later steps do not run. If this status poll also fails, the link is taken as
                // lost (CommunicationFailure); if it succeeds, a step itself failed
                // (ExecuteError).
                if (this.Session.GetLaserMarkerStatus(out args) == false)
                {
                    result = InitializeResult.CommunicationFailure;
                }
                else
                {
                    // どこかの処理でエラーが発生している。
                    result = InitializeResult.ExecuteError;
                }
            }

            return result;
        }
    }
}
