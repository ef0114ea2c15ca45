/*
 * Writes the external offset setting held in Parameter as an ExternalOffsets element. The element
 * holds the input method and, for the low 10, 8 or 4 bit usages, a list of offset entries. Build
 * rejects any other parameter with NotImplementedException. Each OffsetAdjustSetting that still
 * has its initial value is skipped before a build section is opened for it.
 */
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;
using System;
using System.Xml.Linq;

namespace LmCore.Xml.Builders
{
    /// <summary>
    /// XMLの外部からのオフセットの印加の要素を構築するクラスです。
    /// </summary>
    internal class XExternalOffsetsBuilder : XMarkDataBuilder
    {
        /// <summary>
        /// 構築したXMLの要素を返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        protected override XElement Build()
        {
            switch (Parameter)
            {
                // Parameter is the only input; no other setting type is handled.
                case ExternalOffsetSetting setting: return Build(setting);
            }
                
            // Also thrown when Parameter is null, because null matches no type pattern.
            throw new NotImplementedException("構築対象の設定が指定されていません。");
        }

        /// <summary>
        /// XMLの外部からのオフセットの印加の要素を構築して返します。
        /// </summary>
        /// <param name="setting">外部オフセット設定</param>
        /// <returns>構築したXMLの要素</returns>
        private XElement Build(ExternalOffsetSetting setting)
        {
            using (var sct = BeginBuild(setting))
            {
                // The list is built before the outer element but added after the input method, so
                // the output order is input method first, then the list.
                var element = BuildOffsetList(setting);
                var result = Build(XFunctionSettingsDef.ExternalOffsets);

                result.AddIfNotNull(sct.Build(XFunctionSettingsDef.ExternalOffsets_InputMethod));
                result.AddIfNotNullOrEmpty(element);

                return result;
            }
        }

        /// <summary>
        /// XMLのオフセット印加の各設定の要素を構築して返します。
        /// </summary>
        /// <param name="setting">外部オフセット設定</param>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildOffsetList(ExternalOffsetSetting setting)
        {
            // Only the three low-bit usages produce a list; any other usage value returns null, so
            // no list is added.
            switch (setting.Usage)
            {
                case ExternalOffsetUsage.LOW10BIT:
                case ExternalOffsetUsage.LOW8BIT:
                case ExternalOffsetUsage.LOW4BIT:
                    var list = Build(XFunctionSettingsDef.ExternalOffsetList);

                    // BuildOffset returns null for entries still at their initial value, so the
                    // list holds only entries that were set.
                    foreach (var offset in setting.OffsetSettings)
                        list.AddIfNotNullOrEmpty(BuildOffset(offset));

                    return list;
                default: return null;
            }
        }

        /// <summary>
        /// XML のオフセット印加の設定の要素を構築して返します。
        /// </summary>
        /// <param name="setting">オフセット印加の設定</param>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildOffset(OffsetAdjustSetting setting)
        {
            // The initial-value check runs before BeginBuild, so skipped entries never open a
            // section.
            if (setting.IsInitializeValue())
                return null;

            using (var sct = BeginBuild(setting))
            {
                var element = Build(XFunctionSettingsDef.ExternalOffset);

                // The id is taken straight from OffsetValue through Build rather than through the
                // section, while the movement and laser power entries are looked up by definition
                // via sct.
                element.AddIfNotNull(Build(XFunctionSettingsDef.ExternalOffset_Id, value: setting.OffsetValue));
                element.AddIfNotNull(sct.Build(XFunctionSettingsDef.ExternalOffset_XMovement));
                element.AddIfNotNull(sct.Build(XFunctionSettingsDef.ExternalOffset_YMovement));
                element.AddIfNotNull(sct.Build(XFunctionSettingsDef.ExternalOffset_RotationMovement));
                element.AddIfNotNull(sct.Build(XFunctionSettingsDef.ExternalOffset_LaserPowerCorrection));

                return element;
            }
        }
    }
}
