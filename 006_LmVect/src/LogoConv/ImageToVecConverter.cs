/*
 * Converts a bitmap or JPEG the same way as HPGL, but also fills the image fields: input mode,
 * resolution, threshold, and the invert and antialias flags.
 */
using LmCore.Utility;
using LmVect.LogoConv.Internals;

namespace LmVect.LogoConv
{
    /// <summary>
    /// ビットマップ・JPEGファイルをVECに変換するクラス
    /// </summary>
    internal class ImageToVecConverter : LogoConverterBase
    {
        internal override MultiCnvResult Convert(VecConvertParameter cnvParam)
        {
            var mcParm = new TMcParm();
            this.SetCommonParam(ref mcParm.common, cnvParam);
            mcParm.hatchWay = MultiCnvEnumConverter.Convert(cnvParam.FillDirection);
            mcParm.hatchPitch = cnvParam.FillPitch;
            mcParm.imageType = MultiCnvEnumConverter.Convert(cnvParam.InputMode);
            // The native struct holds these flags as int, so true is sent as 1 and false as 0.
            mcParm.invert = cnvParam.Invert ? 1 : 0;
            mcParm.antialias = cnvParam.Antialias ? 1 : 0;
            mcParm.resolution = cnvParam.Resolution;
            mcParm.threshold = cnvParam.Threshold;
            lock (isLocked)
            {
                return ConvertCore(cnvParam, mcParm);
            }
        }
    }
}
