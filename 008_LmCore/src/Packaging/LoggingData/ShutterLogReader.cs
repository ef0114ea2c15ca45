/*
 * Reads a shutter log file of type 45062 into an AggregatedShutterLog. ReadElements walks four
 * primitive types and reads the elements of each present primitive through ReadLogBlobs. It keeps
 * only non-empty results, keyed by their ShutterLogType, and returns null when no log holds data.
 * Each element becomes a fixed-length uint array whose size is set by its element type.
 */
using LmConv.Common;
using LmCore.LoggingData;
using System;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
	#region class ShutterLogReader

	/// <summary>
	/// シャッターログ メインファイル読込クラス.
	/// </summary>
	/// <remarks>
	/// LPMFileType: LPM_MKNG_SHLOG
	/// </remarks>
	internal class ShutterLogReader : OriginalFileReader<AggregatedShutterLog>
	{
		#region 構築

		/// <summary>
		/// インスタンスを初期化する
		/// </summary>
		internal ShutterLogReader()
			: base(45062) {
		}

		#endregion

		/// <summary>
		/// 要素情報を読み取る.
		/// </summary>
		/// <param name="br">バイナリ読取</param>
		/// <param name="fileVersion">ファイルバージョン</param>
		/// <param name="primEntries">プライマリエントリコレクション</param>
		/// <returns>読み取った要素</returns>
		protected override AggregatedShutterLog ReadElements(System.IO.BinaryReader br, ushort fileVersion, PrimEntries primEntries) {
			// ***** パラメータチェック
			Utility.ThrowIf.Null(br, "br");
			Utility.ThrowIf.Null(primEntries, "primEntries");

			// Pairs each log slot with the primitive type it is stored under. ShutterLogWriter
			// uses the same table, so both must change together.
			var ary = new[] {
				(shutterLogType: ShutterLogType.ShutterLog1, primType: PrimitiveType.ShutterLog1),
				(shutterLogType: ShutterLogType.ShutterLog2, primType: PrimitiveType.ShutterLog2),
				(shutterLogType: ShutterLogType.SummarizedShutterLog1, primType: PrimitiveType.SummarizedLog1),
				(shutterLogType: ShutterLogType.SummarizedShutterLog2, primType: PrimitiveType.SummarizedLog2),
			};

			var retval = new AggregatedShutterLog();

			foreach (var x in ary) {
				var shutterLogType = x.shutterLogType;
				var primType = x.primType;

				// A missing primitive just leaves that log type out of the result.
				if (primEntries.Find((ushort)primType) is PrimEntry prim) {
					var blobs = ReadElementList(br, prim, ReadLogBlobs, fileVersion);
					if (0 < blobs.Count()) {
						retval.Logs.Add(shutterLogType, new ShutterLog(blobs));
					}
				}
			}

			// An aggregate that reports no data is returned as null.
			if (!retval.HasData()) {
				return null;
			}
			return retval;
		}

		/// <summary>
		/// LogBlobXXX を読み取る.
		/// </summary>
		/// <param name="br">バイナリ読取</param>
		/// <param name="elemEntry">要素エントリ情報</param>
		/// <param name="fileVersion">ファイルバージョン</param>
		/// <returns>読み取ったデータ</returns>
		private uint[] ReadLogBlobs(System.IO.BinaryReader br, ElemEntry elemEntry, ushort fileVersion) {
			int itemCount;

			// The element type, not the primitive, fixes the length. ShutterLog1 elements hold 2
			// uints (8 bytes) and ShutterLog2 elements hold 7 uints (28 bytes), which is how the
			// writer stores the summarized logs. Any other type yields null.
			switch ((PrimitiveType)elemEntry.ElementType) {
				case PrimitiveType.ShutterLog1:
					itemCount = 2;
					break;
				case PrimitiveType.ShutterLog2:
					itemCount = 7;
					break;
				default:
					return null;
			}

			// elementsize は要素ヘッダの 4 バイトも含めたサイズなので、その分減じておく
			var segLen = elemEntry.ElementSize - 4;
			// A size below 4 is clamped so nothing is read. All segLen bytes are consumed even
			// when they exceed the array, which keeps the stream at the next element. A short
			// element leaves the rest of the array zero. Example: ElementSize 32 gives 28 bytes,
			// filling 7 uints.
			var readByteLen = Math.Max(0, segLen);
			var readBuffers = br.ReadBytes(readByteLen);
			var retval = new uint[itemCount];

			int srcByteLen = Buffer.ByteLength(readBuffers);
			int dstByteLen = Buffer.ByteLength(retval);
			Buffer.BlockCopy(readBuffers, 0, retval, 0, Math.Min(srcByteLen, dstByteLen));

			return retval;
		}
	}
	#endregion
}
