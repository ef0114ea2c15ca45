/*
 * Converts command-line words and numbers into vector-conversion settings. Each TryParse overload
 * looks the text up in a word-to-value table built once by the static constructor and reports
 * success instead of throwing; the integer overload instead parses a number, either as a plain
 * integer or as a decimal scaled to thousandths. All lookups ignore case, so "center" and "CENTER"
 * both give BasePosition.Center.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;

namespace LmUtil.Core
{
    /// <summary>
    /// 文字列から数値を変換する処理を提供します。
    /// </summary>
    internal static class StringizedVecConvertParameterParser
    {
        private static readonly IDictionary<string, AspectRatioType> SizeSpecMap;
        private static readonly IDictionary<string, BasePosition> OriginMap;
        private static readonly IDictionary<string, InputModeType> RenderingMap;
        private static readonly IDictionary<string, FillDirectionType> HatchingDirMap;
        private static readonly IDictionary<string, bool> BooleanMap;

        /// <summary>
        /// Runs once before the first TryParse call, so every table is ready and shared by all
        /// later calls.
        /// </summary>
        static StringizedVecConvertParameterParser()
        {
            SizeSpecMap = CreateSizeSpecMap();
            OriginMap = CreateOriginMap();
            RenderingMap = CreateRenderingMap();
            HatchingDirMap = CreateHatchingDirMap();
            BooleanMap = CreateBooleanMap();
        }

        private static IDictionary<string, AspectRatioType> CreateSizeSpecMap()
        {
            // Ordinal comparison ignoring case: "height" and "HEIGHT" both give
            // AspectRatioType.HEIGHT.
            return new Dictionary<string, AspectRatioType>(System.StringComparer.OrdinalIgnoreCase)
            {
                { "WidthHeight", AspectRatioType.FREE },
                { "Height", AspectRatioType.HEIGHT },
                { "Width", AspectRatioType.WIDTH },
                { "AsOriginal", AspectRatioType.Default },
            };
        }

        private static IDictionary<string, BasePosition> CreateOriginMap()
        {
            // The word AsOriginal appears here too and maps to BasePosition.Default; the tables
            // are separate, so the same word can mean different values per setting.
            return new Dictionary<string, BasePosition>(System.StringComparer.OrdinalIgnoreCase)
            {
                { "Center", BasePosition.Center },
                { "BottomLeft", BasePosition.BottomLeft },
                { "BottomRight", BasePosition.BottomRight },
                { "TopLeft", BasePosition.TopLeft },
                { "TopRight", BasePosition.TopRight },
                { "AsOriginal", BasePosition.Default },
            };
        }

        private static IDictionary<string, InputModeType> CreateRenderingMap()
        {
            // The words Dither and ErrorDiffusion map to differently named enum members, Dithering
            // and Diffusion.
            return new Dictionary<string, InputModeType>(System.StringComparer.OrdinalIgnoreCase)
            {
                { "Fill", InputModeType.Fill },
                { "Outline", InputModeType.Outline },
                { "Dither", InputModeType.Dithering },
                { "ErrorDiffusion", InputModeType.Diffusion },
            };
        }

        private static IDictionary<string, FillDirectionType> CreateHatchingDirMap()
        {
            // Only these two directions are recognised; any other word fails.
            return new Dictionary<string, FillDirectionType>(System.StringComparer.OrdinalIgnoreCase)
            {
                { "Horizontal", FillDirectionType.Horizontal },
                { "Vertical", FillDirectionType.Vertical },
            };
        }

        private static IDictionary<string, bool> CreateBooleanMap()
        {
            // Unlike the other tables, this one ignores case under the current culture rather than
            // ordinally.
            return new Dictionary<string, bool>(System.StringComparer.CurrentCultureIgnoreCase)
            {
                { "No", false },
                { "Yes", true },
            };
        }

        /// <summary>
        /// 指定した文字列を<see cref="AspectRatioType"/>に変換できるかどうかを判断します。
        /// </summary>
        /// <param name="s">処理対象の文字列</param>
        /// <param name="result">変換に成功した場合はs引数で表される値、失敗した場合は実装依存の値</param>
        /// <returns>変換に成功した場合は<c>true</c>、失敗した場合は<c>false</c></returns>
        internal static bool TryParse(string s, out AspectRatioType result)
        {
            // The overloads differ only by the out type, so the type of the caller's variable
            // picks the table.
            return TryParseByMap(SizeSpecMap, s, out result);
        }

        /// <summary>
        /// 指定した文字列を<see cref="BasePosition"/>に変換できるかどうかを判断します。
        /// </summary>
        /// <param name="s">処理対象の文字列</param>
        /// <param name="result">変換に成功した場合はs引数で表される値、失敗した場合は実装依存の値</param>
        /// <returns>変換に成功した場合は<c>true</c>、失敗した場合は<c>false</c></returns>
        internal static bool TryParse(string s, out BasePosition result)
        {
            return TryParseByMap(OriginMap, s, out result);
        }

        /// <summary>
        /// 指定した文字列を<see cref="InputModeType"/>に変換できるかどうかを判断します。
        /// </summary>
        /// <param name="s">処理対象の文字列</param>
        /// <param name="result">変換に成功した場合はs引数で表される値、失敗した場合は実装依存の値</param>
        /// <returns>変換に成功した場合は<c>true</c>、失敗した場合は<c>false</c></returns>
        internal static bool TryParse(string s, out InputModeType result)
        {
            return TryParseByMap(RenderingMap, s, out result);
        }

        /// <summary>
        /// 指定した文字列を<see cref="FillDirectionType"/>に変換できるかどうかを判断します。
        /// </summary>
        /// <param name="s">処理対象の文字列</param>
        /// <param name="result">変換に成功した場合はs引数で表される値、失敗した場合は実装依存の値</param>
        /// <returns>変換に成功した場合は<c>true</c>、失敗した場合は<c>false</c></returns>
        internal static bool TryParse(string s, out FillDirectionType result)
        {
            return TryParseByMap(HatchingDirMap, s, out result);
        }

        /// <summary>
        /// 指定した文字列を<see cref="bool"/>に変換できるかどうかを判断します。
        /// </summary>
        /// <param name="s">処理対象の文字列</param>
        /// <param name="result">変換に成功した場合はs引数で表される値、失敗した場合は実装依存の値</param>
        /// <returns>変換に成功した場合は<c>true</c>、失敗した場合は<c>false</c></returns>
        internal static bool TryParse(string s, out bool result)
        {
            return TryParseByMap(BooleanMap, s, out result);
        }

        /// <summary>
        /// 指定した文字列を<see cref="int"/>に変換できるかどうかを判断します。
        /// </summary>
        /// <param name="s">処理対象の文字列</param>
        /// <param name="textType">文字列が表す数値の種類</param>
        /// <param name="result">変換に成功した場合はs引数で表される値、失敗した場合は実装依存の値</param>
        /// <returns>変換に成功した場合は<c>true</c>、失敗した場合は<c>false</c></returns>
        internal static bool TryParse(string s, Type textType, out int result)
        {
                // Only Int32 and Double describe accepted text; any other type throws
                // NotSupportedException instead of returning false.
                switch (Type.GetTypeCode(textType))
                {
                    case TypeCode.Int32:
                        return int.TryParse(s, out result);
                    case TypeCode.Double:
                        return TryParseDoubleText(s, out result);
                    default:
                        throw new NotSupportedException();
                }
        }

        private static bool TryParseDoubleText(string s, out int result)
        {
            // double.TryParse uses the current culture's number format, so the decimal separator
            // depends on the machine's settings.
            if (double.TryParse(s, out double value))
            {
                // Rounds to three decimals, away from zero at the midpoint, then scales to
                // thousandths: "3.14159" becomes 3.142 and then about 3142.
                double d1000 = Math.Round(value, 3, MidpointRounding.AwayFromZero) * Math.Pow(10.0, 3.0);
                // The product may land just off a whole number in floating point, so it is rounded
                // again before the cast, which would otherwise truncate; 3.142 times 1000 yields
                // exactly 3142.
                result = (int)Math.Round(d1000, 0, MidpointRounding.AwayFromZero);
                return true;
            }
            // On failure the out value is 0.
            result = default;
            return false;
        }

        private static bool TryParseByMap<TResult>(IDictionary<string, TResult> map, string s, out TResult result)
        {
            // Lookups are exact apart from case; a word with extra spaces or a partial word fails
            // and the out value is the type's default, e.g. false for the Boolean table.
            if (map.ContainsKey(s))
            {
                result = map[s];
                return true;
            }
            result = default;
            return false;
        }
    }
}
