/*
 * Creates a fixed set of text encodings once, in the static constructor, and exposes them as
 * read-only fields so every caller shares the same Encoding instances. The code-page encodings
 * 932, 936 and 1252 come from Encoding.GetEncoding, and the _FB variants of 932 and 936 use
 * exception fallbacks.
 */
using System.Text;

namespace LmCore.Utility
{
    /// <summary>
    /// 文字コード集
    /// </summary>
    public class EncodingBox
    {
        /// <summary>
        /// UTF8用文字コード
        /// </summary>
        public static readonly Encoding UTF8;

        /// <summary>
        /// SJIS用文字コード
        /// </summary>
        public static readonly Encoding SJIS;

        /// <summary>
        /// SJIS用文字コード(フォールバック設定あり)
        /// </summary>
        public static readonly Encoding SJIS_FB;

        /// <summary>
        /// GB2312用文字コード
        /// </summary>
        public static readonly Encoding GB2312;

        /// <summary>
        /// GB2312用文字コード(フォールバック設定あり)
        /// </summary>
        public static readonly Encoding GB2312_FB;

        /// <summary>
        /// Latin1用文字コード
        /// </summary>
        public static readonly Encoding Latin1;

        /// <summary>
        /// Unicode用文字コード
        /// </summary>
        public static readonly Encoding Unicode;

        /// <summary>
        /// ASCII用文字コード
        /// </summary>
        public static readonly Encoding ASCII;

        /// <summary>
        /// デフォルトエンコード
        /// </summary>
        public static readonly Encoding Default;

        /// <summary>
        /// If a code page is unavailable at run time, GetEncoding throws here, and every later
        /// access to the class fails with TypeInitializationException.
        /// </summary>
        static EncodingBox()
        {
            UTF8 = new UTF8Encoding(false); // BOMは付けない
            SJIS = GetEncoding(932);
            // With ExceptionFallback, characters that cannot be mapped throw
            // EncoderFallbackException or DecoderFallbackException instead of being replaced.
            // SJIS_FB and GB2312_FB can therefore detect text the code page cannot represent.
            SJIS_FB = GetEncoding(932, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            GB2312 = GetEncoding(936);
            GB2312_FB = GetEncoding(936, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            Latin1 = GetEncoding(1252);
            Unicode = System.Text.Encoding.Unicode;
            ASCII = System.Text.Encoding.ASCII;
            Default = System.Text.Encoding.Default;
        }

        public static Encoding GetEncoding(int codepage)
        {
            return Encoding.GetEncoding(codepage);
        }

        public static Encoding GetEncoding(int codepage, EncoderFallback encoderFallback, DecoderFallback decoderFallback)
        {
            return Encoding.GetEncoding(codepage, encoderFallback, decoderFallback);
        }
    }
}
