/*
 * Writes a single MaintenanceLog as a binary file in the OriginalFileWriter layout. The file has a
 * root entry with file type 45059, one primary entry of type 45057, and one element holding the
 * mode, the data count and an 80-byte data block. Its sizes and codes must stay in step with
 * MaintenanceLogReader, which takes the data length as ElementSize minus 12 and fills exactly 20
 * uint values from it.
 */
using System.IO;
using LmConv.Common;
using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
	/// <summary>
	/// <see cref="MaintenanceLogWriter"/> クラスは、メンテナンスログファイルを出力する機能を提供します。
	/// </summary>
	internal class MaintenanceLogWriter : OriginalFileWriter
    {
        /// <summary>
        /// メンテナンスログ
        /// </summary>
        private readonly MaintenanceLog _info;

		/// <summary>
		/// メンテナンスログを指定して、<see cref="MaintenanceLogWriter"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="info">メンテナンスログ</param>
		internal MaintenanceLogWriter(MaintenanceLog info)
        {
            this._info = info;
        }

        /// <summary>
        /// ファイル書き込み実施有無を判定します。
        /// </summary>
        /// <returns>判定結果</returns>
        protected override bool CanWrite()
        {
            // Only a null log suppresses output; WriteMtrxInfo reads _info without a check of its
            // own.
            return this._info != null;
        }

        /// <summary>
        /// ルートエントリを構築します
        /// </summary>
        /// <returns>生成したルートエントリ</returns>
        protected override RootEntry CreateRootEntry()
        {
            // PrimaryCount 1 matches the one primary entry from CreatePrimEntries.
            return new RootEntry
                   {
                       FileType = 45059,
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
            // Exactly one element. FixedSize is 0 here, unlike LaserPowerCheckLogWriter, which
            // reports a fixed element size.
            return new System.Collections.Generic.List<PrimEntry>
                          {
                              new PrimEntry
                              {
                                  PrimaryType = 45057,
                                  FixedSize = 0,
                                  ElementCount = 1
                              }
                          };
        }

        /// <summary>
        /// 要素情報を書き込みます。
        /// </summary>
        /// <param name="bw">バイナリライタ</param>
        /// <param name="primType">1次IDタイプ</param>
        protected override void WriteElements(BinaryWriter bw, ushort primType)
        {
            // A call for any other primary type writes nothing.
            if (45057 == primType)
            {
                this.WriteMtrxInfo(bw);
            }
        }

        /// <summary>
        /// 1次IDタイプ=1:マトリックスデータ 要素情報を書き込みます。
        /// </summary>
        /// <remarks>元のファイルフォーマットではデータ部がbyte[320],
        /// idl/LmFile.hから計20要素なのでuint[20](byte[80]換算)にした</remarks>
        /// <param name="bw">バイナリライタ</param>
        private void WriteMtrxInfo(BinaryWriter bw)
        {
            Utility.ThrowIf.Null(bw, "bw");

            var mode = this._info.Mode;
            var dataCount = this._info.DataCount;
            var data = this._info.Data;

            // 80 bytes is 20 four-byte values, the length of the array that MaintenanceLogReader
            // fills.
            var dataLength = 80;

            var elemEntry = new ElemEntry
                            {
                                ElementType = 45057,
                                ElementSize = (ushort)(12 + dataLength)
                            };

            // The element entry carries ElementSize 92 (12 + 80); the reader subtracts 12 to get
            // back the 80-byte data length.
            this.WriteElemEntry(bw, elemEntry);

            // The field order mode, data count, data matches the read order in
            // MaintenanceLogReader.ReadMtrxInfo; reordering them breaks reading.
            bw.Write(mode);
            bw.Write(dataCount);
            // The data is converted by OriginalFileUtil.GetBytes with the requested length of 80.
            bw.Write(OriginalFileUtil.GetBytes(data, dataLength));
        }
    }
}
