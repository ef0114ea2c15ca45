/*
 * Reads a maintenance log file back into a MaintenanceLog. From the primary entries it takes the
 * one of type 45057 and reads its single element as a mode, a data count and up to 20 uint values.
 * It is the read side of MaintenanceLogWriter, which writes file type 45059 and an element size of
 * 12 plus 80.
 */
using System;
using System.IO;
using LmConv.Common;
using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
	/// <summary>
	/// <see cref="MaintenanceLogReader"/> クラスは、メンテナンスログファイルのリーダーを提供します。
	/// </summary>
	internal class MaintenanceLogReader : OriginalFileReader<MaintenanceLog>
    {
		/// <summary>
		/// ファイル種別を指定して、<see cref="MaintenanceLogReader"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		internal MaintenanceLogReader() : base(45059)
        {
        }

        /// <summary>
        /// 要素情報を読み込みます。
        /// </summary>
        /// <param name="br">バイナリリーダ</param>
        /// <param name="fileVersion">ファイルバージョン</param>
        /// <param name="primEntries">1次エントリ一覧</param>
        /// <returns>読み込んだメンテナンスログ</returns>
        protected override MaintenanceLog ReadElements(BinaryReader br, ushort fileVersion, PrimEntries primEntries)
        {
            Utility.ThrowIf.Null(br, "br");
            Utility.ThrowIf.Null(primEntries, "primEntries");

            // Without this primary entry the file holds no maintenance data, and null is returned.
            var primEntry = primEntries.Find(45057);
            if (primEntry == null)
            {
                return null;
            }

            // ReadMtrxInfo is passed as the callback that decodes the single element.
            return this.ReadSoleElement(br, primEntry, this.ReadMtrxInfo, fileVersion);
        }

		/// <summary>
		/// マトリックスデータを読み込んでメンテナンスログクラスオブジェクトを生成します。
		/// </summary>
		/// <param name="br">バイナリリーダ</param>
		/// <param name="elemEntry">要素情報</param>
		/// <param name="fileVersion">ファイルバージョン</param>
		/// <returns>読み込んだメンテナンスログ</returns>
		private MaintenanceLog ReadMtrxInfo(BinaryReader br, ElemEntry elemEntry, ushort fileVersion)
        {
            Utility.ThrowIf.Null(br, "br");
            Utility.ThrowIf.Null(elemEntry, "elemEntry");

            // An element of any other type yields null instead of being decoded.
            if (45057 != elemEntry.ElementType)
            {
                return null;
            }

            var mode = br.ReadUInt32();
            var dataCount = br.ReadUInt32();

            // The subtraction produces an int, so a size below 12 gives a negative value, which is
            // clamped to 0 below. Example: the writer's 92 leaves 80 bytes.
            var dataSize = elemEntry.ElementSize - 12;

            var byteSize = Math.Max(0, dataSize);
            var bytes = br.ReadBytes(byteSize);

            // Fixed at 20 values (80 bytes); any slot not filled from the file stays zero.
            var data = new uint[20];

	        var byteLength = Buffer.ByteLength(bytes);
	        var uintLength = Buffer.ByteLength(data);
	        // Copies at most 80 bytes. A longer payload is consumed from the stream but its excess
	        // is dropped, and a shorter one fills only the leading values. BinaryReader.ReadBytes
	        // can also return fewer bytes than asked at end of stream.
	        Buffer.BlockCopy(bytes, 0, data, 0, Math.Min(byteLength, uintLength));

	        return new MaintenanceLog(mode, dataCount, data);
        }
    }
}
