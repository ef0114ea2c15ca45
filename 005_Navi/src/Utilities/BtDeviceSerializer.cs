/*
 * Keeps a file of known Bluetooth devices as a binary-serialized dictionary keyed by address.
 * AppendToFile pulls an address out of a host's reserved settings, checks that it is hex text and
 * merges it into the file. LoadDevices returns the stored devices. Reading goes through a binder
 * that admits only the dictionary's own types, and an unreadable file is treated as absent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows;

using Livet;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.Utilities
{
	class BtDeviceSerializer
	{
		private static BtDeviceSerializer _instance;

		[DebuggerStepThrough]
		private BtDeviceSerializer()
		{
		}

		[DebuggerStepThrough]
		public static BtDeviceSerializer GetInstance()
		{
			// Lazily creates the one shared instance on first call.
			return _instance ?? (_instance = new BtDeviceSerializer());
		}

		internal BtDevice[] LoadDevices()
		{
			var resultDictionary = this.Deserialize();

			var result = resultDictionary?.Values?.ToArray();

			// A missing or unreadable file yields an empty array, never null.
			return result ?? new BtDevice[0];
		}

		internal void AppendToFile(IControlHost ctrlHost)
		{
			// Only IDestinationHost exposes the reserve settings read below; other hosts are
			// ignored.
			if (!(ctrlHost is IDestinationHost destHost))
				return;

			var bytes = this.ConvertToBytes(destHost?.UserEnvironment?.SystemReserveSetting);

			if (!this.ValidateBytes(bytes))
				return;

			var btDevice = new BtDevice()
			{
				BtAddr = long.Parse(EncodingBox.UTF8.GetString(bytes),
				System.Globalization.NumberStyles.HexNumber),
			};

			this.Serialize(btDevice);
		}

		private byte[] ConvertToBytes(SystemReserveSetting systemReserve)
		{
			if (systemReserve == null)
				return null;

			const int sourceNum = 3;
            byte[] bytes = new byte[2 * 6 /* bluetooth address bytes */];

            var bt0 = (uint)systemReserve.bluetooth_config_btaddr_0;
            var bt1 = (uint)systemReserve.bluetooth_config_btaddr_1;
            var bt2 = (uint)systemReserve.bluetooth_config_btaddr_2;

            var uints = new uint[sourceNum] {
                bt0,
                bt1,
                bt2,
            };

            // Copies the three uints' 12 bytes in memory order, which fills the buffer exactly.
            Buffer.BlockCopy(uints, 0, bytes, 0, bytes.Length);

			return bytes;
		}

		private bool ValidateBytes(byte[] bptr)
		{
			if (bptr == null)
				return false;

			try
			{
				foreach (byte item in bptr)
				{
					// Every byte must be an ASCII hex digit (0-9, a-f, A-F); a single other byte
					// rejects the address.
					char boyte = (char)item;

					if (!Uri.IsHexDigit(boyte))
						return false;
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		private void Serialize(BtDevice btDevice)
		{
			var filePath = SystemFile.GetBluetoothFilePath();
			var resultDictionary = new Dictionary<long, BtDevice>();

			var restoredDictionary = Deserialize();
			if (restoredDictionary != null)
				resultDictionary.AddRange(restoredDictionary);

			// An address already in the file keeps its stored entry, and the new device is
			// dropped.
			if (!resultDictionary.ContainsKey(btDevice.BtAddr))
				resultDictionary.Add(btDevice.BtAddr, btDevice);

			// FileMode.Create truncates the file, so the whole merged dictionary is rewritten each
			// time.
			using (var fs = WinFileSystemHelper.CreateFileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				var bf = new BinaryFormatter();
				bf.Serialize(fs, resultDictionary);
			}
		}

		private Dictionary<long, BtDevice> Deserialize()
		{
			var filePath = SystemFile.GetBluetoothFilePath();
			var serializedFileInfo = new FileInfo(filePath);
			if (!serializedFileInfo.Exists)
				return null;

			using (var fs = WinFileSystemHelper.CreateFileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				var bf = new BinaryFormatter();
				bf.Binder = new BtDeviceBinder();
				try
				{
					var deserialized = bf.Deserialize(fs);

					// Any other root type, or a type refused by the binder, ends up as null.
					return deserialized as Dictionary<long, BtDevice>;
				}
				catch (System.Runtime.Serialization.SerializationException)
				{
					// フォーマットが不正、または読み込まれるオブジェクトの型に互換性が無い場合
					return null;
				}
			}
		}

		/// <summary>
		/// 保存ファイルに含まれうる型以外の復元を拒否します。
		/// </summary>
		private sealed class BtDeviceBinder : SerializationBinder
		{
			private static readonly Type[] AllowedTypes = new[]
			{
				typeof(Dictionary<long, BtDevice>),
				typeof(KeyValuePair<long, BtDevice>),
				typeof(KeyValuePair<long, BtDevice>[]),
				EqualityComparer<long>.Default.GetType(),
			};

			public override Type BindToType(string assemblyName, string typeName)
			{
				var ownAssembly = typeof(BtDevice).Assembly;

				var type = new AssemblyName(assemblyName).Name == ownAssembly.GetName().Name
					? ownAssembly.GetType(typeName, false)
					: Type.GetType(typeName + ", " + assemblyName, false);

				// Types from BtDevice's own assembly pass, plus only the listed framework types
				// the dictionary needs. Anything else throws SerializationException, which
				// Deserialize turns into null.
				if (type != null && (type.Assembly == ownAssembly || AllowedTypes.Contains(type)))
					return type;

				throw new SerializationException("Unexpected type: " + typeName);
			}
		}
	}
}
