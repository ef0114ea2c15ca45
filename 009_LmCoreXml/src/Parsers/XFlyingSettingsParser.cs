/*
 * Reads the flying settings of a mark file into the mark file's FlyingSetting. Parse rejects the
 * element with InconsistentData when the function limit checker reports flying as not supported.
 * Otherwise it opens a section on FlyingSetting and passes the single per-file group to a helper.
 * That helper parses five values in a nested section whose target context is fixed to flying with
 * equal-interval triggering.
 */
namespace LmCore.Xml.Parsers;

using System.Xml.Linq;

using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;

internal class XFlyingSettingsParser : XMarkDataParser
{
    protected override void Parse(XElement element)
    {
        if (element == null)
        {
            return;
        }

        // The check runs before any child is loaded, so on a device without flying support the
        // element's presence alone fails the parse, even when it is empty.
        if (this.Context.FuncLimChecker.IsNotSupported(FunctionLimitKeys.FLK_FLYING))
        {
            throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.InconsistentData, element);
        }

        var flyingSetting = XFlyingSettingsDef.FlyingSettingsForOneFile;

        var loader = new ParsingElementLoader(element);
        loader.Load(flyingSetting);
        loader.ValidateElements();

        var setting = this.Context.MarkFile.FlyingSetting;

        using (var sct = this.BeginParse(setting))
        {
            this.ParseOnTheFlySettingsForOneFile(loader[flyingSetting], sct);
        }
    }

    private void ParseOnTheFlySettingsForOneFile(XElement? element, XMarkDataParseSection sct)
    {
        if (element == null)
        {
            return;
        }

        var loader = new ParsingElementLoader(element);
        loader.Load(XFlyingSettingsDef.FlyingSettingsForOneFile_WorkpieceSpacing);
        loader.Load(XFlyingSettingsDef.FlyingSettingsForOneFile_LineSpeed);
        loader.Load(XFlyingSettingsDef.FlyingSettingsForOneFile_WorkpieceReferenceBoundary);
        loader.Load(XFlyingSettingsDef.FlyingSettingsForOneFile_LasingStartBoundary);
        loader.Load(XFlyingSettingsDef.FlyingSettingsForOneFile_OverrunCorrection);
        loader.ValidateElements();

        // The outer section's component is reused for an inner section that adds the
        // target-dependent context.
        var setting = sct.GetComponent<FlyingSetting>();

        // FLYING and EQUAL_INTERVAL are set here rather than read from the element, so all five
        // values below are parsed under these two options.
        var tgtDepContext = new TargetDependentContext
        {
            FlyingMode = FlyingModeOptions.FLYING,
            FlyingTriggerMode = FlyingTriggerOptions.EQUAL_INTERVAL,
        };

        using (var innerSct = this.BeginParse(setting, tgtDepContext))
        {
            innerSct.ParseAndSetValue(loader, XFlyingSettingsDef.FlyingSettingsForOneFile_WorkpieceSpacing);
            innerSct.ParseAndSetValue(loader, XFlyingSettingsDef.FlyingSettingsForOneFile_LineSpeed);
            innerSct.ParseAndSetValue(loader, XFlyingSettingsDef.FlyingSettingsForOneFile_WorkpieceReferenceBoundary);
            innerSct.ParseAndSetValue(loader, XFlyingSettingsDef.FlyingSettingsForOneFile_LasingStartBoundary);
            innerSct.ParseAndSetValue(loader, XFlyingSettingsDef.FlyingSettingsForOneFile_OverrunCorrection);
        }
    }
}
