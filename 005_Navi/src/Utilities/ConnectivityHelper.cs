/*
 * Finds laser markers and wraps them as MarkerViewModel objects. SearchAllMarkers stores the
 * Ethernet flag, reloads the Conet resources, and appends Ethernet results and then USB results.
 * The Ethernet path queries a ConetManager once per local IP address, keeps only supported product
 * IDs, converts each device with ConvertDeviceToMarker, and reads temperature, mode and error bits
 * from the raw WD bytes. The USB path skips invalid devices and yields only those whose converted
 * status is Offline.
 */
using System.Linq;

namespace Navi.Utilities
{
    using Conet;
    using Conet.Commands;
    using Conet.Devices;
    using LmCore;
    using LmCore.Utility;
    using LmData;
    using Navi.ViewModels;
    using System;
    using System.Collections.Generic;

    public static class ConnectivityHelper
    {
        /// <summary>
        /// ethernet の検索を有効にするかどうかを取得、または設定します。
        /// </summary>
        public static bool EnableEthernet { get; set; }

        
        internal static MarkerViewModel[] SearchAllMarkers(bool enableEthernet)
        {
            
            // The flag is kept in the static property, so it stays set after this call returns.
            EnableEthernet = enableEthernet;

            // リロード
            ConetResource.Load(ConetResource.BootAppType.Host, string.Empty);

            var markers = new List<MarkerViewModel>();
            if (EnableEthernet)
            {
                markers.AddRange(SearchEthMarkers());
            }

            // This runs unconditionally, after any Ethernet search, so Ethernet markers come first
            // in the returned array.
            markers.AddRange(SearchUsbMarkers());

            return markers.ToArray();
        }

        private static IList<MarkerViewModel> SearchEthMarkers()
        {
            var markerList = new List<MarkerViewModel>();

            var manager = new ConetManager();

            manager.EtherOptions.UseConfigWDSearch = true;
            // Each address becomes the LocalIp for one GetDevices call, and the devices found
            // through every address go into the same list.
            var ipstr = EthernetSearchOptions.GetVaildIp();

            foreach (var item in ipstr)
            {
                manager.EtherOptions.LocalIp = item;

                var deviceList = manager.GetDevices();

                foreach (var member in deviceList)
                {
                    // 念のためにモック再更新しておく。
                    member.MockReflesh();

                    // サポート対象外の機種はスキップする。
                    if (member.Product == null || IsSupportedMarker(member.Product.ProductId) == false)
                    {
                        continue;
                    }

                    // Throws NotSupportedException if a listed device's ConnectionInfo.Type is not
                    // Eth.
                    var tempMarker = ConvertDeviceToMarker(member);
                    if (tempMarker == null)
                    {
                        continue;
                    }

                    var newMarker = new MarkerViewModel(tempMarker);

                    {
                        // WD のデータがきちんと取得できるかは「温度状態」と「エラー」および「動作モード」を確認する。
                        var opStatus = member.WdRawData[26];

                        // 温度異常フラグ (BIT3、0x08）
                        int temperatureFlag = (opStatus & 0x08) >> 3;
                        // With byte 26 = 0x0A, (0x0A & 0x08) >> 3 = 1 and the device is skipped;
                        // with 0x02 the result is 0 and processing continues.
                        if (temperatureFlag == 1)
                        {
                            // 温度異常の場合は接続しない。
                            continue;
                        }

                        // 動作モードを取得
                        switch (opStatus & 0x3)
                        {
                            // Only the low two bits select the mode: 0x02 gives 2 and Operating,
                            // while 3 matches no case and leaves OperatingStatus as the
                            // MarkerViewModel set it.
                            case 0:
                                newMarker.OperatingStatus = OperationModeType.Setting;
                                break;
                            case 1:
                                newMarker.OperatingStatus = OperationModeType.Remote;
                                break;
                            case 2:
                                newMarker.OperatingStatus = OperationModeType.Operating;
                                break;
                        }

                        // エラーフラグを概算
                        var rawError = 0x0000;

                        // 拡張ステータス
                        rawError = rawError | member.WdRawData[29];
                        // Byte 29 fills the low byte and byte 30 the high byte. The 0x8F mask then
                        // keeps bits 0 to 3 and bit 7, so bytes 0x10 and 0x01 give 0x0110 & 0x8F =
                        // 0 and HasError false, while 0x01 in byte 29 gives true.
                        rawError = rawError | member.WdRawData[30] << 8;

                        // 一時的に必要ないビットをマスクする
                        rawError = rawError & 0x8F;

                        newMarker.HasError = rawError != 0;
                    }


                    markerList.Add(newMarker);
                }
            }
            return markerList;
        }

