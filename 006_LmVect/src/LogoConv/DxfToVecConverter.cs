using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LmCore.Utility;
using LmVect.LogoConv.Internals;

namespace LmVect.LogoConv
{
    /// <summary>
    /// DXFファイルをVECに変換するクラス
    /// </summary>
    internal class DxfToVecConverter : LogoConverterBase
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

        /// <summary>
        /// DXFファイルの LAYER テーブルにあるレイヤー名の一覧を返します。読めない場合は null。
        /// </summary>
        internal static string[] GetLayerList(string path, Encoding encoding)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            // DXF is a list of group code / value line pairs. A layer name is the value of group
            // code 2 inside a LAYER entry of the TABLES section.
            var lines = File.ReadAllLines(path, encoding).Select(l => l.Trim()).ToArray();
            var layers = new List<string>();
            bool inLayer = false;
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                var code = lines[i];
                var value = lines[i + 1];
                if (code == "0")
                {
                    inLayer = (value == "LAYER");
                }
                else if (inLayer && code == "2" && !layers.Contains(value))
                {
                    layers.Add(value);
                }
            }
            return layers.ToArray();
        }
    }
}
