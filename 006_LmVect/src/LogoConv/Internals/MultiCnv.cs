/*
 * Wraps the MultiCnv conversion library. TMcParm carries the settings in, MultiCnv_Convert fills a
 * caller-owned point buffer and a TMcRet, and CallMultiConvert copies out exactly the reported
 * points. The extension methods then classify the returned code: success and the listed DXF
 * warnings both let the caller use the points. The structs use sequential layout so their bytes
 * line up with the library's, and the MC_ enums are the int values written into them.
 */
using System;
using System.Runtime.InteropServices;
using LmCore.Utility;

namespace LmVect.LogoConv.Internals
{
    /// <summary>
    /// ロゴ変換ライブラリ（MultiCnv）のエラーコード。エラーのメッセージキーは "E" + コード。
    /// </summary>
    internal enum MultiCnvError : int
    {
        MC_ERRCD_SUCCESS = 0,
        [ErrorCode("E1101")] MC_ERRCD_NOTFOUND_FILE = 1101,
        [ErrorCode("E1102")] MC_ERRCD_FILE_ACCESS_ERR = 1102,
        [ErrorCode("E1103")] MC_ERRCD_INVALID_FILE = 1103,
        [ErrorCode("E1104")] MC_ERRCD_POINT_OVER = 1104,
        [ErrorCode("E1108")] MC_ERRCD_NOTHING_DATA = 1108,
        [ErrorCode("E1301")] MC_ERRCD_RANGE_OVER = 1301,
        [ErrorCode("E1389")] MC_ERRCD_TTF_FONT_ACCESS_ERR = 1389,
        [ErrorCode("E1390")] MC_ERRCD_TTF_CACHE_DRIVE_ACCESS_ERR = 1390,
        [ErrorCode("E1500")] MC_ERRCD_DXF_FORMAT_ERR = 1500,
        [ErrorCode("E1501")] MC_ERRCD_DXF_FONT_ACCESS_ERR = 1501,
        [ErrorCode("E1503")] MC_ERRCD_DXF_NOTHING_LAYER = 1503,
        [ErrorCode("E1504")] MC_ERRCD_DXF_NOTHING_LTYPE = 1504,
        [ErrorCode("E1506")] MC_ERRCD_DXF_NOTHING_STYLE = 1506,
        [ErrorCode("E1507")] MC_ERRCD_DXF_NOTHING_BLOCK = 1507,
        [ErrorCode("E1510")] MC_ERRCD_DXF_INVALID_LTYPE = 1510,
        [ErrorCode("E1520")] MC_ERRCD_DXF_INVALID_ENTITY = 1520,
        [ErrorCode("E1531")] MC_ERRCD_DXF_FONT_FREE_ERR = 1531,
        [ErrorCode("E1532")] MC_ERRCD_DXF_FONT_NOTHING_ERR = 1532,
        [ErrorCode("E9999")] MC_ERRCD_EXCEPTION = 9999,
    }

    /// <summary>
    /// MultiCnvError の判定。
    /// </summary>
    internal static class MultiCnvErrorExtensionMethods
    {
        /// <summary>成功以外はエラー。</summary>
        internal static bool IsError(this MultiCnvError error)
        {
            // Any nonzero value counts as an error, including a number from the library that has
            // no member here.
            return error != MultiCnvError.MC_ERRCD_SUCCESS;
        }

