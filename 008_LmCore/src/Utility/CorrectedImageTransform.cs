/*
 * Produces a square, straightened image from a camera frame. The frame is first undistorted with
 * the given remap tables. The quadrilateral given by the four corners of a MappingInfo is then
 * warped onto an imageSize by imageSize square, and the result is returned as the bytes from
 * ToBytes. Any null input gives null.
 */
using Cv = OpenCvSharp;

namespace LmCore.Utility
{
    /// <summary>
    /// 補正画像変換に関するユーティリティクラスです。
    /// </summary>
    internal class CorrectedImageTransform
    {
        /// <summary>
        /// 変換を実行します。
        /// </summary>
        /// <param name="src"></param>
        /// <param name="map1"></param>
        /// <param name="map2"></param>
        /// <param name="imageSize">変換後の画像サイズ。</param>
        /// <param name="mappingInfo">変換に必要な座標。</param>
        /// <returns></returns>
        internal byte[] Transform(Cv.Mat src, Cv.InputArray map1, Cv.InputArray map2, int imageSize, MappingInfo mappingInfo)
        {
            if (src == null || map1 == null || map2 == null || mappingInfo == null)
            {
                return null;
            }

            // The corner order must match dstPoints: left-top, right-top, left-bottom and
            // right-bottom go to (0,0), (imageSize,0), (0,imageSize) and (imageSize,imageSize).
            var srcPoints = new Cv.Point2f[] {
                    new Cv.Point(mappingInfo.LeftTop.X,     mappingInfo.LeftTop.Y),
                    new Cv.Point(mappingInfo.RightTop.X,    mappingInfo.RightTop.Y),
                    new Cv.Point(mappingInfo.LeftBottom.X,  mappingInfo.LeftBottom.Y),
                    new Cv.Point(mappingInfo.RightBottom.X, mappingInfo.RightBottom.Y),
                };

            var dstPoints = new Cv.Point2f[] {
                    new Cv.Point(0,         0),
                    new Cv.Point(imageSize, 0),
                    new Cv.Point(0,         imageSize),
                    new Cv.Point(imageSize, imageSize),
                };

            // Every intermediate Mat is disposed here; only the byte array leaves the method.
            using (var remapedImage = CameraImageUtility.Remap(src, map1, map2))
            using (var transformMat = Cv.Cv2.GetPerspectiveTransform(srcPoints, dstPoints))
            using (var transformed = remapedImage.WarpPerspective(transformMat, new Cv.Size(imageSize, imageSize), Cv.InterpolationFlags.Linear))
            {
                return transformed.ToBytes();
            }
        }
    }
}
