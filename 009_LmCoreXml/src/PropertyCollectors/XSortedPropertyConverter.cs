/*
 * Forces one property per component type to be browsable, for components whose TypeConverter type
 * is named SortedPropertyConverter. ResolveDescriptor picks the rule set by the component's
 * runtime type, with one overload each for MarkingFile, LookupListItem, OffsetAdjustSetting and
 * PointRadiationElement. Any other component, and any property name without a rule, gets its
 * descriptor back unchanged.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.MarkingData;

    using System.ComponentModel;

    /// <summary>
    /// SortedPropertyの動的プロパティ抑制クラス
    /// </summary>
    internal class XSortedPropertyConverter : LmCore.Xml.PropertyCollectors.Core.XPropertyCollector
    {
        /// <summary>
        /// プロパティ記述子をコンテキスト情報に応じて変換する
        /// </summary>
        /// <param name="component">記述子の元となっているコンポーネント</param>
        /// <param name="descriptor">オリジナルのプロパティ記述子</param>
        /// <returns>コンテキスト情報を反映したプロパティ記述子</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            // The type switch takes the first matching case, so a component that matches several
            // of these types is judged only by the earliest one.
            switch (component)
            {
                case MarkingFile c: browsable = this.ResolveBrowsable(c, descriptor); break;
                case LookupListItem c: browsable = this.ResolveBrowsable(c, descriptor); break;
                case OffsetAdjustSetting c: browsable = this.ResolveBrowsable(c, descriptor); break;
                case PointRadiationElement c: browsable = this.ResolveBrowsable(c, descriptor); break;
                default: break;
            }

            // A true result yields a new browsable descriptor, which the base loop adds whether or
            // not the converter lists the name, as long as the function-limit checks pass.
            // Example: a MarkingFile's Name descriptor becomes CreateDescriptor(descriptor, true)
            // and is included.
            if (browsable.HasValue)
            {
                return this.CreateDescriptor(descriptor, browsable.Value);
            }

            return base.ResolveDescriptor(component, descriptor);
        }

        /// <summary>
        /// MarkingFileのBrowsable属性を解決する
        /// </summary>
        /// <param name="c">MarkingFile</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(MarkingFile c, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // Only Name has a rule, and every other MarkingFile property returns null.
                case nameof(MarkingFile.Name):
                    browsable = true;
                    break;
            }

            return browsable;
        }

        /// <summary>
        /// LookupListItemのBrowsable属性を解決する
        /// </summary>
        /// <param name="c">LookupListItem</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(LookupListItem c, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // ID is the only LookupListItem property with a rule.
                case nameof(LookupListItem.ID):
                    browsable = true;
                    break;
            }

            return browsable;
        }

        /// <summary>
        /// OffsetAdjustSettingのBrowsable属性を解決する
        /// </summary>
        /// <param name="c">OffsetAdjustSetting</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(OffsetAdjustSetting c, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // OffsetValue is the only OffsetAdjustSetting property with a rule.
                case nameof(OffsetAdjustSetting.OffsetValue):
                    browsable = true;
                    break;
            }

            return browsable;
        }

        /// <summary>
        /// PointRaditionElementのBrowsable属性を解決する
        /// </summary>
        /// <param name="c">PointRaditionElement</param>
        /// <param name="descriptor">プロパティ記述子</param>
        /// <returns>指定プロパティが動的なBrowsable属性を持つ場合はBrowsable指定値を返す。それ以外はnullを返す</returns>
        private bool? ResolveBrowsable(PointRadiationElement c, PropertyDescriptor descriptor)
        {
            bool? browsable = null;

            switch (descriptor.Name)
            {
                // ID is the only PointRadiationElement property with a rule.
                case nameof(PointRadiationElement.ID):
                    browsable = true;
                    break;
            }

            return browsable;
        }
    }
}
