using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace LmCore.Utility
{
    /// <summary>
    /// 表示文字/画像変換クラスを提供する静的クラスです。
    /// </summary>
    public static class FontConverter
    {
        /// <summary>
        /// fonxファイルをfon/fonmファイルに変換します。
        /// </summary>
        /// <param name="ifile">読み出しファイル名</param>
        /// <param name="ofile">保存ファイル名</param>
        /// <param name="mode">2次元コードの場合は 1</param>
        /// <param name="encoding">GB18030の場合は 1</param>
        /// <returns>
        /// 成功した場合は 0。
        /// 失敗した場合は負の整数。
        /// </returns>
        [SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible", Justification = "拡張機能を向上する考えた")]
        [DllImport("FontConv.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FontConv_Fonx2FonW([MarshalAs(UnmanagedType.LPWStr)] string ifile, [MarshalAs(UnmanagedType.LPWStr)] string ofile, int mode, int encoding);

        /// <summary>
        /// fon/fonmファイルをfonxファイルに変換します。
        /// </summary>
        /// <param name="ifile">読み出しファイル名</param>
        /// <param name="ofile">保存ファイル名</param>
        /// <param name="mode">2次元コードの場合は 1</param>
        /// <param name="encoding">GB18030の場合は 1</param>
        /// <returns>
        /// 成功した場合は 0。
        /// 失敗した場合は負の整数。
        /// </returns>
        [SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible", Justification = "拡張機能を向上する考えた")]
        [DllImport("FontConv.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FontConv_Fon2FonxW([MarshalAs(UnmanagedType.LPWStr)] string ifile, [MarshalAs(UnmanagedType.LPWStr)] string ofile, int mode, int encoding);

        /// <summary>fonx→fon変換を1トランザクションにするためのロックオブジェクト</summary>
        private static readonly object lockThis = new object();

        /// <summary>
        /// fonxファイルをfon/fonmファイルに変換する。
        /// </summary>
        /// <param name="ifile">変換元のファイルパス</param>
        /// <param name="ofile">変換先のファイルパス</param>
        /// <param name="is2d">2次元コードか</param>
        /// <param name="isGb">GB18030か</param>
        /// <returns>
        /// true：変換できた場合。false：変換できなかった場合。
        /// </returns>
        public static bool ConvertFonxToFon(string ifile, string ofile, bool is2d, bool isGb)
        {
            // Both directions share one lock, so at most one call into FontConv.dll runs at a time
            // in this process. An exception from the call still releases the lock.
            lock (lockThis)
            {
                // The native functions take 1 or 0 for 2D mode and for GB18030 encoding.
                int arg1 = is2d ? 1 : 0;
                int arg2 = isGb ? 1 : 0;

                // Paths are passed as UTF-16 strings. Only 0 counts as success; the negative error
                // code is discarded, so callers only see false.
                bool ret = FontConv_Fonx2FonW(ifile, ofile, arg1, arg2) == 0;

                return ret;
            }
        }

        /// <summary>
        /// fon/fonmファイルをfonxファイルに変換する。
        /// </summary>
        /// <param name="ifile">変換元のファイルパス</param>
        /// <param name="ofile">変換先の変換先ファイルパス</param>
        /// <param name="is2d">2次元コードか</param>
        /// <param name="isGb">GB18030か</param>
        /// <returns>
        /// true：変換できた場合。false：変換できなかった場合。
        /// </returns>
        public static bool ConvertFonToFonx(string ifile, string ofile, bool is2d, bool isGb)
        {
            lock (lockThis)
            {
                int arg1 = is2d ? 1 : 0;
                int arg2 = isGb ? 1 : 0;

                bool ret = FontConv_Fon2FonxW(ifile, ofile, arg1, arg2) == 0;

                return ret;
            }
        }
    }
}
