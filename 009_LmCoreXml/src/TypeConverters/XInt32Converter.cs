/*
 * Validates integer properties read from XML in two stages: the raw text is rejected if it
 * contains a comma, and after conversion an int is checked against a range chosen by the owning
 * object's type and property name. Range checks use ShiftableRangeAttribute, whose static
 * ShiftToLeft and NumberOfDecimal settings are assigned right before each check. Values that are
 * not int, or whose object and property match no case, go to the base validation unchanged.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;
using _SC = LmCore.Xml.Utilities.SpecialCharacters;

namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// 整数型準拠型コンバータをサポートするクラスを表します。
    /// </summary>
    internal class XInt32Converter : XTypeConverter
    {
        /// <summary>
        /// カスタム変換を行うかどうかを判別します。
        /// </summary>
        /// <returns>
        /// カスタム変換を行う場合は true。
        /// 標準の変換を行う場合は false。
        /// </returns>
        protected override bool IsCustomConvert()
        {
            // Returning false leaves the conversion itself on the standard path, so this class
            // only adds validation.
            return false;
        }

        /// <summary>
        /// 変換対象のテキストを検証する変換を行います。
        /// </summary>
        /// <param name="valueText">変換対象のテキスト。</param>
        /// <returns>
        /// 変換対象のテキストが有効な場合は true。
        /// 変換対象のテキストが無効な場合は false。
        /// </returns>
        protected override bool ValidateConvertingValueTextOverride(string valueText)
        {
            // A comma fails the text check before base validation runs, so text such as "1,000" is
            // rejected rather than parsed.
            if (_SC.ContainsComma(valueText))
                return false;
            return base.ValidateConvertingValueTextOverride(valueText);
        }

        protected override bool ValidateConvertedValueOverride(object convertedValue)
        {
            if (convertedValue is int propValue)
            {
                var propName = Context.PropertyName;
                var shift = 0;
                var num = 0;
                ShiftableRangeAttribute range = null;

                // Each case pairs an object type with a property name, and the two strings passed
                // to ShiftableRangeAttribute name the lower and upper bounds. A case whose "when"
                // guard fails falls through to the next case, and if none match, range stays null.
                switch (Context.Instance)
                {
                    case LaserBaseSetting _
                        when propName == "MarkingEnergyThresholdMax" || propName == "MarkingEnergyThresholdMin":
                        range = new ShiftableRangeAttribute("ThresholdMin", "ThresholdMax");
                        break;
                    case ObjectGroup _ when propName == "RelatedThreeDimensionalShapeId":
                        range = new ShiftableRangeAttribute("ThreeDimensionalShapeIdMin",
                            "ThreeDimensionalShapeIdMax");
                        break;
                    case LookupTextObject _ when propName == "StartRowIndex":
                        range = new ShiftableRangeAttribute("StartRowIndexMin", "StartRowIndexMax");
                        break;
                    case LookupTextObject _ when propName == "EndRowIndex":
                        range = new ShiftableRangeAttribute("EndRowIndexMin", "EndRowIndexMax");
                        break;
                    case PointRadiationElement _ when propName == "ID":
                        range = new ShiftableRangeAttribute("PointRadElementIndexMin",
                            "PointRadElementIndexMax");
                        break;
                    case CustomShapeElement _ when propName == "ID":
                        range = new ShiftableRangeAttribute("CustomShapeElementIndexMin",
                            "CustomShapeElementIndexMax");
                        break;
                    case FunctionCounterSetting _ when propName == "ID":
                        range = new ShiftableRangeAttribute("IndvidualCounterIDMin",
                            "IndvidualCounterIDMax");
                        break;
                    case FunctionLimitDateSetting _ when propName == "ID":
                        range = new ShiftableRangeAttribute("IndvidualLimitDateIDMin",
                            "IndvidualLimitDateIDMax");
                        break;
                    case FunctionLotSetting _ when propName == "ID":
                        range = new ShiftableRangeAttribute("IndvidualLotIDMin", "IndvidualLotIDMax");
                        break;
                    case LookupListItem _ when propName == "ID":
                        // LookupListItem is the only case built from values rather than names: its
                        // bounds are the first and last row indexes that LookupListSetting
                        // reports.
                        var firstRowIndex = LookupListSetting.GetFirstRowIndex(false);
                        var endRowIndex = LookupListSetting.GetLastRowIndex(false);
                        range = new ShiftableRangeAttribute(firstRowIndex, endRowIndex);
                        break;
                }

                if (range != null)
                {
                    // These settings are static and shared, so they are assigned on every check;
                    // shift and num are always 0 here, which means a value left by another caller
                    // does not carry into this check.
                    ShiftableRangeAttribute.ShiftToLeft = shift;
                    ShiftableRangeAttribute.NumberOfDecimal = num;
                    // The range result is returned directly, so a matched property skips base
                    // validation entirely.
                    return range.IsValid(propValue);
                }
            }

            return base.ValidateConvertedValueOverride(convertedValue);
        }
    }
}
