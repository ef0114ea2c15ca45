/*
 * Converts image processor type values to and from display text on top of the enum display-name
 * converter, and gives PV230 a dedicated display name in two situations. The first is when the
 * context resolves to an image-processor combination setting. The second is when it resolves to a
 * general setting and the edited property is the position-correction or code-reading processor
 * type. In every other case, including a null context, the base text is returned. Parsing maps the
 * dedicated text back to PV230 before falling back to the base.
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
    /// 画像処理手段の変換
    /// </summary>
    public class ImageProcessorTypeConverter : EnumDisplayNameConverter
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public ImageProcessorTypeConverter()
        : base()
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="type">変換対象の列挙型の型</param>
        public ImageProcessorTypeConverter(Type type)
            : base(type)
        {
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object valueToConvert)
        {
            if (valueToConvert != null)
            {
                string stringToConvert = valueToConvert as string;

                // Any string equal to the dedicated PV230 text becomes PV230, whichever editor
                // supplied it; all other input goes to the base converter.
                if (stringToConvert != null && Resources.RES_Pv_DisplayName.CompareOrdinal(stringToConvert))
                {
                    return ImageProcessorType.PV230;
                }
            }

            return base.ConvertFrom(context, culture, valueToConvert);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var result = base.ConvertTo(context, culture, value, destinationType);
            if (result != null && result is string && value is ImageProcessorType)
            {
                var processorType = (ImageProcessorType)value;
                // 値が「Pv230」の場合
                if (processorType == ImageProcessorType.PV230 && context != null)
                {
                    {
                        // パターン認識の編集画面の場合
                        var combinationSetting = context.ConvertInstance<ImageProcessorCombinationSetting>();
                        // A combination setting shows the dedicated name for every PV230 property,
                        // without checking the property name.
                        if (combinationSetting != null)
                        {
                            result = Resources.RES_Pv_DisplayName;
                            return result;
                        }
                    }
                    {
                        var generalSetting = context.ConvertInstance<GeneralSetting>();
                        // For a general setting the property name must also match, so PV230 under
                        // any other general-setting property keeps the base display name.
                        if (generalSetting != null && context.PropertyDescriptor != null)
                        {
                            // 画像処理手段
                            if (context.PropertyDescriptor.Name == GeneralSetting.PosCorImageProcessorTypePropName
                                || context.PropertyDescriptor.Name == GeneralSetting.CodeReadImageProcessorTypePropName)
                            {
                                result = Resources.RES_Pv_DisplayName;
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return base.GetStandardValues(context);
        }
    }
}