        private static IEnumerable<MarkerViewModel> SearchUsbMarkers()
        {
            // This is a lazy iterator, so GetUSBMarker runs only while AddRange in
            // SearchAllMarkers enumerates it.
            foreach (var member in GetUSBMarker())
            {
                yield return new MarkerViewModel(member);
            }
        }

        /// <summary>
        /// Conet.Devices.Deviceのイーサネットに対応した機種情報、Navi.Marker情報を生成するメソッド
        /// </summary>
        /// <param name="device">デバイス</param>
        /// <returns>マーカー</returns>
        public static LaserMarker ConvertDeviceToMarker(Device device)
        {
            if (device == null || device.Product == null)
            {
                return null;
            }

            // Only the Eth type produces a marker; Usb and every other type reach the throw.
            switch (device.ConnectionInfo.Type)
            {
                case ConnectionInfo.Types.Eth:
                    {
                        var deviceName = string.Empty;
                        if (device.WdRawData.Length >= 32)
                        {
                            // The name is text starting at byte 32, and byte 31 gives its length,
                            // so a value of 5 reads bytes 32 to 36. A shorter WD buffer leaves the
                            // name empty.
                            deviceName = EncodingBox.ASCII.GetString(device.WdRawData, 32, device.WdRawData[31]);
                        }

                        var ipAddressValue = device.ConnectionInfo.Ethernet.IpAddress;
                        byte[] bytePort = new byte[] { device.WdRawData[25], device.WdRawData[24] };
                        // The bytes are passed in reversed order, so on a little-endian host byte
                        // 24 becomes the high byte: 0x1F at byte 24 and 0x90 at byte 25 give port
                        // 0x1F90, which is 8080.
                        var portValue = BitConverter.ToUInt16(bytePort, 0);

                        var result = new LaserMarker(deviceName, device.Name)
                        {
                            ConnectionMethod = new LmCore.Session.EthConnectionMethod(ipAddressValue, portValue)
                        };

                        return result;
                    }
                case ConnectionInfo.Types.Usb:
                default:
                    // ここではUSBを取得してはならない。
                    throw new NotSupportedException("ConnectivityHelperはEthしかサポートしません。");
            }
        }


        private static readonly int SUPPORT_MODEL_ID = 56; // サーチ対象とする機種 ID。それ以外はサーチで拾わない。

        public static bool IsSupportedMarker(int poductId)
        {
            // Only an ID equal to SUPPORT_MODEL_ID passes; every other product is dropped from the
            // Ethernet search.
            return SUPPORT_MODEL_ID == poductId;
        }

        /// <summary>
        /// USBデバイスをMarkerに変換する。
        /// </summary>
        /// <param name="usbDevice">USB デバイス</param>
        /// <returns>マーカー</returns>
        public static LaserMarker ConvertUSBDeviceToMarker(VeltaLor.USB_DEVICE usbDevice)
        {
            // The same lmpdname value is both the first LaserMarker argument and the identifier
            // given to UsbConnectionMethod.
            var result = new LaserMarker(usbDevice.lmpdname, usbDevice.markerName)
            {
                ConnectionMethod = new LmCore.Session.UsbConnectionMethod(usbDevice.lmpdname)
            };

            result.UnconnectedStatus = HostStatusInterpreter.InterpretPreviewStatus(
                usbDevice.link_status,
                usbDevice.status,
                usbDevice.ex_supported,
                usbDevice.cxlink
                );
            

            return result;
        }


        /// <summary>
        /// USB切断状態のマーカを一覧する。
        /// </summary>
        /// <returns>切断状態のマーカー</returns>
        private static IEnumerable<LaserMarker> GetUSBMarker()
        {
            foreach (var item in DeviceInfoCollector.GetUSBDevices())
            {
                if (item.valid == false)
                {
                    continue;
                }
                var conItem = ConvertUSBDeviceToMarker(item);

                // USB markers whose status is anything other than Offline after conversion are
                // left out of the search result.
                if (conItem.Status.ConnectionStatus == LmCore.Session.ConnectionStatus.Offline)
                {
                    yield return conItem;
                }
            }
        }
   
    }
}
