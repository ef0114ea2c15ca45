/*
 * Wraps a Session to open and initialize a USB link to the laser marker named in a ConnectionInfo,
 * and to close that link again. The constructor sets the session's driver straight away, so
 * Connect can only run on a constructed manager. Connect first opens the device by its USB name
 * and then initializes the data link. On a failed step or an exception, it terminates and closes
 * the session before returning an error code. Disconnect runs the same terminate-and-close pair
 * for a normal shutdown.
 */
using System;
using VeltaLor;
using DeleteUserData.Controllers.Datas;

namespace DeleteUserData.Controllers
{
    /// <summary>
    /// レーザーマーカーとの接続を管理するクラス
    /// </summary>
    class ConnectionManager
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">USB通信クラス</param>
        /// <param name="info">接続情報</param>
        internal ConnectionManager(Session session, ConnectionInfo info)
        {
            Session        = session;
            ConnectionInfo = info;

            // ドライバーを設定する
            Session.Configure("ftd2xx");
        }

        /// <summary>
        /// セッション情報を取得する
        /// </summary>
        Session Session { get; set; }

        /// <summary>
        /// 設備情報を取得する
        /// </summary>
        ConnectionInfo ConnectionInfo { get; set; }

        /// <summary>
        /// レーザーマーカーとのUSB接続を開始する。
        /// </summary>
        /// <returns>接続結果</returns>
        internal ConnectionResult Connect()
        {
            // セッションにnullは不正
            if(Session == null)
            {
                throw new ArgumentException("invalid operation");
            }

            // コネクト
            try
            {
                // オープン
                bool result = Session.OpenUsbByName(ConnectionInfo.UsbName);
                // A false result from OpenUsbByName becomes ConnectError, and the
                // terminate-and-close pair still runs even though the open did not succeed.
                if (!result)
                {
                   // 接続失敗の場合は、念のため切断を行う
                   Session.Terminate();
                   Session.Close();

                   // 接続エラーを返す
                   return ConnectionResult.ConnectError;
                }

                // 初期化
                VeltaLor.Datalink.LinkResult res = Session.Initialize();
                // Only LinkResult.Success counts as success. Any other result becomes
                // InitializeError, which LaserMarker.BeginSession reports as AlreadyConnected.
                if(res != VeltaLor.Datalink.LinkResult.Success)
                {
                    // 初期化失敗の場合は、切断を行う
                    Session.Terminate();
                    Session.Close();

                    // 初期化エラーを返す
                    return ConnectionResult.InitializeError;
                }
            }
            catch
            {
                // An exception thrown while opening or initializing gets the same cleanup and is
                // reported as ConnectError.
                Session.Terminate();
                Session.Close();

                // 接続エラーを返す
                return ConnectionResult.ConnectError;
            }

            // 接続成功
            return ConnectionResult.Success;
        }

        /// <summary>
        /// レーザーマーカーとのUSB接続を切断する
        /// </summary>
        internal void Disconnect()
        {
            // USB通信処理を解放する
            if (Session != null)
            {
                Session.Terminate();
                Session.Close();
            }
        }
    }
}
