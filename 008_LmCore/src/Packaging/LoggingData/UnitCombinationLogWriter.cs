/*
 * Writes a UnitCombinationLog as file type 45072, version 1, with one primitive whose elements are
 * the log's blobs, the layout UnitCombinationLogReader reads. The write proceeds only when the log
 * has a nonzero count. Each blob is stored as an element header plus 300 data bytes.
 */
using LmConv.Common;
using LmCore.LoggingData;
using LmCore.Utility;
using System.Collections.Generic;
using PrimType = LmCore.Packaging.LoggingData.PrimitiveType;

namespace LmCore.Packaging.LoggingData
{
	#region class UnitCombinationLogWriter

	/// <summary>
	/// 電源ユニット組合せ管理ログ メインファイル書込クラス.
	/// </summary>
	/// <remarks>
	/// LPMFileType: LPM_MKNG_PWLOG
	/// </remarks>
	internal class UnitCombinationLogWriter : OriginalFileWriter
	{
		#region メンバ変数

		/// <summary>ログ情報</summary>
		private readonly UnitCombinationLog _log;

		#endregion

		#region 構築

		/// <summary>
		/// インスタンスを初期化する
		/// </summary>
		/// <param name="log">ログ情報</param>
		internal UnitCombinationLogWriter(UnitCombinationLog log) {
			_log = log;
		}

		#endregion

		#region OriginalFileWriter の実装

		/// <summary>
		/// 書込可能なら true
		/// </summary>
		protected override bool CanWrite() {
			// A null log or a zero count means nothing is written.
			return _log != null && 0u < _log.GetCount();
		}

		/// <summary>
		/// ファイル構造のルートを作成する
		/// </summary>
		/// <returns>ファイル構造</returns>
		protected override RootEntry CreateRootEntry() {
			return new RootEntry {
				FileType = 45072,
				FileVersion = 1,
				PrimaryStartAddress = 12,
				PrimaryCount = 1
			};
		}

		/// <summary>
		/// プリミティブ要素情報を作成する.
		/// </summary>
		/// <returns>プリミティブ要素情報</returns>
		protected override IEnumerable<PrimEntry> CreatePrimEntries() {
			// Returns null for an empty log; CanWrite rejects the same case.
			var elemCount = _log.GetCount();
			if (0u < elemCount) {
				return new List<PrimEntry> {
					new PrimEntry {
						PrimaryType = (ushort)PrimType.UnitCombinationLog,
						FixedSize = 0,
						ElementCount = elemCount
					}
				};
			}
			return null;
		}

		/// <summary>
		/// 要素情報を書き込む.
		/// </summary>
		/// <param name="bw">バイナリ書込</param>
		/// <param name="primType">プライマリタイプ</param>
		/// <remarks>
		/// この実装クラスは、ルート情報作成メソッドとプリミティブ(PRIM)定義作成メソッドはオーバーライドしているが、
		/// PRIM の定義通りの順番で実体(ELEM)を書き込みに行く実装となっている。
		/// </remarks>
		protected override void WriteElements(System.IO.BinaryWriter bw, ushort primType) {
			// Any other primitive type is ignored.
			if ((PrimType)primType == PrimType.UnitCombinationLog) {
				WriteBlobs(bw);
			}
		}

		/// <summary>
		/// 電源ユニット組合せ管理ログを書き込む
		/// </summary>
		/// <param name="bw">書き込み先</param>
		private void WriteBlobs(System.IO.BinaryWriter bw) {
			// ***** パラメータチェック
			ThrowIf.Null(bw, "bw");

			// A null blob list writes no elements.
			var blobList = _log?.Blobs;
			if (blobList == null) {
				return;
			}

			// Uses 75 uints per element, the array length the reader fills; changing it on one
			// side breaks the other.
			var dataByteCount = 75 * sizeof(uint);	// 300
			foreach (var data in blobList) {
				// ElementSize becomes 304, and the reader subtracts 4 to read the 300 data bytes
				// back.
				ElemEntry elemEntry = new ElemEntry {
					ElementType = (ushort)PrimType.UnitCombinationLog,
					ElementSize = (ushort)(4 + dataByteCount),          // factor は型情報を含めた要素サイズ
				};
				WriteElemEntry(bw, elemEntry);

				var srcData = OriginalFileUtil.GetBytes(data, dataByteCount);	// dataByteCount サイズに変換するが、余りは 0 で埋まる
				bw.Write(srcData);
			}
		}
		#endregion
	}

	#endregion
}
