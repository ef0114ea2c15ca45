/*
 * Writes the marking file's general setting as a FileSettings element, or returns null when the
 * file has none. One build section over that setting is shared by the six group helpers, which
 * add, in order, the general, trigger, autofocus, pre-marking image check, post-marking image
 * check and former-model compatibility groups. Most entries are looked up directly by definition.
 * The autofocus group is skipped when its enabled property cannot be read. The post-marking image
 * check sends most entries through a resolver chosen from the code-reading processor type and the
 * image inspection type.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;
using System.Xml.Linq;

namespace LmCore.Xml.Builders
{
    /// <summary>
    /// XMLのマーキングファイルの設定の要素を構築するクラスです。
    /// </summary>
    internal class XFileSettingsBuilder : XMarkDataBuilder
    {
        /// <summary>
        /// 構築したXMLの要素を返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        protected override XElement Build()
        {
            var obj = Context.MarkFile.FindGeneralSetting();

            // A missing general setting is not an error: the whole FileSettings element is left
            // out.
            if (obj == null)
                return null;

            // The helpers receive sct and must all be called inside this using block, before the
            // section is disposed.
            using (var sct = BeginBuild(obj))
            {
                var element = Build(XFileSettingsDef.FileSettings);

                element.AddIfNotNullOrEmpty(BuildGeneral(sct));
                element.AddIfNotNullOrEmpty(BuildTrigger(sct));
                // Autofocus and both image check groups are added with AddIfNotNull rather than
                // AddIfNotNullOrEmpty; of the six helpers, only BuildAutofocus can return null.
                element.AddIfNotNull(BuildAutofocus(sct));
                element.AddIfNotNull(BuildImageCheckingBeforeMarking(sct));
                element.AddIfNotNull(BuildImageCheckingAfterMarking(sct));
                element.AddIfNotNullOrEmpty(BuildCompatibilityWithFormerModels(sct));

                return element;
            }
        }

        /// <summary>
        /// XMLの基本設定の要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildGeneral(XMarkDataBuildSection sct)
        {
            var element = Build(XFileSettingsDef.General);

            element.AddIfNotNull(sct.Build(XFileSettingsDef.General_Marking3D));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.General_XMovement));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.General_YMovement));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.General_ZMovement));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.General_RotationMovement));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.General_XAxisMirroring));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.General_YAxisMirroring));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.General_EastAsianCharacters));

            return element;
        }

        /// <summary>
        /// XMLのトリガーの要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildTrigger(XMarkDataBuildSection sct)
        {
            var element = Build(XFileSettingsDef.Trigger);

            element.AddIfNotNull(sct.Build(XFileSettingsDef.Trigger_DelayTime));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.Trigger_TriggerMode));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.Trigger_AllowToStopHalfway));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.Trigger_ScanInterval));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.Trigger_MinimumNumberOfScans));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.Trigger_LimitNumberOfScans));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.Trigger_MaximumNumberOfScans));

            return element;
        }

        /// <summary>
        /// XMLの自動焦点の要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildAutofocus(XMarkDataBuildSection sct)
        {
            // オートフォーカスの設定を持たなければバージョンでの差異のため、nullを返す
            if (!sct.IsReadableProperty(XFileSettingsDef.Autofocus_Enabled))
                return null;

            // Once the enabled property is readable, the two displacement limits are built too,
            // with no separate check on them.
            var element = Build(XFileSettingsDef.Autofocus);

            element.AddIfNotNull(sct.Build(XFileSettingsDef.Autofocus_Enabled));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.Autofocus_UpperLimitOfWorkpieceDisplacement));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.Autofocus_LowerLimitOfWorkpieceDisplacement));

            return element;
        }

        /// <summary>
        /// XMLの印字前画像チェックの要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildImageCheckingBeforeMarking(XMarkDataBuildSection sct)
        {
            // Unlike the post-marking check, every entry here is looked up by definition alone,
            // with no resolver.
            var element = Build(XFileSettingsDef.ImageCheckingBeforeMarking);

            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingBeforeMarking_Enabled));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingBeforeMarking_Model));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingBeforeMarking_TypeNoSetOnPv));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingBeforeMarking_ResponseTimeout));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingBeforeMarking_TimingInSignalInput));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingBeforeMarking_Application));

            return element;
        }

        /// <summary>
        /// XMLの印字後画像チェックの設定の要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildImageCheckingAfterMarking(XMarkDataBuildSection sct)
        {
            // Both the code-reading processor type and the image inspection type are read from the
            // section's GeneralSetting and passed to the resolver. The resolver is used for every
            // entry below except Enabled, Model and Application.
            var setting = sct.GetComponent<GeneralSetting>();
            var type = setting.CodeReadImageProcessorType;
            var inspection = setting.ImageInspectionType;
            var resolver = new XImageCheckingAftDefResolver(type, inspection);
            var element = Build(XFileSettingsDef.ImageCheckingAfterMarking);

            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingAfterMarking_Enabled));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingAfterMarking_Model));
            // Response timeout and timing go through the resolver with the default required value;
            // the type number and the six check entries below pass required: false.
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_TypeNoSetOnPv, required: false));
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_ResponseTimeout));
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_TimingInSignalInput));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.ImageCheckingAfterMarking_Application));

            // The four entries from here are resolver-based check details, and all are optional.
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_ObjectNoToCheck, required: false));
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_CdrCheckerNoSetOnPv, required: false));
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_CheckHumanReadableText, required: false));
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv, required: false));

            // The last two entries, for the 2D part of a composite code, are likewise
            // resolver-based and optional.
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_CheckHumanReadableTextOfCompositeCode2DPart, required: false));
            element.AddIfNotNull(sct.Build(resolver, XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv2D, required: false));

            return element;
        }

        /// <summary>
        /// XMLの旧機種との互換性の要素を構築して返します。
        /// </summary>
        /// <returns>構築したXMLの要素</returns>
        private XElement BuildCompatibilityWithFormerModels(XMarkDataBuildSection sct)
        {
            // The four compatibility entries are plain definition lookups with no resolver,
            // written in the order shown.
            var element = Build(XFileSettingsDef.CompatibilityWithFormerModels);

            element.AddIfNotNull(sct.Build(XFileSettingsDef.CompatibilityWithFormerModels_ApplyFormerOffsetOrder));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.CompatibilityWithFormerModels_ProportionalType));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.CompatibilityWithFormerModels_CodeMarkingDirection));
            element.AddIfNotNull(sct.Build(XFileSettingsDef.CompatibilityWithFormerModels_CodeSkipMarking2D));

            return element;
        }
    }
}
