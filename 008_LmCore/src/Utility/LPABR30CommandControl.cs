/*
 * Sends one ASCII text command over an ICommunicator and returns the reply as text; the static
 * strings are command texts for callers to pass in.
 */
namespace LmCore.Utility
{
    public class LPABR30CommandControl
    {
        public static readonly string COMMAND_DUMMY = "DUMMY";
        public static readonly string COMMAND_AUTO_TUNING_STATE = "*?STATE";
        public static readonly string COMMAND_AUTO_TUNING_CANCEL = "*CANCEL";
        public static readonly string COMMAND_WSETT = "WSETT";
        public static readonly string COMMAND_TRPROI = "TRPROI";
        public static readonly string COMMAND_Q_ALL = "?ALL";

        public static string SendCommand(LmCore.Session.ICommunicator communicator, string command)
        {
            // The command gets a trailing carriage return, and the timeout is set to 1000 ms. Only
            // one Read is made, so the result holds at most 1280 bytes.
            try
            {
                // Read()のタイムアウトを1秒に設定
                communicator.ReadTimeout = 1000;

                // 送信コマンドをAscii変換
                byte[] bytesDataSend = EncodingBox.ASCII.GetBytes(command + '\r');
                // コマンド送信
                communicator.Write(bytesDataSend, 0, bytesDataSend.Length);

                // 受信データをバイト配列で初期化
                byte[] bytesDataRead = new byte[1280];
                // レスポンス受信
                var countRead = communicator.Read(bytesDataRead, 0, bytesDataRead.Length);
                // 受信データをAscii文字列に変換
                return EncodingBox.ASCII.GetString(bytesDataRead, 0, countRead);
            }
            catch (System.IO.IOException)
            {
                // IOException propagates unchanged.
                throw;
            }
        }
    }
}