        /// <summary>
        /// DXFの指定不足・非表示図形・線種は、ベクタを作ったうえで警告として扱う。
        /// </summary>
        internal static bool IsIgnorableError(this MultiCnvError error)
        {
            // Only these seven DXF codes are warnings. DXF format and font-missing errors, and
            // every non-DXF code, fall to the default and stay fatal.
            switch (error)
            {
                case MultiCnvError.MC_ERRCD_DXF_NOTHING_LAYER:
                case MultiCnvError.MC_ERRCD_DXF_NOTHING_LTYPE:
                case MultiCnvError.MC_ERRCD_DXF_NOTHING_STYLE:
                case MultiCnvError.MC_ERRCD_DXF_NOTHING_BLOCK:
                case MultiCnvError.MC_ERRCD_DXF_INVALID_LTYPE:
                case MultiCnvError.MC_ERRCD_DXF_INVALID_ENTITY:
                case MultiCnvError.MC_ERRCD_DXF_FONT_FREE_ERR:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>成功か警告なら変換結果のベクタデータを使える。</summary>
        internal static bool CanGetVectorData(this MultiCnvError error)
        {
            // Example: MC_ERRCD_DXF_NOTHING_LAYER is an error but ignorable, so this is true;
            // MC_ERRCD_POINT_OVER is neither, so it is false.
            return !error.IsError() || error.IsIgnorableError();
        }
    }

    /// <summary>
    /// 変換パラメータ（共通項目）。長さの単位は um、角度は 0.01 度。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    internal struct TParmCmn
    {
        /// <summary>
        /// Marshalled inline as 260 UTF-16 characters, so the library sees a fixed 520-byte field
        /// at the start of the struct rather than a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string Filename;
        public int lineWidth;
        public int workSize;
        public int workPixel;
        public int convertSizeX;
        public int convertSizeY;
        public int offsetX;
        public int offsetY;
        /// <summary>
        /// In 0.01 degree units, so 9000 means 90 degrees.
        /// </summary>
        public int offsetAng;
        public MC_ORIGIN originPoint;
        public MC_ASPECT_RATIO aspectRatio;
        public MC_OPTIMIZE optimizeMode;
        public MC_LANG lang;
    }

    /// <summary>
    /// 変換パラメータ。塗りつぶしは全形式、画像の項目はビットマップ・JPEGのみで使う。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
    internal struct TMcParm
    {
        /// <summary>
        /// Embedded by value, so the common fields sit at offset 0 of TMcParm.
        /// </summary>
        public TParmCmn common;
        public MC_HATCH_WAY hatchWay;
        public int hatchPitch;
        public MC_IMAGE_TYPE imageType;
        public int invert;
        public int antialias;
        public int resolution;
        public int threshold;
    }

    /// <summary>
    /// 変換結果。サイズは変換後の図の大きさ（um）、vecNum は点の数。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TMcRet
    {
        public int convertSizeX;
        public int convertSizeY;
        public int vecNum;
    }

    /// <summary>
    /// 変換結果の点（TVECPoint と同じ5バイト）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TMcVect
    {
        /// <summary>
        /// Pack = 1 keeps the record at 5 bytes with no padding, so sizeof(TMcVect) is 5 and the
        /// output buffer is a plain run of 5-byte points.
        /// </summary>
        public short x;
        public short y;
        public byte info;
    }

    /// <summary>
    /// ロゴ変換ライブラリ MultiCnv.dll の呼び出し。
    /// </summary>
    internal static class MultiCnv
    {
        /// <summary>受け取る点の最大数</summary>
        private const int MAX_VECT = 131072;

        /// <summary>
        /// vectMax is a count of points, not bytes; the byte array is passed as a pointer to its
        /// first element.
        /// </summary>
        [DllImport("MultiCnv.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern MultiCnvError MultiCnv_Convert(ref TMcParm parm, out TMcRet ret, byte[] vect, int vectMax);

        /// <summary>
        /// 変換を行い、点データ（TMcVect の並び）を返します。
        /// </summary>
        internal static unsafe MultiCnvError CallMultiConvert(ref TMcParm parm, out TMcRet ret, out byte[] vecData)
        {
            // 131072 points × 5 bytes = 655360 bytes.
            var buffer = new byte[MAX_VECT * sizeof(TMcVect)];
            var error = MultiCnv_Convert(ref parm, out ret, buffer, MAX_VECT);
            // The points are returned even for warnings; the caller decides from the code.
            var length = Math.Max(0, Math.Min(ret.vecNum, MAX_VECT)) * sizeof(TMcVect);
            // The clamp keeps the copy inside buffer. A negative vecNum gives 0 bytes, a value
            // above 131072 is cut to 655360, and vecNum 100 gives 500.
            vecData = new byte[length];
            Array.Copy(buffer, vecData, length);
            return error;
        }
    }
}

namespace LmVect.LogoConv
{
    // MultiCnv の変換パラメータの列挙子（MultiCnvEnumConverter が変換先とする）。

    internal enum MC_ORIGIN : int { CENTER = 0, LEFT_BOTTOM, RIGHT_BOTTOM, LEFT_TOP, RIGHT_TOP, ORIGINAL }

    /// <summary>
    /// Members are numbered from 0 in the order written, so WIDTH is 1 and ORIGINAL is 3;
    /// reordering them changes the value the library receives.
    /// </summary>
    internal enum MC_ASPECT_RATIO : int { FREE = 0, WIDTH, HEIGHT, ORIGINAL }

    internal enum MC_OPTIMIZE : int { NONE = 0, STATIC, FLYING_XP, FLYING_XM, FLYING_YP, FLYING_YM }

    internal enum MC_HATCH_WAY : int { X = 0, Y }

    /// <summary>
    /// SOLID is 0, the value a freshly created TMcParm carries when no image mode is set.
    /// </summary>
    internal enum MC_IMAGE_TYPE : int { SOLID = 0, OUTLINE, DITHER, ERRDIF }

    internal enum MC_LANG : int { JAPANESE = 0 }
}
