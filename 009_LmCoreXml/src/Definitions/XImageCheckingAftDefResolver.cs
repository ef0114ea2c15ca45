/*
 * Builds the property definitions for image checking after marking, chosen by image processor and
 * inspection type, and hands them to the base resolver as a factory delegate. CreateDefs picks one
 * of four iterator methods. Each iterator yields pairs made by Create from shared XFileSettingsDef
 * entries. CreateDefs turns the pairs into a dictionary keyed by the first element's XmlName, with
 * the second element as the value. ABR10 and ABR30 get an empty dictionary, and any other
 * processor or combination throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public class XImageCheckingAftDefResolver : XDefResolver
    {
        /// <summary>
        /// The arguments are captured in a lambda rather than used here, so an unsupported
        /// combination throws when the base class invokes the delegate.
        /// </summary>
        public XImageCheckingAftDefResolver(ImageProcessorType processorType, ImageInspectionType inspectionType) : base(() => CreateDefs(processorType, inspectionType))
        {
        }

        private static IDictionary<string, XPropertyDef> CreateDefs(ImageProcessorType processorType, ImageInspectionType inspectionType)
        {
            switch (processorType)
            {
                // PV-230の場合。
                case ImageProcessorType.PV230:
                    switch (inspectionType)
                    {
                        case ImageInspectionType.CodeRead:
                            // ToDictionary throws ArgumentException if two pairs share an XmlName,
                            // so each iterator must yield distinct keys; CodeRead yields nine
                            // pairs and therefore nine entries.
                            return CreateForPV230_CodeRead().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                        case ImageInspectionType.CharacterRead:
                            return CreateForPV230_CharacterRead().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                        case ImageInspectionType.CaptureAndInspect:
                            return CreateForPV230_CaptureAndInspect().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                    }

                    // Reached for any inspection type other than the three above; for example, a
                    // PV230 request with an unhandled type falls through to the exception below.
                    break;
                case ImageProcessorType.DataMan:
                    switch (inspectionType)
                    {
                        case ImageInspectionType.CodeRead:
                            return CreateForDataMan_CodeRead().ToDictionary(i => i.Item1.XmlName, i => i.Item2);
                    }
                    // DataMan handles only CodeRead, so any other inspection type breaks out here
                    // and throws.
                    break;
                case ImageProcessorType.ABR10:
                case ImageProcessorType.ABR30:
                    // Both models return an empty dictionary whatever the inspection type, so they
                    // are accepted but define no properties, unlike unlisted models, which throw.
                    return new Dictionary<string, XPropertyDef>();
            }

            throw new NotSupportedException("指定した機種はサポートしていません。");
        }
        private static IEnumerable<(XPropertyDef machineDef, XPropertyDef xmlDef)> CreateForPV230_CodeRead()
        {
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_TypeNoSetOnPv);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_ResponseTimeout);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_ObjectNoToCheck);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_CdrCheckerNoSetOnPv);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_CheckHumanReadableText);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv,
                "HumanReadableCharacterCheckerNo"); // [意図的リネーム]旧属性は機種依存文字判定番号アイテム番号設定のみなのでアイテム番号設定を共通という意味で。
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_CheckHumanReadableTextOfCompositeCode2DPart);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv2D);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_TimingInSignalInput);
        }

        private static IEnumerable<(XPropertyDef machineDef, XPropertyDef xmlDef)> CreateForPV230_CharacterRead()
        {
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_TypeNoSetOnPv);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_ResponseTimeout);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_ObjectNoToCheck);
            // The same OcrCheckerNoSetOnPv definition gets a different name than in
            // CreateForPV230_CodeRead, so its name depends on the inspection type.
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv,
                "CodeOrCharacterObjectCheckerNo"); // [意図的リネーム]コードOrキャラクタ確認実行機能で使用する番号のみなので共通とわかるように。
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_TimingInSignalInput);
        }

        private static IEnumerable<(XPropertyDef machineDef, XPropertyDef xmlDef)> CreateForPV230_CaptureAndInspect()
        {
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_TypeNoSetOnPv);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_ResponseTimeout);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_TimingInSignalInput);
        }

        private static IEnumerable<(XPropertyDef machineDef, XPropertyDef xmlDef)> CreateForDataMan_CodeRead()
        {
            // Unlike the PV230 lists, no TypeNoSetOnPv entry is yielded, so a DataMan dictionary
            // has three entries.
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_ResponseTimeout);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_ObjectNoToCheck);
            yield return Create(XFileSettingsDef.ImageCheckingAfterMarking_TimingInSignalInput);
        }
    }
}
