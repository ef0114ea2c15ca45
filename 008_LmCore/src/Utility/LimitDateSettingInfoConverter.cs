/*
 * Per-property descriptor hook for LimitDateAuxTextInfo. Any other object gets null. While Unit is
 * EndOfMonth, DisplayDigit gets a descriptor built from its browsability and a true flag; every
 * other case gets the plain descriptor.
 */
using LmCore.Conversion;
using LmCore.MarkingData;

using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// パラメタシートの有効限界日時付加文字列のパラメータのコンバータ
    /// </summary>
    internal sealed class LimitDateSettingInfoConverter
        : SortedPropertyConverter
    {
        /// <inheritdoc />
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, System.ComponentModel.PropertyDescriptorCollection properties, System.ComponentModel.PropertyDescriptor item)
        {
            // ハンドル可能な型でなければ戻る
            if (!(value is LimitDateAuxTextInfo info)) return null;
            // Only DisplayDigit depends on another property's value, so every other name takes the
            // default branch.
            switch (item.Name)
            {
                case nameof(LimitDateAuxTextInfo.DisplayDigit):
                    var isEndOfMonth = DateParts.EndOfMonth == info.Unit;
                    if (isEndOfMonth) return new DynamicDisplayDescriptor(item, item.IsBrowsable, true);
                    return new DynamicDisplayDescriptor(item);
                default:
                    return new DynamicDisplayDescriptor(item);
            }
        }
    }
}
