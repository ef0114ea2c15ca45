/*
 * Reads the file-settings part of a mark file into the mark file's general setting. Parse
 * registers and validates six child groups. It then parses them in a fixed order through one
 * section that wraps the same GeneralSetting. Groups that depend on a mode or flag set that value
 * first, refresh the section's property descriptors, and only then parse the values that follow
 * it. Trigger and compatibility values go through nested sections that carry a fixed
 * target-dependent context. After-marking checks use a resolver built from values already stored
 * in the general setting.
 */
namespace LmCore.Xml.Parsers;

using System.Xml.Linq;

using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;

internal class XFileSettingsParser : XMarkDataParser
{
    protected override void Parse(XElement element)
    {
        if (element == null)
        {
            return;
        }

        var loader = new ParsingElementLoader(element);
        loader.Load(XFileSettingsDef.General);
        loader.Load(XFileSettingsDef.Trigger);
        // Autofocus and both image-checking groups are registered together with their Enabled
        // attribute definitions, so validation covers the flag as well as the child element.
        loader.Load(XFileSettingsDef.Autofocus, XFileSettingsDef.Autofocus_Enabled);
        loader.Load(XFileSettingsDef.ImageCheckingBeforeMarking, XFileSettingsDef.ImageCheckingBeforeMarking_Enabled);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking, XFileSettingsDef.ImageCheckingAfterMarking_Enabled);
        loader.Load(XFileSettingsDef.CompatibilityWithFormerModels);
        loader.ValidateElements();

