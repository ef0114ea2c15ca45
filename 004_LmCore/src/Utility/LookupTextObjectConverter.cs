/*
 * Sets property visibility for lookup text objects after the marking-object base converter has had
 * the first say. It derives three flags from the object (straight shape, curved shape and
 * justified layout) and uses them to pick each listed property's visibility. Properties not listed
 * keep their descriptor's own visibility. The space-width row also depends on the platform
 * compatibility mode and the kerning.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    internal class LookupTextObjectConverter : MarkingObjectBaseConveter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(Object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var baseState = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (baseState != null)
            {
                return baseState;
            }
            var data = value as LookupTextObject;
            if (data == null)
            {
                return null;
            }

            // Defaulting to the descriptor's own visibility leaves every property not named in the
            // switch unchanged.
            var isBrowsable = item.IsBrowsable;
            var isStraight = data.Shape.IsStraightText();
            var isCurve = data.Shape.IsCurveText();
            var isJustified = TextLayout.Justified == data.Layout;
            switch (item.Name)
            {
                // 配置
                case LookupTextObject.PositionXPropName:
                case LookupTextObject.PositionYPropName:
                case LookupTextObject.AnglePropName:
                case LookupTextObject.VOriginPropName:
                    isBrowsable = isStraight; // 直線文字列配置の場合のみ選択可
                    break;

                // 配置
                case LookupTextObject.RadiusPropName:
                case LookupTextObject.TextCenterXPropName:
                case LookupTextObject.TextCenterYPropName:
                case LookupTextObject.BaseAnglePropName:
                    isBrowsable = isCurve; // 円弧・長さ指定円弧配置の場合のみ選択可
                    break;

                // 書式
                case LookupTextObject.TextWidthPropName:
                    // Text width and text open angle are the justified counterparts of the
                    // interval rows: text width applies to straight text and open angle to curved
                    // text.
                    isBrowsable = isStraight & isJustified;
                    break;
                case LookupTextObject.CharIntervalPropName:
                    // Straight text shows the interval only when it is not justified. Curved text
                    // shows it only when the interval type is Length, so curved, non-justified
                    // text with Angle hides this row and shows CharIntervalAngle instead.
                    isBrowsable = isStraight ? !isJustified : CharIntervalType.Length == data.IntervalType;
                    break;
                case LookupTextObject.CharIntervalAnglePropName:
                    isBrowsable = isCurve && !isJustified && data.IntervalType == CharIntervalType.Angle;
                    break;
                case LookupTextObject.TextOpenAnglePropName:
                    isBrowsable = isCurve & isJustified;
                    break;
                case LookupTextObject.SpaceWidthPropName:
                    // Outside Lp400Compat mode, space width shows only for a proportional layout
                    // whose kerning resolves to Level1; a missing kerning hides it.
                    var mode = MarkerActionSetting.GetPlatformCompatibleModeFrom(data);
                    if (mode != PlatformCompatibleMode.Lp400Compat)
                    {
                        var kerning = GeneralSetting.GetKerningFrom(data);
                        isBrowsable = data.Layout.IsProportional() && kerning.HasValue && kerning == TextKerning.Level1;
                    }
                    else
                    {
                        // Ver2互換の場合は、[文字間隔]が「伸長なし 1」の場合に変更可
                        isBrowsable = TextLayout.Proportional1 == data.Layout;
                    }
                    break;
            }

            return new DynamicDisplayDescriptor(item, isBrowsable);
        }
    }
}
