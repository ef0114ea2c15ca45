/*
 * Checks whether a WPF Size can serve as image bounds.
 */
using System.Windows;

namespace LmCore.Utility {
    /// <summary>
    /// ImageヘルパークラスImageに関連するなにかしらの機能
    /// をここに定義する
    /// </summary>
    public static class ImageHelper {

        /// <summary>
        /// 有効な画像サイズかを判定する
        /// 有効な画像サイズ = 1以上であること、かつ、数値として正常
        /// </summary>
        /// <param name="size"></param>
        /// <returns>有効な画像サイズならばtrue</returns>
        public static bool BoundsAreValid(Size size) {
            var height = size.Height;
            var width = size.Width;

            // Both sides must pass IsValid and be at least 1.0; for example, 1 x 1 passes and 0.5
            // x 100 fails.
            return
                DoubleOperations.IsValid(height) &&
                DoubleOperations.IsValid(width) &&
                height >= 1.0 &&
                width >= 1.0;
        }
    }
}
