/*
 * Adds BinaryReader and BinaryWriter helpers that seek, or read the position or length of, the
 * underlying stream. Each helper checks its argument with ThrowIf.Null before using BaseStream.
 */
using System.IO;

namespace LmCore.Utility
{
    /// <summary>
    /// 独自LmCore拡張メソッドクラスです。
    /// </summary>
    public static class BinaryReaderExtensionMethods
    {
        /// <summary>
        /// ストリーム内の位置を、指定した基準からのオフセットで設定する。
        /// </summary>
        public static void Seek(this BinaryReader br, long offset, SeekOrigin origin)
        {
            ThrowIf.Null(br, nameof(br));
            // Moves the base stream directly through Stream.Seek, which throws
            // NotSupportedException on a stream that cannot seek.
            br.BaseStream.Seek(offset, origin);
        }

        /// <summary>
        /// 現在の位置を得る
        /// </summary>
        public static long GetPosition(this BinaryReader br)
        {
            ThrowIf.Null(br, nameof(br));
            return br.BaseStream.Position;
        }
        /// <summary>
        /// 現在の長さを得る
        /// </summary>
        public static long GetLength(this BinaryReader br)
        {
            ThrowIf.Null(br, nameof(br));
            // Stream.Length likewise needs a seekable stream.
            return br.BaseStream.Length;
        }
    }

    /// <summary>
    /// 独自LmCore拡張メソッドクラスです。
    /// </summary>
    public static class BinaryWriterExtensionMethods
    {
        /// <summary>
        /// 現在の位置を得る
        /// </summary>
        public static long GetPosition(this BinaryWriter bw)
        {
            ThrowIf.Null(bw, nameof(bw));
            return bw.BaseStream.Position;
        }
    }
}
