/*
 * Shows enum values through the enum display-name converter but reports no standard values, so the
 * property grid offers no drop-down list of choices for the property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// 列挙体から文字列リソース変換、変更不可
    /// </summary>
    public class ReadOnlyEnumTextConverter : EnumDisplayNameConverter
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public ReadOnlyEnumTextConverter()
        {
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        public ReadOnlyEnumTextConverter(Type type)
            : base(type)
        {
        }

        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
