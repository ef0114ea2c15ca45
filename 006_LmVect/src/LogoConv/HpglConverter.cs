/*
 * Converts an HPGL file by filling the shared parameters plus hatch direction and pitch, then
 * running ConvertCore inside a lock on isLocked. The image fields of the new, zeroed TMcParm stay
 * at 0.
 */
using LmCore.Utility;
using LmVect.LogoConv.Internals;

namespace LmVect.LogoConv
{
    /// <summary>
    /// HPGLファイルをVECに変換するクラス
    /// </summary>
    internal class HpglConverter : LogoConverterBase
    {
        internal override MultiCnvResult Convert(VecConvertParameter cnvParam)
        {
            var mcParm = new TMcParm();
            this.SetCommonParam(ref mcParm.common, cnvParam);
            mcParm.hatchWay = MultiCnvEnumConverter.Convert(cnvParam.FillDirection);
            mcParm.hatchPitch = cnvParam.FillPitch;
            lock (isLocked)
            {
                return ConvertCore(cnvParam, mcParm);
            }
        }
    }
}
