/*
 * Reads a unit combination log file of type 45072, which holds a single primitive. ReadBlobs reads
 * each element of that primitive into a 75-uint array, and the arrays become a UnitCombinationLog.
 * A missing primitive, or one with no elements, gives null.
 */
using System;
using System.Linq;
using LmConv.Common;
using LmCore.LoggingData;
using PrimType = LmCore.Packaging.LoggingData.PrimitiveType;

namespace LmCore.Packaging.LoggingData
{
	#region class UnitCombinationLogReader

	/// <summary>
	/// 電源ユニット組合せ管理ログ メインファイル読込クラス.
	/// </summary>
	/// <remarks>
	/// LPMFileType: LPM_MKNG_PWLOG
	/// </remarks>
	internal class UnitCombinationLogReader : OriginalFileReader<UnitCombinationLog>
	{
		#region 構築

		/// <summary>
		/// インスタンスを初期化する
		/// </summary>
		internal UnitCombinationLogReader()
			: base(45072) {
		}

		#endregion

		/// <summary>
		/// 要素情報を読み取る.
		/// </summary>
		/// <param name="br">バイナリ読取</param>
		/// <param name="fileVersion">ファイルバージョン</param>
		/// <param name="primEntries">プライマリエントリコレクション</param>
		/// <returns>読み取った要素</returns>
		protected override UnitCombinationLog ReadElements(System.IO.BinaryReader br, ushort fileVersion, PrimEntries primEntries) {
			// ***** パラメータチェック
			Utility.ThrowIf.Null(br, "br");
			Utility.ThrowIf.Null(primEntries, "primEntries");

			var prim1 = primEntries.Find((ushort)PrimType.UnitCombinationLog);
			if (prim1 == null) {
				return null;
			}

			var blobs = ReadElementList(br, prim1, ReadBlobs, fileVersion);
			if (blobs.Count() <= 0) {
				return null;
			}

			return new UnitCombinationLog(blobs);
		}

		/// <summary>
		/// comb将来追加想定 を読み取る.
		/// </summary>
		/// <param name="br">バイナリ読取</param>
		/// <param name="elemEntry">要素エントリ情報</param>
		/// <param name="fileVersion">ファイルバージョン</param>
		/// <returns>読み取ったデータ</returns>
		private uint[] ReadBlobs(System.IO.BinaryReader br, ElemEntry elemEntry, ushort fileVersion) {
			// ***** パラメータチェック
			Utility.ThrowIf.Null(br, "br");
			Utility.ThrowIf.Null(elemEntry, "elemEntry");

			// Elements of any other type are returned as null.
			PrimType primType = (PrimType)elemEntry.ElementType;
			if (primType != PrimType.UnitCombinationLog) {
				return null;
			}

			// elementsize は要素ヘッダの 4 バイトも含めたサイズなので、その分減じておく
			var segLen = elemEntry.ElementSize - 4;
			// Sizes below 4 read nothing. All segLen bytes are consumed so the stream stays at the
			// next element, but only the first 300 fill the array, and a shorter element leaves
			// zeros. Example: ElementSize 304 reads 300 bytes, filling all 75 uints.
			var readByteLen = Math.Max(0, segLen);
			var readBuffers = br.ReadBytes(readByteLen);
			var blobs = new uint[75];

			int srcByteLen = Buffer.ByteLength(readBuffers);
			int dstByteLen = Buffer.ByteLength(blobs);
			Buffer.BlockCopy(readBuffers, 0, blobs, 0, Math.Min(srcByteLen, dstByteLen));

			return blobs;
		}
	}
	#endregion
}
