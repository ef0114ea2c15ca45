using System;
using System.Linq;

namespace DeleteUserData.Utility
{
    /// <summary>
    /// オリジナルフォーマットファイルのルートエントリ
    /// </summary>
    internal class RootEntry
    {
        /// <summary>
        /// A 4-byte signature plus four UInt16 fields.
        /// </summary>
        internal const UInt16 ByteLength = 12;      // ルートエントリのバイト長
        internal const UInt32 Signature = 0x584E5553;   // ルートエントリのシグネチャ

        /// <summary>
        /// ファイルタイプ
        /// </summary>
        internal UInt16 FileType { get; set; }

        /// <summary>
        /// ファイルバージョン
        /// </summary>
        internal UInt16 FileVersion { get; set; }

        /// <summary>
        /// プライマリ開始アドレス
        /// </summary>
        internal UInt16 PrimaryStartAddress { get; set; }

        /// <summary>
        /// プライマリ個数
        /// </summary>
        internal UInt16 PrimaryCount { get; set; }
    }

    /// <summary>
    /// オリジナルフォーマットファイルのプライマリエントリ
    /// </summary>
    internal class PrimEntry
    {
        /// <summary>
        /// Type and fixed size (2 bytes each) plus element address and count (4 bytes each),
        /// matching ReadPrimEntries.
        /// </summary>
        internal const UInt16 ByteLength = 12;          // プライマリエントリのバイト長

        /// <summary>
        /// プライマリタイプ
        /// </summary>
        internal UInt16 PrimaryType { get; set; }

        /// <summary>
        /// 固定サイズ
        /// </summary>
        internal UInt16 FixedSize { get; set; }

        /// <summary>
        /// 要素開始アドレス
        /// </summary>
        internal UInt32 ElementStartAddress { get; set; }

        /// <summary>
        /// 要素数
        /// </summary>
        internal UInt32 ElementCount { get; set; }
    }

    /// <summary>
    /// オリジナルフォーマットファイルのプライマリエントリセット
    /// </summary>
    internal class PrimEntries
    {
        private readonly System.Collections.Generic.IEnumerable<PrimEntry> _entries;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entries">設定するエントリ列</param>
        internal PrimEntries(System.Collections.Generic.IEnumerable<PrimEntry> entries)
        {
            // Null becomes an empty set, so Find returns null and Count returns 0.
            this._entries = entries ?? System.Linq.Enumerable.Empty<PrimEntry>();
        }

        /// <summary>
        /// 指定したプライマリタイプのエントリを検索する
        /// </summary>
        /// <param name="type">検索するプライマリタイプ</param>
        /// <returns>該当エントリ</returns>
        internal PrimEntry Find(UInt16 type)
        {
            // With duplicate primary types the first entry wins.
            return this._entries?.FirstOrDefault(e => (type == e.PrimaryType));
        }

        /// <summary>
        /// 設定されているエントリ数を取得する
        /// </summary>
        /// <returns>エントリ数</returns>
        internal int Count()
        {
            return this._entries?.Count() ?? 0;
        }
    }

    /// <summary>
    /// オリジナルフォーマットファイルのエレメンタリエントリ
    /// </summary>
    internal class ElemEntry
    {
        /// <summary>
        /// Type and size, 2 bytes each. ElementSize counts this header too, since the next element
        /// starts ElementSize bytes after this one's start.
        /// </summary>
        internal const Int32 ByteLength = 4;        // エレメンタリエントリのバイト長

        /// <summary>
        /// エレメンタリタイプ
        /// </summary>
        internal UInt16 ElementType { get; set; }

        /// <summary>
        /// エレメントサイズ
        /// </summary>
        internal UInt16 ElementSize { get; set; }
    }
}
