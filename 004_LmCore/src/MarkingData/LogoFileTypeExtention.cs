/*
 * Converts between the general file-format enum LmFileType and the logo-specific LogoFileType. It
 * also answers two questions about a logo type: whether it is an extended format and whether it
 * yields intermediate data. GetLogoFileType and ToLmFileType map the five logo formats onto each
 * other in both directions.
 */
namespace LmCore.MarkingData {

#pragma warning disable S2325 // Methods that don't access instance data should be static
    /// <summary>
    /// ロゴファイル種別を操作する拡張メソッドを集めたクラスです。
    /// </summary>
    public static class LogoFileTypeExtention {
        /// <summary>
        /// ロゴファイル種別を取得します。
        /// </summary>
        /// <param name="type">ファイル形式。</param>
        /// <returns>ロゴファイル種別。</returns>
        /// <exception cref="System.ArgumentException">
        /// ロゴファイルではない場合。
        /// </exception>
        public static LogoFileType GetLogoFileType(this LmFileType type) {
            // The non-logo formats listed here throw ArgumentException. VecFile, and any
            // LmFileType value not named in this switch, falls into the shared default branch and
            // maps to VEC.
            switch (type) {
            case LmFileType.RootFile:
            case LmFileType.CommonFile:
            case LmFileType.MarkingFile:
            case LmFileType.FontFile:
            case LmFileType.ScriptFile:
            case LmFileType.UnknownFile:
                throw new System.ArgumentException();
            case LmFileType.DxfFile:
                return LogoFileType.DXF;
            case LmFileType.HpglFile:
                return LogoFileType.HPGL;
            case LmFileType.BmpFile:
                return LogoFileType.BMP;
            case LmFileType.JpegFile:
                return LogoFileType.JPG;
            case LmFileType.VecFile:
            default:
                return LogoFileType.VEC;
            }
        }

        /// <summary>
        /// ロゴファイル種別からファイル形式に変換します。
        /// </summary>
        /// <param name="type">ロゴファイル種別。</param>
        /// <returns>ファイル形式。変換できない場合は LmFileType.UnknownFile を返却する。</returns>
        public static LmFileType ToLmFileType(this LogoFileType type) {
            // Any value outside the five named logo types gives UnknownFile. The reverse
            // conversion throws for non-logo input, but this one does not.
            switch (type) {
            case LogoFileType.VEC:
                return LmFileType.VecFile;
            case LogoFileType.DXF:
                return LmFileType.DxfFile;
            case LogoFileType.HPGL:
                return LmFileType.HpglFile;
            case LogoFileType.BMP:
                return LmFileType.BmpFile;
            case LogoFileType.JPG:
                return LmFileType.JpegFile;
            default:
                return LmFileType.UnknownFile;
            }
        }

        /// <summary>
        /// ロゴファイル種別が拡張形式であるかを判定します。
        /// </summary>
        /// <param name="type">ロゴファイル種別。</param>
        /// <returns>拡張形式の場合は true。それ以外は false。</returns>
        public static bool IsVecExFileType(this LogoFileType type) {
            // Every logo type except VEC counts as extended, so DXF, HPGL, BMP and JPG all return
            // true.
            return type != LogoFileType.VEC;
        }

        /// <summary>
        /// ロゴファイル種別が中間データが生成される形式であるか判定します。
        /// </summary>
        /// <param name="type">ロゴファイル種別。</param>
        /// <returns>中間データが生成される場合は true。それ以外は false。</returns>
        public static bool IsIntermediateDataSupportedType(this LogoFileType type) {
            // Only DXF returns true. HPGL, BMP, JPG and VEC all return false.
            return LogoFileType.DXF == type;
        }
    }
#pragma warning restore S2325 // Methods that don't access instance data should be static
}
