/*
 * Reads and writes string elements, each a TStringElement header followed directly by the
 * characters. Write sizes the payload as the character count plus a terminator, rounded up to an
 * even number of characters, two bytes each. It stores the real length in count and copies the
 * encoded bytes right after the header. Read treats the payload as UTF-16 characters and takes
 * count of them, capped by what the element size can hold.
 */
using System.Text;
using LmConv.Common;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    internal class StringElementConverter
    {
        public static unsafe string Read(TStringElement* entry)
        {
            var buf = (byte*)(entry + 1);
            // 要素サイズに収まる文字数までを読み込む
            int capacity = (entry->element.size - sizeof(TStringElement)) / 2;
            int length = System.Math.Max(0, System.Math.Min((int)entry->count, capacity));
            return new string((char*)buf, 0, length);
        }

        public static unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count, StringType type, string str)
        {
            if (str == null)
            {
                str = string.Empty;
            }

            // 要素構成
            // 本体: LMFフォーマット文字列長(奇数なら +1)*2 +長さ情報(8bit)
            int length = str.Length + 1;   // 終端\0
            if (length % 2 != 0) length++;  // フォーマット文字列長は必ず偶数にする
            int strLength = length * 2;     // 24bit
            int size = sizeof(TStringElement) + strLength;

            // 本体要素
            buffer.Alloc(sizeof(TStringElement));
            buffer.Alloc(strLength);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var e = (TStringElement*)p;
                e->element.size = (ushort)size;
                e->element.type = ELEMENT_TYPE.ELEMENT_TYPE_STRING;
                e->type = (ushort)type;
                // count holds the real length, without terminator or padding, and Read relies on
                // it rather than on a terminator.
                e->count = (ushort)str.Length;
            }

            // Unicodeバイト数列を作る
            var bytes = EncodingBox.Unicode.GetBytes(str);
            // コピー
            System.Array.Copy(bytes, 0, buffer.Buffer, position + sizeof(TStringElement), bytes.Length);
            // position skips the whole padded payload, not just the copied bytes, so the next
            // element starts after the padding.
            position += size;

            count++;
        }
    }
}
