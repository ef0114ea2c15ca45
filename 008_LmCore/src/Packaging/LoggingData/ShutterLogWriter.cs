/*
 * Writes an AggregatedShutterLog as file type 45062, version 1, the layout ShutterLogReader reads.
 * CanWrite gates the write on the log having data. CreatePrimEntries declares one primitive per
 * log type that has elements, and WriteElements is then called for each primitive type.
 * WriteElements writes each blob as an element header followed by a fixed number of data bytes.
 * The log-type-to-primitive table and the element sizes must match the reader's.
 */
using System.Collections.Generic;
using LmConv.Common;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
	#region class ShutterLogWriter

	/// <summary>
	/// シャッターログ メインファイル書込クラス.
	/// </summary>
	/// <remarks>
	/// LPMFileType: LPM_MKNG_SHLOG
	/// </remarks>
	internal class ShutterLogWriter : OriginalFileWriter
	{
		#region メンバ変数

		/// <summary>ログ情報</summary>
		private readonly AggregatedShutterLog _log;

		#endregion

		#region 構築

		/// <summary>
		/// インスタンスを初期化する
		/// </summary>
		/// <param name="log">ログ情報</param>
		internal ShutterLogWriter(AggregatedShutterLog log) {
			// The log is kept as given; a null log makes CanWrite return false.
			_log = log;
		}

		#endregion

		#region OriginalFileWriter の実装

		/// <summary>
		/// 書込可能なら true
		/// </summary>
		protected override bool CanWrite() {
			// Both a null log and one whose HasData is false skip the write.
			return _log != null && _log.HasData();
		}

		/// <summary>
		/// ファイル構造のルートを作成する
		/// </summary>
		/// <returns>ファイル構造</returns>
		protected override RootEntry CreateRootEntry() {
			return new RootEntry {
				FileType = 45062,
				FileVersion = 1,
				PrimaryStartAddress = 12,
				PrimaryCount = 4
			};
		}

		/// <summary>
		/// プリミティブ要素情報を作成する.
		/// </summary>
		/// <returns>プリミティブ要素情報</returns>
		protected override IEnumerable<PrimEntry> CreatePrimEntries() {
			var ary = new[] {
				(shutterLogType: ShutterLogType.ShutterLog1, primType: PrimitiveType.ShutterLog1),
				(shutterLogType: ShutterLogType.ShutterLog2, primType: PrimitiveType.ShutterLog2),
				(shutterLogType: ShutterLogType.SummarizedShutterLog1, primType: PrimitiveType.SummarizedLog1),
				(shutterLogType: ShutterLogType.SummarizedShutterLog2, primType: PrimitiveType.SummarizedLog2),
			};

			var retval = new List<PrimEntry>();
			foreach (var x in ary) {
				var shutterLogType = x.shutterLogType;
				var primType = x.primType;
				// Log types that are absent from the dictionary, null, or have a zero count get no
				// primitive, so no empty primitive is declared.
				if (_log.Logs.TryGetValue(shutterLogType, out var log)) {
					var elemCount = log?.GetCount() ?? 0u;
					if (0u < elemCount) {
						var prim = new PrimEntry {
							PrimaryType = (ushort)primType,
							FixedSize = 0,
							ElementCount = elemCount
						};
						retval.Add(prim);
					}
				}
			}

			return retval;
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
			ShutterLogType shutterLogType;
			int dataByteCount;
			ushort elemType;

			// The two plain primitives write 8-byte ShutterLog1 elements and the summarized ones
			// write 28-byte ShutterLog2 elements, matching the reader's 2- and 7-uint arrays.
			// Unknown primitive types write nothing.
			switch (primType) {
				case (ushort)PrimitiveType.ShutterLog1:
					shutterLogType = ShutterLogType.ShutterLog1;
					dataByteCount = 8;
					elemType = (ushort)PrimitiveType.ShutterLog1;
					break;
				case (ushort)PrimitiveType.ShutterLog2:
					shutterLogType = ShutterLogType.ShutterLog2;
					dataByteCount = 8;
					elemType = (ushort)PrimitiveType.ShutterLog1;
					break;
				case (ushort)PrimitiveType.SummarizedLog1:
					shutterLogType = ShutterLogType.SummarizedShutterLog1;
					dataByteCount = 28;
					elemType = (ushort)PrimitiveType.ShutterLog2;
					break;
				case (ushort)PrimitiveType.SummarizedLog2:
					shutterLogType = ShutterLogType.SummarizedShutterLog2;
					dataByteCount = 28;
					elemType = (ushort)PrimitiveType.ShutterLog2;
					break;
				default:
					return;
			}

			// A log type missing from the dictionary writes no elements.
			if (_log.Logs.TryGetValue(shutterLogType, out var log)) {
				WriteBlobs(bw, log, dataByteCount, elemType);
			}
		}

		/// <summary>
		/// 中長 BLOB ログを書き込む
		/// </summary>
		/// <param name="bw">書き込み先</param>
		/// <param name="log">書き込むデータ</param>
		/// <param name="dataByteCount">データサイズ</param>
		/// <param name="elemType">要素タイプ</param>
		private void WriteBlobs(System.IO.BinaryWriter bw, ShutterLog log, int dataByteCount, ushort elemType) {
			Utility.ThrowIf.Null(bw, "bw");

			// A null log or a null blob list writes nothing.
			if (log?.Blobs == null) {
				return;
			}

			foreach (var data in log.Blobs) {

				// Example: a summarized blob gets ElementSize 4 + 28 = 32. The reader subtracts
				// the 4 header bytes and reads the remaining 28 bytes into 7 uints.
				ElemEntry elemEntry = new ElemEntry {
					ElementType = elemType,
					ElementSize = (ushort)(4 + dataByteCount),	// factor は型情報を含めた要素サイズ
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
