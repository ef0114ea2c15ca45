/*
 * A fixed-layout record for an altp entry: size, checksum, a modification time split into two
 * 32-bit values, a name length and a 128-byte UTF-16 name buffer. FromFileInfo packs an LmAltpInfo
 * into this record and ToAltpInfo unpacks it. FileNameData views the same buffer as 32 unsigned
 * integers.
 */
using System;
using LmCore.Utility;

namespace LmCore.Session
{
	internal class RawLmAltpInfo
	{
		public UInt32 FileSize { get; set; }
		public UInt32 Checksum { get; set; }
		public UInt32 DateTime0 { get; set; }
		public UInt32 DateTime1 { get; set; }
		public UInt32 FileNameLen { get; set; }

		internal const int NameDataLength = 32;
		/// <summary>
		/// 32 four-byte elements make the name buffer 128 bytes, which is room for 64 UTF-16
		/// characters.
		/// </summary>
		internal const int NameByteLength = (NameDataLength * 4);

		/// <summary>
		/// ファイル名 UTF-16
		/// </summary>
		public byte[] FileNameDataBytes { get; set; }
		
		/// <summary>
		/// ファイル名 配列
		/// </summary>
		public uint[] FileNameData {
			get {
				uint[] result = null;

				var nameDataBytes = this.FileNameDataBytes;
				if (null != nameDataBytes) {
					// 取得の際は前半部分のみ（終端の配列もコピーするのは、無理）
					result = new uint[NameDataLength];
					// Copies the shorter of the stored bytes and the 128-byte array, so a short
					// buffer leaves the remaining elements zero.
					var bytesLength = Buffer.ByteLength(nameDataBytes);
					var copyToLength	= Buffer.ByteLength(result);
					Buffer.BlockCopy(nameDataBytes, 0, result, 0, Math.Min(bytesLength, copyToLength) );
				}

				return result;
			}

			set {
				// 設定の際は終端の配列も含めてBytesに格納
				byte[] nameDataBytes = null;

				if (null != value) {
					var bytesLength = Buffer.ByteLength(value);
					var copyToLength	= RawLmAltpInfo.NameByteLength;
					// The stored buffer is always 128 bytes, truncated or zero-padded from the
					// given array; a null value clears the name bytes.
					nameDataBytes = new byte[copyToLength];
					Buffer.BlockCopy(value, 0, nameDataBytes, 0, Math.Min(bytesLength, copyToLength) );
				}

				this.FileNameDataBytes = nameDataBytes;
			}
		}

		/// <summary>
		/// 定型構成体→LmAltpInfoに変換
		/// </summary>
		/// <returns></returns>
		public LmAltpInfo ToAltpInfo()
		{
			var nameDataBytes = this.FileNameDataBytes;
			if (null != nameDataBytes) {
				// FileNameLenはデータ上なので配列のバイト幅を超えないように。念のため
				var bytesCopyLength = Math.Min((int)this.FileNameLen, RawLmAltpInfo.NameByteLength);
				
				// [(char)0]は終端に含まれないが、既にクリア済みなのでTrimEndで十分
				var fileName = EncodingBox.Unicode.GetString(nameDataBytes, 0, bytesCopyLength)?.TrimEnd(new[] {(char)0} ) ?? string.Empty;
				var dateTime = DateTimeHelper.SecondsToLocalTime(this.DateTime0, this.DateTime1);
				// The result is built from the stored size and checksum, so the file itself is not
				// read.
				var info = new LmAltpInfo(this.FileSize, fileName, dateTime, this.Checksum);

				return info;
			}

			return null;
		}

		/// <summary>
		/// LmAltpInfo→定型構成体に変換
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public static RawLmAltpInfo FromFileInfo(LmAltpInfo info)
		{
			ThrowIf.Null(info, "info");

			// DateTimeHelper splits the local time into two 32-bit values, and SecondsToLocalTime
			// reverses the split.
			var lastModified = DateTimeHelper.LocalTimeToSecondsPair(info.DateModified);
			var dateTime0 = lastModified.Item1;
			var dateTime1 = lastModified.Item2;

			// FileNameLen records the full UTF-16 byte count even when the buffer cuts the name
			// short. A 70-character name gives 140, of which 128 bytes are stored; ToAltpInfo then
			// clamps to 128 and reads back 64 characters. A null name is stored as empty with
			// length 0.
			var nameDataLength	= (uint)EncodingBox.Unicode.GetByteCount(info.Filename ?? string.Empty);
			var nameDataBytes = EncodingBox.Unicode.GetBytes(info.Filename ?? string.Empty);
			var bytesLength = Buffer.ByteLength(nameDataBytes);
			var copyToLength = RawLmAltpInfo.NameByteLength;
			var nameData = new byte[copyToLength];

			Buffer.BlockCopy(nameDataBytes, 0, nameData, 0, Math.Min(bytesLength, copyToLength) );

			var altpInfoData = new RawLmAltpInfo {
				FileSize = info.FileSize, 
				Checksum = info.CheckSum,
				DateTime0 = dateTime0, 
				DateTime1 = dateTime1,
				FileNameLen = nameDataLength,
				FileNameDataBytes = nameData
			};

			return altpInfoData;
		}
	}
}
