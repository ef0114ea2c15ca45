/*
 * Shows and edits a three-dimensional shape ID held as an int in a property grid, offering as
 * choices the IDs the owning MarkingFile reports as registrable for the selected shape. ConvertTo
 * writes an ID as two-digit text or as the unassigned display name, and ConvertFrom reads either
 * form back. All three find the shape through ConvertInstance, so they also work through
 * NameFilteredObject wrappers.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 立体形状IDの文字列に対するコンバーターです。
    /// </summary>
    public class ThreeDimensionalIdConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        /// <inheritdoc/>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Choices exist only when the context resolves to a ThreeDimensionalShape that sits
            // inside a MarkingFile; otherwise the list is empty.
            if (context.ConvertInstance<ThreeDimensionalShape>() is ThreeDimensionalShape shape &&
                shape.GetParent<MarkingFile>() is MarkingFile file)
            {
                // The current shape's ID is passed to GetRegistrableThreeDimensionalShapeIds, and
                // the resulting sequence is copied into an array for the collection.
                var result = file.GetRegistrableThreeDimensionalShapeIds(shape.ID).ToArray();
                return new StandardValuesCollection(result);
            }

            return new StandardValuesCollection(new int[0]);
        }

        /// <summary>
        /// 指定した型に変換できるかどうかを返します。
        /// </summary>
        /// <param name="context">書式指定コンテキスト情報を提供するITypeDescriptorContextインターフェイス。</param>
        /// <param name="destinationType">変換しようとしている型を表すType。</param>
        /// <returns>変換できる場合は true。それ以外の場合は false。</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // 文字列に変換
            if (typeof(string) == destinationType)
            {
                // 整数型のとき
                if (value is int &&
                    typeof(int) == context?.PropertyDescriptor?.PropertyType)
                {
                    var id = Convert.ToInt32(value);

                    // Without a resolvable shape the ID is not formatted, and the method returns
                    // an empty string below.
                    if (context.ConvertInstance<ThreeDimensionalShape>() is ThreeDimensionalShape selectedShape)
                    {
                        // The unassignable ID shows as the unassigned display name rather than as a number.
                        if (ThreeDimensionalShape.UnassignableId == id)
                        {
                            return LmData.Properties.Resources.RES_UnassignedSettingName;
                        }

                        // "00" pads to at least two digits: 3 becomes "03", while 123 stays "123".
                        return $"{id:00}";
                    }
                }

                // Any string request that is not an int property value on a shape yields empty
                // text rather than an error.
                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // 整数型に変換
            if (value is string &&
                typeof(int) == context?.PropertyDescriptor?.PropertyType)
            {
                var strValue = Convert.ToString(value) ?? string.Empty;

                if (!string.IsNullOrEmpty(strValue))
                {
                    if (context.ConvertInstance<ThreeDimensionalShape>() is ThreeDimensionalShape selectedShape)
                    {
                        // The unassigned display name maps back to UnassignableId, so the text
                        // shown for that ID round-trips.
                        if (strValue.CompareOrdinal(LmData.Properties.Resources.RES_UnassignedSettingName))
                        {
                            return ThreeDimensionalShape.UnassignableId;
                        }

                        // Padded text such as "03" parses to 3, matching what ConvertTo writes.
                        if (int.TryParse(strValue, out int returnValue))
                        {
                            return returnValue;
                        }
                    }
                }
            }

            // Empty text, a missing shape and unparsable text all end in the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
