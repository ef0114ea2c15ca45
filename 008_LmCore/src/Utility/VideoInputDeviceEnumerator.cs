/*
 * Uses the DirectShow system device enumerator to list video input devices. It reads each device's
 * FriendlyName, Description and DevicePath from its property bag and returns only the devices
 * whose name matches the configured finder camera name. VideoInputDevice is the plain record that
 * is returned. CameraIndex is the device's position among all devices enumerated, not its position
 * in the returned list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using LmData.Properties;

namespace LmCore.Utility {
	public class VideoInputDevice {
		public string FriendlyName { get; set; }
		public string Description { get; set; }
		public string DevicePath { get; set; }
		public int CameraIndex { get; set; }
	}
	public class VideoInputDeviceEnumerator {
		private const string CLSID_SystemDeviceEnum = "62BE5D10-60EB-11D0-BD3B-00A0C911CE86";
		private const string CLSID_VideoInputDeviceCategory = "860BB310-5D01-11D0-BD3B-00A0C911CE86";

		/// <summary>
		/// デバイスのプロパティを設定
		/// </summary>
		private static void ReadProperties(IMoniker moniker, VideoInputDevice device) {
			Guid iid = typeof(IPropertyBag).GUID;
			object bagObject;
			// Binds the moniker to its property bag so the device's named properties can be read.
			moniker.BindToStorage(null, null, ref iid, out bagObject);
			IPropertyBag propertyBag = (IPropertyBag)bagObject;

			device.FriendlyName = ReadPropertyBag(propertyBag, "FriendlyName");
			device.Description = ReadPropertyBag(propertyBag, "Description");
			device.DevicePath = ReadPropertyBag(propertyBag, "DevicePath");
		}
		/// <summary>
		/// プロパティを読む
		/// </summary>
		/// <param name="propertyBag">IPropertyBag</param>
		/// <param name="propertyName">プロパティ名</param>
		/// <returns>プロパティ値</returns>
		private static string ReadPropertyBag(IPropertyBag propertyBag, string propertyName) {
			object val = null;
			int hr = propertyBag.Read(propertyName, ref val, IntPtr.Zero);
			// hr 0 is S_OK. A property that is missing or fails to read comes back as an empty
			// string, not null.
			if (hr == 0 && val != null) {
				return val.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// 現在繋がっているビデオデバイスのリストを取得する
		/// </summary>
		public static List<VideoInputDevice> Enumerate() {
			List<VideoInputDevice> devices = new List<VideoInputDevice>();	// 現在繋がっているビデオデバイスのリスト

			int cameraIndex = 0;	// 接続されている各カメラデバイスへのインデックス  ※接続カメラを識別するために使用

			// ICreateDevEnum を取得
			Type comType = Type.GetTypeFromCLSID(new Guid(CLSID_SystemDeviceEnum));
			ICreateDevEnum enumDev = (ICreateDevEnum)Activator.CreateInstance(comType);

			// 新しいクラスのインスタンスのエニュメレータを作成
			// 0==result … search successful, enumerator exists
			Guid cat = new Guid(CLSID_VideoInputDeviceCategory);
			// When the category has no devices, the call returns a nonzero code instead of 0, so
			// the enumeration loop is skipped.
			Int32 result = enumDev.CreateClassEnumerator(ref cat, out IEnumMoniker enumMon, 0);
			if (result == 0) {
				IMoniker[] moniker = new IMoniker[1];
				// ビデオキャプチャデバイスを列挙
				while (enumMon.Next(1, moniker, IntPtr.Zero) == 0) {
					if (moniker[0] != null) {
						VideoInputDevice device = new VideoInputDevice();

						// デバイスのプロパティを設定
						ReadProperties(moniker[0], device);

						// The counter is incremented before the name filter. With three cameras
						// where only the second matches, the returned device has CameraIndex 1.
						device.CameraIndex = cameraIndex++;

						if (StringHelper.CompareOrdinalIgnoreCase(Constants.Default.FinderCameraName, device.FriendlyName)) {
							devices.Add(device);
						}
					}
				}
			}

			// enumMon can still be null here when the class enumerator call did not succeed, so it
			// is checked before release.
			if (enumMon != null) {
				Marshal.ReleaseComObject(enumMon);
			}
			Marshal.ReleaseComObject(enumDev);

			return devices;
		}
	}
}
