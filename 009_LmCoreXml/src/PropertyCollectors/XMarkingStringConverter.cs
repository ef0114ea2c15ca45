/*
 * Serves components whose TypeConverter type is named MarkingStringConverter, and leaves every
 * descriptor as the base class gives it.
 */
namespace LmCore.Xml.PropertyCollectors
{
    using LmCore.Xml.PropertyCollectors.Core;
    using System.ComponentModel;

    /// <summary>
    /// マーキング文字列の動的プロパティ抑制クラス
    /// </summary>
    internal class XMarkingStringConverter : XPropertyCollector
    {
        /// <summary>
        /// プロパティ記述子をコンテキスト情報に応じて変換する
        /// </summary>
        /// <param name="component">記述子の元となっているコンポーネント</param>
        /// <param name="descriptor">オリジナルのプロパティ記述子</param>
        /// <returns>コンテキスト情報を反映したプロパティ記述子</returns>
        protected override PropertyDescriptor ResolveDescriptor(object component, PropertyDescriptor descriptor)
        {
            // Unchanged descriptors survive only if the converter lists them, whatever their
            // IsBrowsable value is.
            return base.ResolveDescriptor(component, descriptor);
        }
    }
}