        // Every helper below writes into this one general setting through the same section; each
        // helper returns without change when its child element is absent.
        using (var sct = this.BeginParse(this.Context.MarkFile.FindGeneralSetting()))
        {
            this.ParseGeneral(loader[XFileSettingsDef.General], sct);
            this.ParseTrigger(loader[XFileSettingsDef.Trigger], sct);
            this.ParseAutofocus(loader[XFileSettingsDef.Autofocus], sct);
            this.ParseImageCheckingBeforeMarking(loader[XFileSettingsDef.ImageCheckingBeforeMarking], sct);
            this.ParseImageCheckingAfterMarking(loader[XFileSettingsDef.ImageCheckingAfterMarking], sct);
            this.ParseCompatibilityWithFormerModels(loader[XFileSettingsDef.CompatibilityWithFormerModels], sct);
        }
    }

    private void ParseGeneral(XElement? element, XMarkDataParseSection sct)
    {
        if (element == null)
        {
            return;
        }

        var loader = new ParsingElementLoader(element);
        // The eight general values are loaded and then parsed in the same order, each taken from
        // the loader's child elements.
        loader.Load(XFileSettingsDef.General_Marking3D);
        loader.Load(XFileSettingsDef.General_XMovement);
        loader.Load(XFileSettingsDef.General_YMovement);
        loader.Load(XFileSettingsDef.General_ZMovement);
        loader.Load(XFileSettingsDef.General_RotationMovement);
        loader.Load(XFileSettingsDef.General_XAxisMirroring);
        loader.Load(XFileSettingsDef.General_YAxisMirroring);
        loader.Load(XFileSettingsDef.General_EastAsianCharacters);
        loader.ValidateElements();

        sct.ParseAndSetValue(loader, XFileSettingsDef.General_Marking3D);
        sct.ParseAndSetValue(loader, XFileSettingsDef.General_XMovement);
        sct.ParseAndSetValue(loader, XFileSettingsDef.General_YMovement);
        sct.ParseAndSetValue(loader, XFileSettingsDef.General_ZMovement);
        sct.ParseAndSetValue(loader, XFileSettingsDef.General_RotationMovement);
        sct.ParseAndSetValue(loader, XFileSettingsDef.General_XAxisMirroring);
        sct.ParseAndSetValue(loader, XFileSettingsDef.General_YAxisMirroring);
        sct.ParseAndSetValue(loader, XFileSettingsDef.General_EastAsianCharacters);
    }

    private void ParseTrigger(XElement? element, XMarkDataParseSection sct)
    {
        if (element == null)
        {
            return;
        }

        var loader = new ParsingElementLoader(element);
        loader.Load(XFileSettingsDef.Trigger_DelayTime);
        loader.Load(XFileSettingsDef.Trigger_TriggerMode);
        loader.Load(XFileSettingsDef.Trigger_AllowToStopHalfway);
        loader.Load(XFileSettingsDef.Trigger_ScanInterval);
        loader.Load(XFileSettingsDef.Trigger_MinimumNumberOfScans);
        loader.Load(XFileSettingsDef.Trigger_LimitNumberOfScans);
        loader.Load(XFileSettingsDef.Trigger_MaximumNumberOfScans);
        loader.ValidateElements();

        // Trigger values are parsed in a nested section over the same GeneralSetting, with
        // FlyingMode fixed to STILL rather than taken from the file.
        var general = sct.GetComponent<GeneralSetting>();
        var tgtDepContext = new TargetDependentContext { FlyingMode = FlyingModeOptions.STILL };

        using (var innerSct = this.BeginParse(general, tgtDepContext))
        {
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.Trigger_DelayTime);

            innerSct.ParseAndSetValue(loader, XFileSettingsDef.Trigger_TriggerMode);
            // The trigger mode is set and descriptors refreshed before the remaining scan values,
            // so those values are parsed against descriptors that already reflect the new mode.
            innerSct.RefreshPropertyDescriptors();

            innerSct.ParseAndSetValue(loader, XFileSettingsDef.Trigger_AllowToStopHalfway);
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.Trigger_ScanInterval);
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.Trigger_MinimumNumberOfScans);
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.Trigger_LimitNumberOfScans);
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.Trigger_MaximumNumberOfScans);
        }
    }

    private void ParseAutofocus(XElement? element, XMarkDataParseSection sct)
    {
        if (element == null)
        {
            return;
        }

        var loader = new ParsingElementLoader(element);
        loader.Load(XFileSettingsDef.Autofocus_UpperLimitOfWorkpieceDisplacement);
        loader.Load(XFileSettingsDef.Autofocus_LowerLimitOfWorkpieceDisplacement);
        loader.ValidateElements();

        var enabled = XFileSettingsDef.Autofocus_Enabled;
        // Enabled is an attribute of the Autofocus element itself, not a child, so it is found
        // with FindAttribute instead of through the loader.
        var enabledAttr = ParsingElementResolver.FindAttribute(element, enabled);

        sct.ParseAndSetValue(enabledAttr, enabled);
        // The refresh sits between the flag and the limits, so the two displacement limits are
        // parsed after the descriptors reflect the enabled state.
        sct.RefreshPropertyDescriptors();

        sct.ParseAndSetValue(loader, XFileSettingsDef.Autofocus_UpperLimitOfWorkpieceDisplacement);
        sct.ParseAndSetValue(loader, XFileSettingsDef.Autofocus_LowerLimitOfWorkpieceDisplacement);
    }

    private void ParseImageCheckingBeforeMarking(XElement? element, XMarkDataParseSection sct)
    {
        if (element == null)
        {
            return;
        }

        var loader = new ParsingElementLoader(element);
        loader.Load(XFileSettingsDef.ImageCheckingBeforeMarking_Model);
        loader.Load(XFileSettingsDef.ImageCheckingBeforeMarking_TypeNoSetOnPv);
        loader.Load(XFileSettingsDef.ImageCheckingBeforeMarking_ResponseTimeout);
        loader.Load(XFileSettingsDef.ImageCheckingBeforeMarking_TimingInSignalInput);
        loader.Load(XFileSettingsDef.ImageCheckingBeforeMarking_Application);
        loader.ValidateElements();

        var enabled = XFileSettingsDef.ImageCheckingBeforeMarking_Enabled;
        // As with autofocus, the Enabled attribute is parsed and descriptors refreshed before any
        // of the five child values.
        var enabledAttr = ParsingElementResolver.FindAttribute(element, enabled);

        sct.ParseAndSetValue(enabledAttr, enabled);
        sct.RefreshPropertyDescriptors();

        sct.ParseAndSetValue(loader, XFileSettingsDef.ImageCheckingBeforeMarking_Model);
        sct.ParseAndSetValue(loader, XFileSettingsDef.ImageCheckingBeforeMarking_TypeNoSetOnPv);
        sct.ParseAndSetValue(loader, XFileSettingsDef.ImageCheckingBeforeMarking_ResponseTimeout);
        sct.ParseAndSetValue(loader, XFileSettingsDef.ImageCheckingBeforeMarking_TimingInSignalInput);
        sct.ParseAndSetValue(loader, XFileSettingsDef.ImageCheckingBeforeMarking_Application);
    }

    private void ParseImageCheckingAfterMarking(XElement? element, XMarkDataParseSection sct)
    {
        if (element == null)
        {
            return;
        }

        var loader = new ParsingElementLoader(element);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_Application);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_Model);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_TypeNoSetOnPv);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_ResponseTimeout);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_ObjectNoToCheck);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_CdrCheckerNoSetOnPv);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_CheckHumanReadableText);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_CheckHumanReadableTextOfCompositeCode2DPart);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv2D);
        loader.Load(XFileSettingsDef.ImageCheckingAfterMarking_TimingInSignalInput);
        loader.ValidateElements();

        var enabled = XFileSettingsDef.ImageCheckingAfterMarking_Enabled;
        var enabledAttr = ParsingElementResolver.FindAttribute(element, enabled);

        // The enabled flag comes first, then model and application, then the resolver-based
        // values, with a refresh after each stage.
        sct.ParseAndSetValue(enabledAttr, enabled);
        sct.RefreshPropertyDescriptors();

        // Model is parsed before Application here, although Application is registered first above;
        // the parse calls, not the load order, decide the order of setting values.
        sct.ParseAndSetValue(loader, XFileSettingsDef.ImageCheckingAfterMarking_Model);
        sct.ParseAndSetValue(loader, XFileSettingsDef.ImageCheckingAfterMarking_Application);
        sct.RefreshPropertyDescriptors();

        // Processor type and inspection type are read only after model and application were set
        // and descriptors refreshed. The resolver built from them is passed to every remaining
        // value of this group.
        var general = sct.GetComponent<GeneralSetting>();
        var type = general.CodeReadImageProcessorType;
        var model = general.ImageInspectionType;

        var resolver = new XImageCheckingAftDefResolver(type, model);

        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_ResponseTimeout);
        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_TimingInSignalInput);
        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_TypeNoSetOnPv);
        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_ObjectNoToCheck);
        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_CdrCheckerNoSetOnPv);
        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_CheckHumanReadableText);
        // The OCR checker number and the composite-code text check are parsed only after the
        // refresh that follows CheckHumanReadableText.
        sct.RefreshPropertyDescriptors();

        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv);
        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_CheckHumanReadableTextOfCompositeCode2DPart);
        // The 2D OCR checker number is parsed last, after one more refresh following the two
        // values above.
        sct.RefreshPropertyDescriptors();

        sct.ParseAndSetValue(loader, resolver, XFileSettingsDef.ImageCheckingAfterMarking_OcrCheckerNoSetOnPv2D);
    }

    private void ParseCompatibilityWithFormerModels(XElement? element, XMarkDataParseSection sct)
    {
        if (element == null)
        {
            return;
        }

        var loader = new ParsingElementLoader(element);
        // The four compatibility options are registered and validated before the inner section is
        // opened.
        loader.Load(XFileSettingsDef.CompatibilityWithFormerModels_ApplyFormerOffsetOrder);
        loader.Load(XFileSettingsDef.CompatibilityWithFormerModels_ProportionalType);
        loader.Load(XFileSettingsDef.CompatibilityWithFormerModels_CodeMarkingDirection);
        loader.Load(XFileSettingsDef.CompatibilityWithFormerModels_CodeSkipMarking2D);
        loader.ValidateElements();

        var general = sct.GetComponent<GeneralSetting>();

        // Compatibility values are parsed under a fixed LpMSZCompat platform mode, whatever
        // platform mode is used elsewhere.
        var tgtDepContext = new TargetDependentContext
        {
            PlatformCompatibleMode = PlatformCompatibleMode.LpMSZCompat
        };

        // The inner section wraps the same GeneralSetting as the outer section, which is still
        // open, and is disposed before control returns to Parse.
        using (var innerSct = this.BeginParse(general, tgtDepContext))
        {
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.CompatibilityWithFormerModels_ApplyFormerOffsetOrder);
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.CompatibilityWithFormerModels_ProportionalType);
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.CompatibilityWithFormerModels_CodeMarkingDirection);
            innerSct.ParseAndSetValue(loader, XFileSettingsDef.CompatibilityWithFormerModels_CodeSkipMarking2D);
        }
    }
}
