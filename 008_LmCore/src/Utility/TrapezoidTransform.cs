/*
 * Corrects keystone distortion in a camera frame. It undistorts the frame with the given remap
 * tables, then warps the four supplied points onto an imageSize square set inside a margin of
 * EXTERIOR_AREA_SIZE on every side. The result is returned as the bytes from ToBytes. The margin
 * keeps the image content that lies just outside the four points visible around the corrected
 * square.
 */
using Cv = OpenCvSharp;

namespace LmCore.Utility
{
    using System.Windows;

    /// <summary>
    /// 台形補正変換に関するユーティリティクラスです。
    /// </summary>
    internal class TrapezoidTransform
    {
        /// <summary>
        /// 変換後の画像で見せかけの補正に利用される外側の領域のサイズ。
        /// </summary>
        public const int EXTERIOR_AREA_SIZE = 50;

        /// <summary>
        /// 変換を実行します。
        /// </summary>
        /// <param name="src"></param>
        /// <param name="map1"></param>
        /// <param name="map2"></param>
        /// <param name="imageSize">正面から捉える視点の画像サイズ。</param>
        /// <param name="points">台形補正結果を決定する4点。ただし左上、右上、左下、右下の順で設定されているものとする。</param>
        /// <returns></returns>
        internal byte[] Transform(Cv.Mat src, Cv.InputArray map1, Cv.InputArray map2, int imageSize, Point[] points)
        {
            if (src == null || map1 == null || map2 == null || points == null)
            {
                return null;
            }

            // points must hold at least four entries, and only the first four are used, in the
            // order left-top, right-top, left-bottom, right-bottom.
            Cv.Point2f[] srcPoints = {
                    new Cv.Point2f((float)points[0].X, (float)points[0].Y),
                    new Cv.Point2f((float)points[1].X, (float)points[1].Y),
                    new Cv.Point2f((float)points[2].X, (float)points[2].Y),
                    new Cv.Point2f((float)points[3].X, (float)points[3].Y),
                };

            // The target corners sit at start and end on each axis. Example: an imageSize of 400
            // puts them at 50 and 450.
            var start = EXTERIOR_AREA_SIZE;
            var end = start + imageSize;

            Cv.Point2f[] dstPoints = {
                    new Cv.Point2f(start,   start),
                    new Cv.Point2f(end,     start),
                    new Cv.Point2f(start,     end),
                    new Cv.Point2f(end,       end),
                };

            // The margin on both sides plus the square: with an imageSize of 400 the output is 500
            // by 500.
            var outputSize = start * 2 + imageSize;

            var outputImageSize = new Cv.Size(outputSize, outputSize);
            // The point arrays are wrapped in InputArray and disposed with the Mats; only the byte
            // array leaves the method.
            using (var remapedImage = CameraImageUtility.Remap(src, map1, map2))
            using (Cv.InputArray inputArraySrc = Cv.InputArray.Create(srcPoints))
            using (Cv.InputArray inputArrayDst = Cv.InputArray.Create(dstPoints))
            using (var transformMat = Cv.Cv2.GetPerspectiveTransform(inputArraySrc, inputArrayDst))
            using (var transformed = remapedImage.WarpPerspective(transformMat, outputImageSize, Cv.InterpolationFlags.Linear))
            {
                return transformed.ToBytes();
            }
        }
    }
}
