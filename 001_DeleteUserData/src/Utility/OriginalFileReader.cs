/*
 * Base class for readers of a three-layer binary container. The first layer is a 12-byte root
 * entry: signature, file type, version, primary-table offset and primary count. The second is a
 * table of 12-byte primary entries, each pointing at a run of elements. The third is the elements,
 * each starting with a UInt16 type and a UInt16 size. Read validates the root, loads the primary
 * table and hands the reader, the file version and the table to the subclass's ReadElements. The
 * subclass in turn uses ReadElementList or ReadSoleElement to walk one primary's elements with a
 * per-element delegate. Every offset is absolute from the start of the stream, so the input must
 * be seekable. Values are read little-endian, as BinaryReader does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

namespace DeleteUserData.Utility
{
    /// <summary>
    /// レーザクラフトのオリジナルフォーマットファイルを読み込む
    /// </summary>
    internal abstract class OriginalFileReader<TResult>
        where TResult : class
    {
        /// <summary>
        /// Set once by the subclass constructor and compared in ReadRootEntry.
        /// </summary>
        private readonly UInt16 _fileType;

        #region Constructor
        protected OriginalFileReader(UInt16 fileType)
        {
            this._fileType = fileType;
        }
        #endregion

        #region Reading Entries And Elements
        /// <summary>
        /// 入力を読み込み、結果を返却する
        /// </summary>
        /// <param name="input">入力ストリーム</param>
        /// <param name="encoding">入力ストリームのエンコーディング</param>
        /// <returns>読み込まれたデータ</returns>
        /// <exception cref="ArgumentNullException">inputがnull</exception>
        /// <exception cref="ArgumentNullException">encodingがnull</exception>
        internal TResult Read(Stream input, Encoding encoding)
        {
            ThrowIf.Null(input, "input");
            ThrowIf.Null(encoding, "encoding");

            TResult result = default(TResult);
            // This BinaryReader constructor does not leave the stream open, so disposing the
            // reader also closes the caller's stream.
            using (BinaryReader br = new BinaryReader(input, encoding))
            {
                ThrowIf.Null(br, "br");

                // Rewinding lets Read work whatever the stream's current position is.
                br.BaseStream.Seek(0, SeekOrigin.Begin);

                // ルートエントリを探す
                RootEntry rootEntry = ReadRootEntry(br);
                // Null covers both a signature mismatch and a file-type mismatch, so the caller
                // cannot tell which one occurred.
                if (rootEntry == null)
                {   // 読み込めないファイルならそのまま終える
                    return result;
                }

                // ルートエントリよりプライマリ情報を読みだす
                UInt16 primStartAddress = rootEntry.PrimaryStartAddress;
                UInt16 primCount = rootEntry.PrimaryCount;

                // プライマリエントリを読み取る
                PrimEntries primEntries = ReadPrimEntries(br, primStartAddress, primCount);
                // A primary count of 0 produces an empty set, and Read then returns null without
                // calling ReadElements.
                if ((primEntries == null) || (0 >= primEntries.Count()))
                {   // プライマリエントリが無いなら終える
                    return result;
                }

                // エレメントの読み込み
                UInt16 fileVersion = rootEntry.FileVersion;
                // The reader is disposed as soon as ReadElements returns. ReadElements must
                // therefore finish all reading eagerly and must not keep br.
                return ReadElements(br, fileVersion, primEntries);
            }
        }

        /// <summary>
        /// ルートエントリを読み込む
        /// </summary>
        /// <param name="br">入力元</param>
        /// <returns>ルートエントリ</returns>
        private RootEntry ReadRootEntry(BinaryReader br)
        {
            ThrowIf.Null(br, "br");

            RootEntry retVal = null;

            UInt32 signature = br.ReadUInt32();
            // Only the first four bytes are checked before anything else is parsed.
            if (RootEntry.Signature != signature)
            {   // シグネチャ不一致
                return retVal;
            }
            UInt16 fileType = br.ReadUInt16();
            if (this._fileType != fileType)
            {   // ファイルタイプ不一致
                return retVal;
            }
            UInt16 fileVersion = br.ReadUInt16();
            UInt16 primStartAddress = br.ReadUInt16();
            UInt16 primCount = br.ReadUInt16();

            retVal = new RootEntry
            {
                FileType = fileType,
                FileVersion = fileVersion,
                PrimaryStartAddress = primStartAddress,
                PrimaryCount = primCount,
            };

            return retVal;
        }

        /// <summary>
        /// プライマリエントリの読み込み
        /// </summary>
        /// <param name="br">入力元</param>
        /// <param name="primStartAddress">プライマリの開始アドレス</param>
        /// <param name="primCount">プライマリエントリの個数</param>
        /// <returns>読み込まれたエントリ</returns>
        private PrimEntries ReadPrimEntries(BinaryReader br, UInt16 primStartAddress, UInt16 primCount)
        {
            ThrowIf.Null(br, "br");

            // Primary entries are contiguous at 12 bytes each. For example, 2 entries at offset 12
            // occupy bytes 12 to 35.
            br.BaseStream.Seek(primStartAddress, SeekOrigin.Begin);

            List<PrimEntry> primEntries = new List<PrimEntry>();

            // If primCount exceeds what the stream holds, ReadUInt32 or ReadUInt16 throws
            // EndOfStreamException out of Read.
            for (int i = 0; i < primCount; ++i)
            {
                UInt16 pType = br.ReadUInt16();
                UInt16 pSize = br.ReadUInt16();
                UInt32 eAddress = br.ReadUInt32();
                UInt32 eCount = br.ReadUInt32();

                PrimEntry pEntry = new PrimEntry
                {
                    PrimaryType = pType,
                    FixedSize = pSize,
                    ElementStartAddress = eAddress,
                    ElementCount = eCount,
                };

                primEntries.Add(pEntry);
            }

            return new PrimEntries(primEntries);
        }
        #endregion

        #region Reading of Elements
        /// <summary>
        /// 要素を読み込む
        /// </summary>
        /// <param name="br">入力元</param>
        /// <param name="fileVersion">ファイルのバージョン</param>
        /// <param name="primEntries">プライマリ情報</param>
        /// <returns>要素</returns>
        protected abstract TResult ReadElements(BinaryReader br, UInt16 fileVersion, PrimEntries primEntries);

        /// <summary>
        /// さまざまな要素を読み込むためのデリゲートのひな型
        /// </summary>
        /// <typeparam name="TItem">TResultに含まれる要素</typeparam>
        /// <param name="br">入力元</param>
        /// <param name="elemEntry">読み込むエレメンタリ情報</param>
        /// <param name="fileVersion">ファイルのバージョン</param>
        /// <returns>読み込まれた要素</returns>
        protected delegate TItem ReadElementItemDelegate<TItem>(
            BinaryReader br, ElemEntry elemEntry, UInt16 fileVersion
        ) where TItem : class;

        /// <summary>
        /// 同じ型の要素のリストを読み込む
        /// </summary>
        /// <typeparam name="TItem">要素の型</typeparam>
        /// <param name="br">入力元</param>
        /// <param name="primInfo">プライマリ情報</param>
        /// <param name="readElement">実際の要素読み込みを行うデリゲート</param>
        /// <param name="fileVersion">ファイルのバージョン</param>
        /// <returns>読み込まれたデータ</returns>
        protected IEnumerable<TItem> ReadElementList<TItem>(
            BinaryReader br, PrimEntry primInfo, ReadElementItemDelegate<TItem> readElement, UInt16 fileVersion
        ) where TItem : class
        {
            ThrowIf.Null(br, "br");

            if (primInfo == null)
            {
                // Returning an empty sequence lets callers pass it straight to AddRange.
                return Enumerable.Empty<TItem>();
            }

            // このプリミティブ情報のアドレスに移動
            UInt32 eStartAddress = primInfo.ElementStartAddress;
            UInt32 eCount = primInfo.ElementCount;

            // 返却用リスト
            List<TItem> itemList = new List<TItem>();

            // 個数分のエレメンタリの読み込み
            UInt32 readAddress = eStartAddress;
            // Each element is reached by an explicit seek, so a delegate may read fewer bytes than
            // ElementSize, or none at all. The next position always comes from the header. For
            // example, an element at 0x100 with size 0x20 puts the next one at 0x120.
            for (UInt32 i = 0; i < eCount; ++i)
            {
                // このエレメンタリの最初にシーク
                br.BaseStream.Seek(readAddress, SeekOrigin.Begin);

                // エレメンタリの読み込み
                UInt16 eType = br.ReadUInt16();
                // The size includes this 4-byte header, because readAddress advances by eSize
                // alone.
                UInt16 eSize = br.ReadUInt16();
                ElemEntry elemInfo = new ElemEntry
                {
                    ElementType = eType,
                    ElementSize = eSize,
                };
                // A null delegate, or a null return meaning "not this type", adds nothing to the
                // list.
                TItem item = readElement?.Invoke(br, elemInfo, fileVersion);

                // 読み込めたならば返却用リストで追加
                if (item != null)
                {
                    itemList.Add(item);
                }

                // 次のアドレスを計算
                readAddress += eSize;
            }

            // The items are materialized into a List here. This matters because Read disposes the
            // reader right after ReadElements returns.
            return itemList;
        }

        /// <summary>
        /// 要素を一つだけ読み込む
        /// </summary>
        /// <typeparam name="TItem">TResult に含まれる要素</typeparam>
        /// <param name="br">入力元</param>
        /// <param name="primInfo">プライマリ情報</param>
        /// <param name="readElement">実際の要素読み込みを行うデリゲート</param>
        /// <param name="fileVersion">ファイルのバージョン</param>
        /// <returns>読み込まれた要素</returns>
        protected TItem ReadSoleElement<TItem>(
            BinaryReader br, PrimEntry primInfo, ReadElementItemDelegate<TItem> readElement, UInt16 fileVersion
        ) where TItem : class
        {
            ThrowIf.Null(br, "br");

            // With no primary there is nothing to read, and the result is null.
            if (primInfo == null)
            {
                return default(TItem);
            }

            // このプリミティブ情報のアドレスに移動
            UInt32 eStartAddress = primInfo.ElementStartAddress;
            UInt32 eCount = primInfo.ElementCount;

            TItem retVal = default(TItem);
            UInt32 readAddress = eStartAddress;
            for (UInt32 i = 0; i < eCount; ++i)
            {
                // このエレメンタリの最初にシーク
                br.BaseStream.Seek(readAddress, SeekOrigin.Begin);

                // エレメンタリの読み込み
                UInt16 eType = br.ReadUInt16();
                UInt16 eSize = br.ReadUInt16();
                ElemEntry elemInfo = new ElemEntry
                {
                    ElementType = eType,
                    ElementSize = eSize,
                };
                // Elements are tried in file order, and the first one the delegate accepts wins.
                retVal = readElement?.Invoke(br, elemInfo, fileVersion);

                // 読み込めたならばそのまま返却
                if (retVal != null)
                {
                    // After the break, the stream is left inside the accepted element. If no
                    // element matches, null is returned.
                    break;
                }

                // 次のアドレスを計算
                readAddress += eSize;
            }

            return retVal;
        }
        #endregion

    }
}
