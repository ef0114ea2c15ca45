using System.Windows.Media;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// <see cref="DrawingVisual"/> の拡張メソッドを提供します。
    /// </summary>
    internal static class DrawingVisualExtensionMethods
    {
        /// <summary>
        /// 描画用のコンテキストを開きます。
        /// </summary>
        /// <param name="drawVisual">描画先の <see cref="DrawingVisual"/>。</param>
        /// <returns>描画用のコンテキスト。<paramref name="drawVisual"/> が null の場合は null。</returns>
        internal static IDrawingContext Open(this DrawingVisual drawVisual)
        {
            // Returns null instead of throwing; a using block accepts null, but any draw call on
            // the result would throw.
            if (null == drawVisual)
            {
                return null;
            }

            // RenderOpen discards the visual's previous content, so each Open starts from an empty
            // drawing.
            return new WrappedDrawingContext(drawVisual.RenderOpen());
        }
    }
}
