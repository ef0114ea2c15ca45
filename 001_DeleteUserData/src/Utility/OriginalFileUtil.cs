using System;
using System.Text;

namespace DeleteUserData.Utility
{
    /// <summary>
    /// オリジナルファイルの読み書きに関わるストリームを扱う
    /// ユーティリティ集
    /// </summary>
    internal static class OriginalFileUtil
    {
        #region For Reading
        /// <summary>
        /// 値が 4 バイト境界でなければ、そうなるまで値を上げる
        /// </summary>
        /// <param name="value">調整前の数値</param>
        /// <returns>4 バイトが行に最小となった値</returns>
        internal static Int32 RoundTo4ByteBoundary(Int32 value)
        {
            // Rounds up to the next multiple of 4: 10 becomes 12, 13 becomes 16, and 12 is
            // unchanged.
            if (0 != (value & 3))
            {
                value = ((value + 4) & (~3));
            }
            return value;
        }

        /// <summary>
        /// 文字配列から文字列を取り出す
        /// </summary>
        /// <param name="bytes">入力文字配列</param>
        /// <param name="strLength">文字列の長さ</param>
        /// <param name="encoding">エンコーディング方式</param>
        /// <returns>抽出文字列</returns>
        /// <exception cref="ArgumentNullException">encodingが null</exception>
        internal static string GetString(byte[] bytes, UInt16 strLength, Encoding encoding)
        {
            ThrowIf.Null(encoding, "encoding");

            if (bytes == null)
            {
                return string.Empty;
            }

            // Decodes the whole buffer, then keeps at most strLength characters and drops trailing
            // NULs. For example, 12 UTF-16 bytes decode to 6 characters, which are cut to 5 for
            // strLength 5.
            string tmp = encoding.GetString(bytes) ?? string.Empty;
            int trimLength = Math.Max(0, Math.Min(tmp.Length, strLength));
            return tmp.Substring(0, trimLength).TrimEnd('\0');
        }
        #endregion

        #region For Writing
        /// <summary>
        /// 元の文字列から可能な限りの文字数 (または全て) の文字列を取り出す
        /// </summary>
        /// <param name="str">取り出し元</param>
        /// <param name="charLength">取り出したい文字数</param>
        /// <returns>部分文字列</returns>
        internal static string Substring(string str, int charLength)
        {
            // Null and empty come back unchanged; a string no longer than charLength is returned
            // whole.
            if (!string.IsNullOrEmpty(str) && (str.Length > charLength))
            {
                return str.Substring(0, charLength);
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// 文字列末尾の NULL 文字 を取り除く
        /// </summary>
        /// <param name="str">元の文字列</param>
        /// <returns>末尾の NULL文字が取り除かれた文字列</returns>
        internal static string TrimNullTerm(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return str.TrimEnd('\0');
            }
            else
            {
                return str;
            }
        }
        /// <summary>
        /// 文字列末尾に NULL 文字 を付け足す
        /// </summary>
        /// <param name="str">元の文字列</param>
        /// <returns>末尾に NULL文字が付け足された文字列</returns>
        internal static string AppendNullTerm(string str)
        {
            // Null is treated as empty, giving a single NUL.
            var builder = new StringBuilder(str ?? string.Empty);
            builder.Append('\0');

            return builder.ToString();
        }

        /// <summary>
        /// 基底の配列をバイト配列にしたものを取得する - 足りない分は0埋め - 溢れた分は消去
        /// </summary>
        /// <param name="source">基底の配列</param>
        /// <param name="dstByteCount">欲しいバイト配列のバイト数</param>
        /// <returns>バイト配列</returns>
        internal static byte[] GetBytes(Array source, int dstByteCount)
        {
            // Copies at most dstByteCount bytes and zero-fills the rest. A 6-byte ushort[3] copied
            // into 8 bytes leaves the last 2 zero; into 4 bytes it keeps the first 4.
            // Buffer.ByteLength throws for arrays of non-primitive types.
            int srcByteCount = Buffer.ByteLength(source);
            byte[] dst = new byte[dstByteCount];
            Buffer.BlockCopy(source, 0, dst, 0, Math.Min(srcByteCount, dstByteCount));
            return dst;
        }
        #endregion
    }
}
