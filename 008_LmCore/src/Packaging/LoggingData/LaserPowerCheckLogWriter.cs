/*
 * Serializes a LaserPowerCheckLog into the entry-based binary layout of OriginalFileWriter: a root
 * entry, one primary entry, and one element per page. The file type, primary type and element type
 * come from the caller (see LaserPowerCheckLogWriterFactory), so the same class serves both log
 * kinds. Its overrides of the OriginalFileWriter hooks describe the layout. WriteElements writes
 * each page as an element entry, then a page number, then the page bytes.
 */
using System.IO;
using LmConv.Common;
using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
	/// <summary>
	/// <see cref="LaserPowerCheckLogWriter"/> クラスは、レーザーパワーチェックログファイルのライターを提供します。
	/// </summary>
	internal class LaserPowerCheckLogWriter : OriginalFileWriter
    {
        /// <summary>
        /// レーザーパワーチェックログ
        /// </summary>
        private readonly LaserPowerCheckLog _log;
        
        /// <summary>
        /// ファイルタイプ
        /// </summary>
        private readonly ushort _fileType;

        /// <summary>
        /// 1次IDタイプ
        /// </summary>
        private readonly ushort _primType;

        /// <summary>
        /// 要素タイプ
        /// </summary>
        private readonly ushort _elemType;

		/// <summary>
		/// Initializes a new instance of the <see cref="LaserPowerCheckLogWriter"/> class.
		/// </summary>
		/// <param name="log">ログ</param>
		/// <param name="fileType">ファイルタイプ</param>
		/// <param name="primType">1次IDタイプ</param>
		/// <param name="elemType">要素タイプ</param>
		internal LaserPowerCheckLogWriter(LaserPowerCheckLog log, ushort fileType, ushort primType, ushort elemType)
        {
            this._log = log;
            this._fileType = fileType;
            this._primType = primType;
            this._elemType = elemType;
        }

        /// <summary>
        /// ファイル書き込み実施有無を判定します。
        /// </summary>
        /// <returns>判定結果</returns>
        protected override bool CanWrite()
        {
            // Nothing is written for a null log or for one whose GetCount is zero. The other
            // members dereference _log without a null check, so they rely on this returning false
            // first.
            return this._log != null && 0 < this._log.GetCount();
        }

        /// <summary>
        /// ルートエントリを構築します
        /// </summary>
        /// <returns>生成したルートエントリ</returns>
        protected override RootEntry CreateRootEntry()
        {
            // PrimaryCount 1 matches the single primary entry that CreatePrimEntries returns.
            return new RootEntry
                   {
                       FileType = this._fileType,
                       FileVersion = 1,
                       PrimaryStartAddress = 12,
                       PrimaryCount = 1
                   };
        }

        /// <summary>
        /// 1次エントリを作成します。
        /// </summary>
        /// <returns>生成した1次エントリの一覧</returns>
        protected override System.Collections.Generic.IEnumerable<PrimEntry> CreatePrimEntries()
        {
            var count = this._log.GetCount();
            if (0 < count)
            {
                // Every element is given the same fixed size, 72 bytes from CalcElementSize, and
                // ElementCount is the log's count.
                var elementSize = CalcElementSize();
                return new System.Collections.Generic.List<PrimEntry>
                              {
                                  new PrimEntry
                                  {
                                      PrimaryType = this._primType,
                                      FixedSize = elementSize,
                                      ElementCount = count
                                  }
                              };
            }

            // There is no primary entry when the log is empty; CanWrite already rejects that case.
            return null;
        }

        /// <summary>
        /// 要素情報を書き込みます。
        /// </summary>
        /// <param name="bw">バイナリライタ</param>
        /// <param name="primType">1次IDタイプ</param>
        protected override void WriteElements(BinaryWriter bw, ushort primType)
        {
            // Only the primary type given at construction has elements; a call for any other
            // primary type writes nothing.
            if (this._primType == primType)
            {
                this.WriteBlobs(bw);
            }
        }

        /// <summary>
        /// Blob要素情報を書き込みます。
        /// </summary>
        /// <param name="bw">バイナリライタ</param>
        private void WriteBlobs(BinaryWriter bw)
        {
            Utility.ThrowIf.Null(bw, "bw");

            // A null page map is treated as empty, so no elements are written.
            var blobMap = this._log.Pages ?? new System.Collections.Generic.Dictionary<int, byte[]>();

            // Computed once and stamped into each element entry.
            var elementSize = CalcElementSize();

            //ページごとにBlobを書き込む
            foreach (var kvp in blobMap)
            {
                var pageNo = kvp.Key;
                var data = kvp.Value;

                //要素エントリを書く
                var elemEntry = new ElemEntry
                                {
                                    ElementType = this._elemType,
                                    ElementSize = elementSize,
                                };

                // The element entry is written before every page's payload.
                this.WriteElemEntry(bw, elemEntry);

                // The page number is written as a 4-byte int. The page bytes follow with no length
                // prefix, because BinaryWriter.Write(byte[]) writes the array as it is; the length
                // of each page's data therefore decides how many bytes follow.
                bw.Write(pageNo);
                bw.Write(data);
            }
        }

        /// <summary>
        /// 要素サイズを計算します
        /// </summary>
        /// <returns>計算した要素サイズ</returns>
        private static ushort CalcElementSize()
        {
            var dataLength = 64;

            // 8 plus the 64-byte data length gives 72, the value reported both in the primary
            // entry and in each element entry.
            return (ushort)(8 + dataLength);
        }
    }
}
