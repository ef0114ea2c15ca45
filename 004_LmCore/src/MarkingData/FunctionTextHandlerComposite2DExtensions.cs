/*
 * Gives composite 2D text handlers a maximum decoded data length by reading the max length
 * declared on the handler's "CompositeData" property descriptor, and falls back to a default
 * constant when either the handler or that descriptor is null.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    public static class FunctionTextHandlerComposite2DExtensions
    {
        /// <summary>
        /// 複合テキスト２次元の文字列長の最大長を得る
        /// </summary>
        /// <param name="handler">[in] 複合テキスト2次元ハンドラ</param>
        /// <returns> 複合テキスト2次元オブジェクトの文字列長の最大値。
        /// objがnullの場合、ファンクションテキストハンドラの初期値未取得時の文字列長の最大値</returns>
        public static int GetMaxCompositeDecodedDataLength(this IFunctionTextHandlerComposite2D handler)
        {
            if (handler != null)
            {
                PropertyDescriptor prodescGroup = handler.GetPropertyDescriptor("CompositeData");
                if (prodescGroup != null)
                {
                    return prodescGroup.GetMaxLength();
                }
            }
            // Shared fallback for both the null handler case and the missing descriptor case.
            return Constants.Default.DefaultStringLength;
        }
    }
}
