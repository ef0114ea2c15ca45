/*
 * Static helpers that create WPF bitmap images from a URI or a byte buffer, and save a bitmap to
 * disk as JPEG. Both creators freeze their image before returning it, which makes it read-only and
 * usable from threads other than the one that created it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Threading;

using LmCore.Utility;

using Livet;

namespace Navi.Utilities
{
    /// <summary>
    /// リソース ヘルパークラスです。
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// 指定された URI から画像を生成します。
        /// </summary>
        /// <param name="uriSource">URI。</param>
        /// <returns>生成した画像データ。</returns>
        public static System.Windows.Media.ImageSource CreateImage(Uri uriSource)
        {
            var bitmap = new System.Windows.Media.Imaging.BitmapImage(uriSource);
            bitmap.Freeze(); // UI のスレッド間で共有可能に
            return bitmap;
        }

        /// <summary>
        /// 指定されたバッファから画像を生成します。
        /// </summary>
        /// <param name="buffer">バッファ。</param>
        /// <returns>生成した画像データ。</returns>
        public static System.Windows.Media.Imaging.BitmapImage CreateBitmap(byte[] buffer)
        {
            using (var memoeyStream = new MemoryStream(buffer))
            {
                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad makes EndInit decode the whole image at once. The memory stream can then
                // be disposed when the using block exits, and the image stays valid.
                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memoeyStream;
                bitmapImage.EndInit();
                bitmapImage.Freeze(); // UI のスレッド間で共有可能に
                return bitmapImage;
            }
        }

        /// <summary>
        /// ビットマップを指定されたファイル パスに保存します。
        /// </summary>
        /// <param name="bitmap">ビットマップ。</param>
        /// <param name="filePath">ファイル パス。</param>
        public static void SaveBitmap(System.Windows.Media.Imaging.BitmapSource bitmap, string filePath)
        {
            // FileMode.Create overwrites an existing file, and FileShare.None keeps other openers
            // out while the encoder writes. The output is always JPEG, whatever extension filePath
            // has.
            using (var fileStream = WinFileSystemHelper.CreateFileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                var encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
                encoder.Save(fileStream);
            }
        }
    }
}
