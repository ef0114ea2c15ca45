/*
 * Holds string constants whose values match their own names, used as resource keys for
 * LocalizedDescriptionAttribute. Attribute arguments must be compile-time constants, and const
 * fields meet that rule where static properties would not.
 */
namespace LmCore.Utility
{
    /// <summary>
    /// Resource keys of the descriptions given to <see cref="LocalizedDescriptionAttribute"/>.
    /// Each constant is the key of its entry in LmData.Properties.Resources.
    /// </summary>
    public static class UIDescriptions
    {
        public const string AngleOriginOffsetDesc = "AngleOriginOffsetDesc";
        public const string AntiAliasingDesc = "AntiAliasingDesc";
        public const string InputModeDesc = "InputModeDesc";
        /// <summary>
        /// This value and LogoFontName lack the Desc suffix the others carry. Lookup goes by the
        /// string value, not the field name, so changing either value changes which resource entry
        /// is read.
        /// </summary>
        public const string IsFixedVecConvertParameter = "IsFixedVecConvertParameter";
        public const string LayersDesc = "LayersDesc";
        public const string LogoAspectRatioDesc = "LogoAspectRatioDesc";
        public const string LogoBasePositionDesc = "LogoBasePositionDesc";
        public const string LogoFillDirectionDesc = "LogoFillDirectionDesc";
        public const string LogoFillPitchDesc = "LogoFillPitchDesc";
        public const string LogoFontName = "LogoFontName";
        public const string LogoHeightDesc = "LogoHeightDesc";
        public const string LogoWidthDesc = "LogoWidthDesc";
        public const string OptimumOrderDesc = "OptimumOrderDesc";
        public const string ResolutionDesc = "ResolutionDesc";
        public const string ReverseColorDesc = "ReverseColorDesc";
        public const string ThresholdDesc = "ThresholdDesc";
        public const string XOriginOffsetDesc = "XOriginOffsetDesc";
        public const string YOriginOffsetDesc = "YOriginOffsetDesc";
    }
}
