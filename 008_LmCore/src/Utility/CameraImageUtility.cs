/*
 * Helpers for camera image geometry: a square crop rectangle kept inside the image, and the two
 * steps of lens undistortion with OpenCV. InitUndistortRectifyMap builds a pair of remap tables
 * from the camera matrix and distortion coefficients, and Remap applies such tables to a frame.
 * The transform classes in this namespace call Remap with the maps passed to them before their own
 * processing. Both methods return new Mat objects that the caller must dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

using Cv = OpenCvSharp;

namespace LmCore.Utility
{
    /// <summary>
    /// カメラ画像処理に関するユーティリティクラスです。
    /// </summary>
    public static class CameraImageUtility
    {
        /// <summary>
        /// クロッピングの領域を示す Int32Rect を生成して返します。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="range"></param>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        /// <returns></returns>
        public static Int32Rect CreateCroppingRect(int x, int y, int range, int maxWidth, int maxHeight)
        {
            // Each axis is corrected on its own, and the rectangle is always 2 * range wide and
            // tall. Example: x = 100, range = 30 and maxWidth = 640 give origin 70 and width 60.
            var originX = GetCorrectedOrigin(x, range, maxWidth);
            var originY = GetCorrectedOrigin(y, range, maxHeight);
            var range2 = range * 2;
            return new Int32Rect(originX, originY, range2, range2);
        }

        /// <summary>
        /// 原点を修正した座標値を返します。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="range"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        private static int GetCorrectedOrigin(int value, int range, int maxValue)
        {
            // Three cases. If the window fits, it is centred on value. If it runs past the low
            // edge, it is pinned to 0. Otherwise it runs past the high edge and is pinned to end
            // at maxValue. Example with range 30 and max 640: value 10 gives 0, and value 630
            // gives 580.
            if (value - range >= 0 && value + range <= maxValue)
            {
                return value - range;
            }
            else if (value - range < 0)
            {
                return 0;
            }
            else
            {
                return maxValue - range * 2;
            }
        }

        /// <summary>
        /// 転送テーブルを作成します。
        /// </summary>
        /// <param name="cameraMat"></param>
        /// <param name="coeff"></param>
        /// <param name="srcWidth"></param>
        /// <param name="srcHeight"></param>
        internal static Tuple<Cv.Mat, Cv.Mat> InitUndistortRectifyMap(
            Cv.InputArray cameraMat,
            Cv.InputArray coeff,
            double srcWidth,
            double srcHeight)
        {
            if (cameraMat == null || coeff == null)
            {
                return null;
            }

            var imageSize = new Cv.Size(LmData.Properties.Constants.Default.UndistortedImageWidth,
                                        LmData.Properties.Constants.Default.UndistortedImageHeight);
            using (var rectify = new Cv.Mat())
            using (var cameraMatrix = new Cv.Mat())
            {
                // Works on a copy so the caller's matrix stays unchanged. The copy becomes the new
                // camera matrix for the output size.
                cameraMat.CopyTo(cameraMatrix);
                // Scales the principal point (cx at row 0, column 2; cy at row 1, column 2) by the
                // ratio of output size to source size. An int divided by a double gives a
                // fractional ratio. Example: cx 320 with a source width of 640 and an output width
                // of 1280 becomes 640.
                var principalPointX = cameraMatrix.Get<double>(0, 2) * (imageSize.Width / srcWidth);
                var principalPointY = cameraMatrix.Get<double>(1, 2) * (imageSize.Height / srcHeight);
                cameraMatrix.Set<double>(0, 2, principalPointX);
                cameraMatrix.Set<double>(1, 2, principalPointY);
                var map1 = new Cv.Mat();
                var map2 = new Cv.Mat();
                // OpenCV treats the empty rectify Mat as the identity, so only distortion is
                // removed and the result is scaled to imageSize. CV_32FC1 gives separate x and y
                // float maps.
                Cv.Cv2.InitUndistortRectifyMap(cameraMat, coeff, rectify, cameraMatrix, imageSize, Cv.MatType.CV_32FC1, map1, map2);
                // map1 and map2 outlive the using block and must be disposed by the caller.
                return Tuple.Create(map1, map2);
            }
        }

        /// <summary>
        /// 画像の再配置を行います。
        /// </summary>
        /// <param name="src"></param>
        /// <param name="map1"></param>
        /// <param name="map2"></param>
        /// <returns></returns>
        internal static Cv.Mat Remap(
            Cv.Mat src,
            Cv.InputArray map1,
            Cv.InputArray map2)
        {
            var dst = new Cv.Mat();
            // Uses bilinear interpolation. dst takes the size of the maps, and the caller owns it.
            Cv.Cv2.Remap(src, dst, map1, map2, Cv.InterpolationFlags.Linear);
            return dst;
        }
    }
}
