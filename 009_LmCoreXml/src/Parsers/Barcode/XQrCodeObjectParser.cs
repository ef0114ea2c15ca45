/*
 * Reads a QR code object from an XML element and writes each setting onto the QRCodeObject held by
 * the base parser. ParseCategories loads the six category elements in their defined order and
 * validates them. It then hands each category to a parse method; a category that is absent comes
 * back as null, and its method returns at once. Each category method repeats the same pattern on
 * its own children: load them in schema order, validate, then set the values. The set order often
 * differs from the load order, and RefreshPropertyDescriptors calls split the settings into
 * groups. Quiet zone fill is rejected unless the object already reports its light module as
 * enabled.
 */
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Barcode;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers.Barcode
{
    /// <summary>
    /// Covers only the QR code variant; the general and position/rotation categories go through the
    /// inherited ParseGeneral and ParsePositionRotation.
    /// </summary>
    internal class XQrCodeObjectParser : XBarcodeObjectParser
    {
        #region XMarkDataParser 抽象メソッド

        /// <summary>
        /// Category order matters beyond loading. Module is parsed before QuietZoneFill, so the
        /// light-module check in ParseQuietZoneFill sees whatever Module parsing has already set on
        /// the object.
        /// </summary>
        protected override void ParseCategories(XElement element)
        {
            ParsingElementLoader loader = new(element);

            // XML定義ファイルに定義された子要素の順序と一致していること。
            loader.Load(XMarkObjectDef.General);
            loader.Load(XBarcodeObjectDef.Code);
            loader.Load(XBarcodeObjectDef.Module);
            loader.Load(XBarcodeObjectDef.QuietZoneFill);
            loader.Load(XMarkObjectDef.PositionRotation);
            loader.Load(XBarcodeObjectDef.HumanReadableText);
            // No value is written to the object before this call; validation covers the whole
            // category set first.
            loader.ValidateElements();

            // The indexer yields null for a category not present in the XML. The category methods
            // in this class check for null and return, so a missing category leaves the object's
            // current values untouched.
            ParseGeneral(loader[XMarkObjectDef.General]);
            ParseCode(loader[XBarcodeObjectDef.Code]);
            ParseModule(loader[XBarcodeObjectDef.Module]);
            ParseQuietZoneFill(loader[XBarcodeObjectDef.QuietZoneFill]);
            ParsePositionRotation(loader[XMarkObjectDef.PositionRotation]);
            ParseHumanReadableText(loader[XBarcodeObjectDef.HumanReadableText]);
        }

        #endregion

        #region 「バーコード項目」解析メソッド

        private void ParseCode(XElement? element)
        {
            // A missing Code category is not an error; nothing in the code settings is written.
            if (element is null) return;

            ParsingElementLoader loader = new(element);

            // XML定義ファイルに定義された子要素の順序と一致していること。
            loader.Load(XQrCodeObjectDef.Code_CodeData);
            loader.Load(XQrCodeObjectDef.Code_Standard);
            loader.Load(XQrCodeObjectDef.Code_Model);
            loader.Load(XQrCodeObjectDef.Code_ModeQr);
            loader.Load(XQrCodeObjectDef.Code_ErrorCorrectionLevel);
            loader.Load(XQrCodeObjectDef.Code_Version);
            loader.Load(XQrCodeObjectDef.Code_NumberOfQuietModules);
            loader.Load(XQrCodeObjectDef.Code_ModuleHeight);
            loader.Load(XQrCodeObjectDef.Code_ModuleWidth);
            loader.ValidateElements();

            // The resolver is built from the object's Kind and passed only to the Code settings;
            // every other category uses the overload without a resolver.
            XQrCodeCodeDefResolver defResolver = new(GetObj<MarkingData.QRCodeObject>().Kind);
            // Although CodeData is the first child loaded, it is set third, after Standard and
            // ModeQr.
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_Standard);
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_ModeQr);

            // [NOTE]
            // Code_CodeDataの設定時には事前に標準・型式・モードを設定しておく必要があるため、最初に設定しておく。
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_CodeData);

            // The refresh sits after CodeData and before Model. Model, error correction level,
            // version and the quiet-module and size settings are therefore all parsed after it.
            RefreshPropertyDescriptors();

            // [NOTE]
            // Code_ModelはCode_ErrorCorrectionLevelとCode_Versionに影響を与えるため、Code_ModelをCode_ErrorCorrectionLevelとCode_Versionよりも前で解析するようにしている。
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_Model);
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_ErrorCorrectionLevel);
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_Version);
            // The quiet-module count and the module height and width come last, since the order
            // notes above place no constraint on them.
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_NumberOfQuietModules);
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_ModuleHeight);
            ParseAndSetValue(loader, defResolver, XQrCodeObjectDef.Code_ModuleWidth);
        }

        private void ParseModule(XElement? element)
        {
            // As with Code, a missing Module category writes nothing and leaves the module
            // settings as they are.
            if (element is null) return;

            ParsingElementLoader loader = new(element);

            // XML定義ファイルに定義された子要素の順序と一致していること。
            loader.Load(XQrCodeObjectDef.Module_FillingPattern);
            loader.Load(XQrCodeObjectDef.Module_FillingWidthPerModule);
            loader.Load(XQrCodeObjectDef.Module_FillingHeightPerModule);
            loader.Load(XQrCodeObjectDef.Module_NumberOfFillingLines);
            loader.Load(XQrCodeObjectDef.Module_ModuleMarkingDirectionHorizontal);
            loader.Load(XQrCodeObjectDef.Module_ModuleMarkingDirectionVertical);
            loader.Load(XQrCodeObjectDef.Module_RadiationPeriod);
            loader.Load(XQrCodeObjectDef.Module_CircleDiameter);
            loader.Load(XQrCodeObjectDef.Module_CodeMarkingDirection);
            loader.Load(XQrCodeObjectDef.Module_ModuleMarkingOrder);
            loader.Load(XQrCodeObjectDef.Module_QuietZoneOutlineMarkingOnOff);
            loader.Load(XQrCodeObjectDef.Module_QuietZoneOutlineCharacterCode);
            loader.Load(XQrCodeObjectDef.Module_QuietZoneOutlineLaserPowerCorrection);
            loader.Load(XQrCodeObjectDef.Module_QuietZoneOutlineScanSpeedCorrection);
            loader.Load(XQrCodeObjectDef.Module_QuietZoneOutlinePulseCycleCorrection);
            loader.Load(XQrCodeObjectDef.Module_QuietZoneOutlineNumberOfOverwritings);
            loader.Load(XQrCodeObjectDef.Module_DarkModuleMarkingOnOff);
            loader.Load(XQrCodeObjectDef.Module_DarkModuleCharacterCode);
            loader.Load(XQrCodeObjectDef.Module_DarkModuleLaserPowerCorrection);
            loader.Load(XQrCodeObjectDef.Module_DarkModuleScanSpeedCorrection);
            loader.Load(XQrCodeObjectDef.Module_DarkModulePulseCycleCorrection);
            loader.Load(XQrCodeObjectDef.Module_DarkModuleNumberOfOverwritings);
            loader.Load(XQrCodeObjectDef.Module_LightModuleMarkingOnOff);
            loader.Load(XQrCodeObjectDef.Module_LightModuleCharacterCode);
            loader.Load(XQrCodeObjectDef.Module_LightModuleLaserPowerCorrection);
            loader.Load(XQrCodeObjectDef.Module_LightModuleScanSpeedCorrection);
            loader.Load(XQrCodeObjectDef.Module_LightModulePulseCycleCorrection);
            loader.Load(XQrCodeObjectDef.Module_LightModuleNumberOfOverwritings);
            loader.Load(XQrCodeObjectDef.Module_AlignmentPatternCustomPattern);
            loader.Load(XQrCodeObjectDef.Module_AlignmentPatternCharacterCode);
            loader.Load(XQrCodeObjectDef.Module_AlignmentPatternLaserPowerCorrection);
            loader.Load(XQrCodeObjectDef.Module_AlignmentPatternScanSpeedCorrection);
            loader.Load(XQrCodeObjectDef.Module_AlignmentPatternPulseCycleCorrection);
            loader.Load(XQrCodeObjectDef.Module_AlignmentPatternNumberOfOverwritings);
            loader.Load(XQrCodeObjectDef.Module_FinderPatternCustomPattern);
            loader.Load(XQrCodeObjectDef.Module_FinderPatternCharacterCode);
            loader.Load(XQrCodeObjectDef.Module_FinderPatternLaserPowerCorrection);
            loader.Load(XQrCodeObjectDef.Module_FinderPatternScanSpeedCorrection);
            loader.Load(XQrCodeObjectDef.Module_FinderPatternPulseCycleCorrection);
            loader.Load(XQrCodeObjectDef.Module_FinderPatternNumberOfOverwritings);
            loader.ValidateElements();

            // FillingPattern is set on its own before the first refresh; every other module
            // setting is parsed after that refresh.
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FillingPattern);
            RefreshPropertyDescriptors();

            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FillingWidthPerModule);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FillingHeightPerModule);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_NumberOfFillingLines);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_ModuleMarkingDirectionHorizontal);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_ModuleMarkingDirectionVertical);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_RadiationPeriod);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_CircleDiameter);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_CodeMarkingDirection);

            // [NOTE]
            // モジュールを1つずつマーキングする設定の場合、
            // コードマーキングデータ
            // ・コードマーキング方向
            // ・計算順
            // ・並び順
            // の設定を省略するため、仮に設定してごまかしておく。
            // ※実際には保存時にNotUsedに再設定される。
            QRCodeObject qr = GetObj<QRCodeObject>();
            // The context sets only PlatformCompatibleMode, and it applies just inside the using
            // block below.
            TargetDependentContext context = new()
            {
                PlatformCompatibleMode = MarkingData.PlatformCompatibleMode.NotUsed,
            };
            using (XMarkDataParser.XMarkDataParseSection section = BeginParse(qr, context))
            {
                // The using block ends the section after this single call, so only
                // ModuleMarkingOrder is parsed under the temporary context. Every later value goes
                // through the parser's own ParseAndSetValue instead of the section.
                section.ParseAndSetValue(loader, XQrCodeObjectDef.Module_ModuleMarkingOrder, false);
            }

            // The five on/off and custom-pattern switches are all set before the second refresh,
            // and each group's detail values follow it. For example, DarkModuleMarkingOnOff is
            // written before DarkModuleCharacterCode, even though the two are loaded next to each
            // other.
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_QuietZoneOutlineMarkingOnOff);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_DarkModuleMarkingOnOff);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_LightModuleMarkingOnOff);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_AlignmentPatternCustomPattern);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FinderPatternCustomPattern);

            RefreshPropertyDescriptors();

            // From here the detail values go in five groups of five: quiet zone outline, dark
            // module, light module, alignment pattern and finder pattern. The groups follow the
            // same order as the switches above.
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_QuietZoneOutlineCharacterCode);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_QuietZoneOutlineLaserPowerCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_QuietZoneOutlineScanSpeedCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_QuietZoneOutlinePulseCycleCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_QuietZoneOutlineNumberOfOverwritings);

            ParseAndSetValue(loader, XQrCodeObjectDef.Module_DarkModuleCharacterCode);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_DarkModuleLaserPowerCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_DarkModuleScanSpeedCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_DarkModulePulseCycleCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_DarkModuleNumberOfOverwritings);

            ParseAndSetValue(loader, XQrCodeObjectDef.Module_LightModuleCharacterCode);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_LightModuleLaserPowerCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_LightModuleScanSpeedCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_LightModulePulseCycleCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_LightModuleNumberOfOverwritings);

            ParseAndSetValue(loader, XQrCodeObjectDef.Module_AlignmentPatternCharacterCode);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_AlignmentPatternLaserPowerCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_AlignmentPatternScanSpeedCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_AlignmentPatternPulseCycleCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_AlignmentPatternNumberOfOverwritings);

            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FinderPatternCharacterCode);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FinderPatternLaserPowerCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FinderPatternScanSpeedCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FinderPatternPulseCycleCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.Module_FinderPatternNumberOfOverwritings);
        }

        private void ParseQuietZoneFill(XElement? element)
        {
            // The null check comes first, so a missing QuietZoneFill category never reaches the
            // light-module check.
            if (element is null) return;

            // 白データマーキングの有無はセットアップツールで制御されているため、白データマーキングデータは変換・装置固有項目と同時に指定されていること。
            if (!GetObj<QRCodeObject>().LightModuleEnabled)
            {
                // The check runs before any child is loaded. Even a QuietZoneFill element with no
                // children throws when the light module is disabled, and nothing in this category
                // is written in that case.
                throw XMarkDataParseError.InconsistentData.CreateException(element);
            }

            // Past the check, the loading and validation follow the same pattern as the other
            // categories.
            ParsingElementLoader loader = new(element);

            // XML定義ファイルに定義された子要素の順序と一致していること。
            loader.Load(XQrCodeObjectDef.QuietZoneFill_FillingPattern);
            loader.Load(XQrCodeObjectDef.QuietZoneFill_FillingLinesPerModule);
            loader.Load(XQrCodeObjectDef.QuietZoneFill_LaserPowerCorrection);
            loader.Load(XQrCodeObjectDef.QuietZoneFill_ScanSpeedCorrection);
            loader.Load(XQrCodeObjectDef.QuietZoneFill_PulseCycleCorrection);
            loader.ValidateElements();

            // FillingPattern is set before the refresh; the line count and the three corrections
            // are set after it.
            ParseAndSetValue(loader, XQrCodeObjectDef.QuietZoneFill_FillingPattern);
            RefreshPropertyDescriptors();

            ParseAndSetValue(loader, XQrCodeObjectDef.QuietZoneFill_FillingLinesPerModule);
            ParseAndSetValue(loader, XQrCodeObjectDef.QuietZoneFill_LaserPowerCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.QuietZoneFill_ScanSpeedCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.QuietZoneFill_PulseCycleCorrection);
        }

        private void ParseHumanReadableText(XElement? element)
        {
            // A missing HumanReadableText category writes nothing.
            if (element is null) return;

            ParsingElementLoader loader = new(element);

            // XML定義ファイルに定義された子要素の順序と一致していること。
            loader.Load(XQrCodeObjectDef.HumanReadableText_Enabled);
            loader.Load(XQrCodeObjectDef.HumanReadableText_Font);
            loader.Load(XQrCodeObjectDef.HumanReadableText_AutoPositioning);
            loader.Load(XQrCodeObjectDef.HumanReadableText_RelativeXPosition);
            loader.Load(XQrCodeObjectDef.HumanReadableText_RelativeYPosition);
            loader.Load(XQrCodeObjectDef.HumanReadableText_CharacterHeight);
            loader.Load(XQrCodeObjectDef.HumanReadableText_CharacterWidth);
            loader.Load(XQrCodeObjectDef.HumanReadableText_CharacterSpacing);
            loader.Load(XQrCodeObjectDef.HumanReadableText_Linefeed);
            loader.Load(XQrCodeObjectDef.HumanReadableText_LinefeedSpacing);
            loader.Load(XQrCodeObjectDef.HumanReadableText_BoldLineWidth);
            loader.Load(XQrCodeObjectDef.HumanReadableText_LaserPowerCorrection);
            loader.Load(XQrCodeObjectDef.HumanReadableText_ScanSpeedCorrection);
            loader.Load(XQrCodeObjectDef.HumanReadableText_PulseCycleCorrection);
            loader.ValidateElements();

            // Enabled is set and refreshed on its own. Font, AutoPositioning and Linefeed then
            // form a second group with its own refresh, and the position, size, spacing and
            // correction values come last.
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_Enabled);
            RefreshPropertyDescriptors();

            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_Font);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_AutoPositioning);
            // Linefeed is loaded after CharacterSpacing but set here, ahead of every position and
            // size value. LinefeedSpacing and the rest are therefore parsed after the second
            // refresh.
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_Linefeed);
            RefreshPropertyDescriptors();

            // HumanReadableText is the last category ParseCategories parses, so these ten values
            // are the final ones written to the object.
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_RelativeXPosition);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_RelativeYPosition);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_CharacterHeight);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_CharacterWidth);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_CharacterSpacing);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_LinefeedSpacing);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_BoldLineWidth);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_LaserPowerCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_ScanSpeedCorrection);
            ParseAndSetValue(loader, XQrCodeObjectDef.HumanReadableText_PulseCycleCorrection);
        }

        #endregion
    }
}
