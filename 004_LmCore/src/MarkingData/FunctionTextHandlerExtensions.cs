/*
 * Extends IFunctionTextHandler with a lookup of the maximum length declared on its Data property,
 * falling back to a default.
 */
using LmData.Properties;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// <see cref="IFunctionTextHandler"/>のヘルパー拡張メソッドクラス.
    /// </summary>
    public static class FunctionTextHandlerExtensions
    {
        /// <summary>
        /// <see cref="DataAttribute.MaxLength"/>情報から、
        /// 変換・置き換えされたデータ上における最大文字数を取得する.
        /// </summary>
        /// <param name="handler"><see cref="IFunctionTextHandler"/></param>
        /// <returns>変換・置き換えデータ上での最大文字数</returns>
        public static int GetMaxDecodedDataLength(this IFunctionTextHandler handler)
        {
            // A null handler skips straight to the default length.
            if (handler != null)
            {
                // nameof yields "Data", so the descriptor is looked up by that property name on
                // the handler.
                var property = PropertyNameHelper.GetPropertyDescriptor(handler, nameof(handler.Data));
                if (property != null)
                {
                    return property.GetMaxLength();
                }
            }
            
            // DataAttributeが無いか、PropertyDescriptorが取得できない場合は既定値.
            return Constants.Default.DefaultStringLength;
        }
    }
}
