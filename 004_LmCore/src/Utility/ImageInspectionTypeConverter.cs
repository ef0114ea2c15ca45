/*
 * Converts image inspection type values to and from display text, adding one special case on top
 * of the enum display-name converter. When the general setting's code-reading processor is not
 * PV230, the CodeRead value is shown with a separate resource text, and that same text parses back
 * to CodeRead. All other values and strings go through the base converter unchanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// 画像処理手段(パターン認識判別を除外）の変換
    /// </summary>
    public class ImageInspectionTypeConverter : EnumDisplayNameConverter
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public ImageInspectionTypeConverter()
        : base()
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="type">変換対象の列挙型の型</param>
        public ImageInspectionTypeConverter(Type type)
            : base(type)
        {
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object valueToConvert)
        {
            if (valueToConvert != null)
            {
                string stringToConvert = valueToConvert as string;

                // Checked before the base converter so that the substitute display text maps back
                // to CodeRead; any other string, or a non-string value, is left to the base.
                if (stringToConvert != null
                    && Resources.RES_DisplayNameForCodeSelectedOtherThanPv.CompareOrdinal(stringToConvert))
                {
                    return ImageInspectionType.CodeRead;
                }
            }

            return base.ConvertFrom(context, culture, valueToConvert);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var result = base.ConvertTo(context, culture, value, destinationType);
            if (result != null && result is string && value is ImageInspectionType)
            {
                var processorType = (ImageInspectionType)value;
                // 値が「Pv230」の場合
                if (processorType == ImageInspectionType.CodeRead && context != null)
                {
                    // The substitution needs a GeneralSetting resolved from the context. Without
                    // one, or when PV230 is selected, the base display name is kept.
                    var generalSetting = context.ConvertInstance<GeneralSetting>();
                    if (generalSetting != null && generalSetting.CodeReadImageProcessorType != ImageProcessorType.PV230)
                    {
                        result = Resources.RES_DisplayNameForCodeSelectedOtherThanPv;
                    }
                }
            }
            return result;
        }
    }
}
