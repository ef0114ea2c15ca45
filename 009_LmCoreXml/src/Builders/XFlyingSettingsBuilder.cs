/*
 * Writes the marking file's flying setting as a FlyingSettings element containing one per-file
 * group, or returns null when the file has no flying setting. The group holds five entries built
 * from one section over that setting: workpiece spacing, line speed, the two boundaries and
 * overrun correction, in that order.
 */
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders
{
    /// <summary>
    /// XMLの動的設定の要素を構築するクラスです。
    /// </summary>
    internal class XFlyingSettingsBuilder : XMarkDataBuilder
    {
        /// <summary>
        /// 構築したXMLの要素を返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        protected override XElement Build()
        {
            var obj = Context.MarkFile.FlyingSetting;

            // A null flying setting skips the element entirely rather than writing an empty one.
            if (obj == null)
                return null;

            // The section stays open while the per-file group is built and is disposed after the
            // element is returned.
            using (var sct = BeginBuild(obj))
            {
                var element = Build(XFlyingSettingsDef.FlyingSettings);

                element.AddIfNotNullOrEmpty(BuildOnTheFlySettingsForOneFile(sct));

                return element;
            }
        }

        /// <summary>
        /// XMLのファイル毎の動的設定の要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildOnTheFlySettingsForOneFile(XMarkDataBuildSection sct)
        {
            var element = Build(XFlyingSettingsDef.FlyingSettingsForOneFile);

            element.AddIfNotNull(sct.Build(XFlyingSettingsDef.FlyingSettingsForOneFile_WorkpieceSpacing));
            element.AddIfNotNull(sct.Build(XFlyingSettingsDef.FlyingSettingsForOneFile_LineSpeed));
            element.AddIfNotNull(sct.Build(XFlyingSettingsDef.FlyingSettingsForOneFile_WorkpieceReferenceBoundary));
            element.AddIfNotNull(sct.Build(XFlyingSettingsDef.FlyingSettingsForOneFile_LasingStartBoundary));
            element.AddIfNotNull(sct.Build(XFlyingSettingsDef.FlyingSettingsForOneFile_OverrunCorrection));

            return element;
        }
    }
}
