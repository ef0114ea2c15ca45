/*
 * Converts text layout values to and from display text, and filters the layout drop-down using the
 * marking data reached from the context. Outside Lp400Compat mode, all proportional layouts share
 * one display name. Parsing that name picks the proportional layout that matches the current
 * kerning level, or Level3 when no kerning is found. The standard list keeps only the proportional
 * entry that matches the kerning and drops Justified for arcs sized by length. Both the kerning
 * and the compatibility mode are read from the MarkingDataBase that the context resolves to.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Globalization;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// 文字サイズ（伸長なし）タイプコンバーター
    /// </summary>
    public class TextLayoutTypeConverter : EnumDisplayNameConverter
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public TextLayoutTypeConverter()
        : base()
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="type">変換対象の列挙型の型</param>
        public TextLayoutTypeConverter(Type type)
            : base(type)
        {
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object valueToConvert)
        {
            if (valueToConvert != null)
            {
                string stringToConvert = valueToConvert as string;
                if (stringToConvert != null)
                {
                    // Every proportional layout is displayed with this one name, so the concrete
                    // layout is recovered from the kerning. For example, kerning Level2 yields
                    // Level2's layout through ToTextLayout, and no kerning falls back to Level3.
                    if (string.Compare(Resources.RES_TextLayoutProportionalName, stringToConvert) == 0)
                    {
                        var kerning = GetKerningFromGeneralSetting(context) ?? TextKerning.Level3;
                        return kerning.ToTextLayout();
                    }
                }
            }

            return base.ConvertFrom(context, culture, valueToConvert);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var result = base.ConvertTo(context, culture, value, destinationType);
            // Ver2互換以外の場合は、伸長なしを共通の表示名にする
            if (GetPlatformCompatibleMode(context) != PlatformCompatibleMode.Lp400Compat)
            {
                // Only string results for TextLayout values are renamed, and only for layouts that
                // IsProportional reports as proportional; other layouts keep their base name.
                if (result != null && result is string && value is TextLayout)
                {
                    var textLayoutType = (TextLayout)value;
                    if (textLayoutType.IsProportional())
                    {
                        result = Resources.RES_TextLayoutProportionalName;
                    }
                }
            }
            return result;
        }

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var baseItems = base.GetStandardValues(context);
            var values = baseItems.OfType<TextLayout>().ToList();
            // 文字間隔値によってメニューの内容を変更する
            var kerning = GetKerningFromGeneralSetting(context);
            // Without a kerning value, all three proportional entries stay. With one, for example
            // Level2, Proportional1 and Proportional3 are removed and only Proportional2 remains.
            if (kerning.HasValue)
            {
                if (kerning.Value != TextKerning.Level1)
                {
                    values.Remove(TextLayout.Proportional1);
                }
                if (TextKerning.Level2 != kerning.Value)
                {
                    values.Remove(TextLayout.Proportional2);
                }
                if (TextKerning.Level3 != kerning.Value)
                {
                    values.Remove(TextLayout.Proportional3);
                }
            }
            // 長さ指定円弧文字列の場合は、[飾り揃え]を削除する
            if (IsArcByLength(context))
            {
                values.Remove(TextLayout.Justified);
            }
            return (new StandardValuesCollection(values.ToArray()));
        }

        /// <summary>
        /// 文字配置が「長さ指定円弧」かどうかを判断します
        /// </summary>
        public static bool IsArcByLength(ITypeDescriptorContext context)
        {
            // Defaults to Straight, so a context whose instance is neither a TextObject nor a
            // LookupTextObject is treated as not an arc by length.
            TextShape shape = TextShape.Straight;
            // The context must be non-null, because Instance is read without a check.
            var currentObject = context.Instance;
            if (currentObject != null)
            {
                if (currentObject is TextObject tmpObject)
                {
                    shape = tmpObject.Shape;
                }
                else if (currentObject is LookupTextObject lookupTextObject)
                {
                    shape = lookupTextObject.Shape;
                }
            }

            switch (shape)
            {
                case TextShape.ArcOutwardByLength:
                case TextShape.ArcInwardByLength:
                    return true;

                case TextShape.Straight:
                case TextShape.ArcOutward:
                case TextShape.ArcInward:
                default:
                    return false;
            }
        }

        /// <summary>
        /// プラットフォーム互換モードの取得する
        /// </summary>
        /// <returns>プラットフォーム互換モード</returns>
        private PlatformCompatibleMode GetPlatformCompatibleMode(ITypeDescriptorContext context)
        {
            // Used by ConvertTo to decide whether proportional layouts are renamed; the mode comes
            // from MarkerActionSetting for the marking data resolved from the context.
            MarkingDataBase batchData = context.ConvertInstance<MarkingDataBase>();
            return MarkerActionSetting.GetPlatformCompatibleModeFrom(batchData);
        }

        /// <summary>
        /// 文字間隔値の取得
        /// </summary>
        /// <param name="context">プロパティグリッドコンテキスト</param>
        /// <returns> 文字間隔値 </returns>
        private TextKerning? GetKerningFromGeneralSetting(ITypeDescriptorContext context)
        {
            // Shared by ConvertFrom and GetStandardValues. A null result means no kerning was
            // found, which ConvertFrom turns into Level3 and GetStandardValues treats as no
            // filtering.
            MarkingDataBase batchData = context.ConvertInstance<MarkingDataBase>();
            return GeneralSetting.GetKerningFrom(batchData);
        }
    }
}
