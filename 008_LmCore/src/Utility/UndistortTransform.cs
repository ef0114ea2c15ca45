/*
 * Removes lens distortion from a frame by remapping it with tables supplied by the caller, and
 * returns the result as the bytes from ToBytes, or null when any input is null.
 */
using Cv = OpenCvSharp;

namespace LmCore.Utility
{
    /// <summary>
    /// 歪み補正変換に関するユーティリティクラスです。
    /// </summary>
    public class UndistortTransform
    {
        /// <summary>
        /// UndistortTransformクラスのインスタンスを初期化します。
        /// </summary>
        public UndistortTransform()
        {
        }

        /// <summary>
        /// 変換を実行します。
        /// </summary>
        /// <param name="src"></param>
        /// <param name="map1"></param>
        /// <param name="map2"></param>
        /// <returns>変換結果。</returns>
        internal byte[] Transform(Cv.Mat src, Cv.InputArray map1, Cv.InputArray map2)
        {
            if (src == null || map1 == null || map2 == null)
            {
                return null;
            }

            // The remapped Mat is disposed once its bytes have been taken.
            using (var remapedImage = CameraImageUtility.Remap(src, map1, map2))
            {
                return remapedImage.ToBytes();
            }
        }
    }
}
