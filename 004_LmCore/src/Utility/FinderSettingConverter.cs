/*
 * Sorted-property converter for finder settings that adds no display rules: each property is
 * wrapped as it is.
 */
using System.ComponentModel;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    ///  表示読み取りパラメータ情報の変換クラスです。
    /// </summary>
    public class FinderSettingConverter : SortedPropertyConverter
    {
        /// <summary>
        /// 指定されたオブジェクトの値に対する動的なプロパティ表示を取得します。
        /// </summary>
        /// <param name="value">プロパティの表示情報を取得するときに使用するオブジェクトです。</param>
        /// <param name="properties">指定されたオブジェクトのプロパティコレクションです。</param>
        /// <param name="item">指定されたプロパティです。</param>
        /// <returns>動的プロパティ表示が適用されているプロパティ情報です。</returns>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            // This constructor copies the original descriptor's browsable and read-only state and
            // sets no replacement display name, so the grid shows the property exactly as
            // declared.
            return (new DynamicDisplayDescriptor(item));
        }
    }
}
