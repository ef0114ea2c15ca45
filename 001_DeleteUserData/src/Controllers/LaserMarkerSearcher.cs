/*
 * Finds the first valid laser marker on USB and describes it as a DeviceInfo. A temporary Session
 * lists the USB devices, and entries marked invalid are skipped. The first valid entry's device
 * name is split into model name and serial number, and its major version is formatted as text.
 * Returns null when no valid device is listed.
 */
using System.Text.RegularExpressions;
using VeltaLor;
using DeleteUserData.Controllers.Datas;
using DeviceInfo = DeleteUserData.Controllers.Datas.DeviceInfo;

namespace DeleteUserData.Controllers
{
    /// <summary>
    /// レーザーマーカー本体発見機能
    /// </summary>
    public class LaserMarkerSearcher
    {
        /// <summary>
        /// 初期化処理
        /// </summary>
        public LaserMarkerSearcher() 
        {
        }

        /// <summary>
        /// USBで接続されているレーザーマーカー本体を検索する。情報の取得になるため、ユーザー設定有無等は、
        /// この結果から判別する必要がある。
        /// </summary>
        /// <returns>検索結果。null:見つからない。null以外:結果</returns>
        public DeviceInfo SeachLaserMarker()
        {
            return SearchUsbMarker();
        }

        /// <summary>
        /// USB上のレーザーマーカー本体を検索する
        /// </summary>
        /// <returns>発見したデバイス情報。見つからなかった場合はnull</returns>
        private DeviceInfo SearchUsbMarker()
        {
            // USBで接続されたマーカーを探す
            var usbDevice = new Session(false);
            // This listing session is only used here and is never configured or opened;
            // LaserMarker creates a session of its own.
            var devices = usbDevice.ListUsbDevices();

            // 最初にマーカーが見つかったデバイスの情報を返す
            DeviceInfo info = null;
            foreach (var d in devices)
            {
                if (d.valid == false)
                { 
                    continue;
                }

                info = new DeviceInfo();
                info.ModelName       = GetModelName(d);
                info.SerialNo        = GetSerialNo(d);
                info.Version         = GetMainVersion(d);
                info.LaserMarkerName = d.markerName;
                info.UnitName        = d.lmpdname;
                // Only the first valid device is reported, even when several are attached.
                break;
            }

            return info;
        }
        
        /// <summary>
        /// デバイス名から型式名を取得
        /// </summary>
        /// <param name="device">デバイス名</param>
        /// <returns>型式</returns>
        private string GetModelName(VeltaLor.USB_DEVICE device)
        {
            var str = device.lmpdname;
            var ret = string.Empty;

            // 型式名を取得 (型式名はLMPD-LMFLV3000(1V-1023-0011) の形式)
            var regex = new Regex(@"\(");
            if (regex.IsMatch(str))
            {
                var pos = str.IndexOf("(");
                // Everything before the first '(' is the model: "LMPD-LMFLV3000(1V-1023-0011)"
                // gives "LMPD-LMFLV3000". A name with no '(' gives an empty string.
                ret = str.Substring(0, pos);
            }

            return ret;
        }

        /// <summary>
        /// デバイス名から製造番号を取得
        /// </summary>
        /// <param name="device">デバイス名</param>
        /// <returns>製造番号</returns>
        private string GetSerialNo(VeltaLor.USB_DEVICE device)
        {
            var str = device.lmpdname;
            var ret = string.Empty;

            // 製造番号を取得 (製造番号はLMPD-LMFLV3000(1V-1023-0011) の形式)
            var regex = new Regex(@"\(.+\)");
            // The greedy pattern spans from the first '(' to the last ')', and Trim strips
            // parentheses from both ends, so the example name gives "1V-1023-0011". With no match,
            // the result is an empty string.
            var match = regex.Match(str);
            if (match.Success)
            { 
                ret = match.Value.Trim('(', ')');
            }

            return ret;
        }

        /// <summary>
        /// バージョン取得
        /// </summary>
        /// <param name="device">デバイス名</param>
        /// <returns>バージョン</returns>
        private string GetMainVersion(VeltaLor.USB_DEVICE device)
        {
            string ret;

            // バージョン形式の変換文字列生成
            var majorVersion = (device.main_version & 0xFFFF0000) >> 16;
            var verstr = majorVersion.ToString();
            // A four-digit major version is split into its digits as a.b.cd, so 3001 becomes
            // "3.0.01". Any other length is shown as the plain number.
            if(verstr.Length == 4)
            {
                ret = string.Format("{0}.{1}.{2}{3}", verstr[0], verstr[1], verstr[2], verstr[3]);
            }
            else
            {
                ret = string.Format("{0}", majorVersion);
            }

            return ret;
        }
    }
}
