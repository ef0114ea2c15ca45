/*
 * Reads the external-offset part of a mark file into the mark file's ExternalOffset setting. Parse
 * first sets the input method in its own parse section and closes that section. Only then does it
 * hand the offset list to ParseExternalOffsetList, which checks the list against the usage just
 * set. Each listed offset is matched by its id to an entry of OffsetSettings. That entry is then
 * filled from the offset's X, Y, rotation and laser power correction children.
 */
namespace LmCore.Xml.Parsers;

using System.Collections.Generic;
using System.Xml.Linq;

using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;

internal class XExternalOffsetsParser : XMarkDataParser
{
    protected override void Parse(XElement element)
    {
        if (element == null)
        {
            return;
        }

        var exOffsetUse = XFunctionSettingsDef.ExternalOffsets_InputMethod;
        var exOffsetList = XFunctionSettingsDef.ExternalOffsetList;

        // Both child definitions are registered before ValidateElements runs, so the element's
        // children are checked as one set.
        var loader = new ParsingElementLoader(element);
        loader.Load(exOffsetUse);
        loader.Load(exOffsetList);
        loader.ValidateElements();

        var setting = this.Context.MarkFile.ExternalOffset;

        using (var sct = this.BeginParse(setting))
        {
            sct.ParseAndSetValue(loader, exOffsetUse);
        }

        // This call comes after the using block, so setting.Usage already holds the parsed input
        // method when the list is checked against it.
        this.ParseExternalOffsetList(loader[exOffsetList], setting);
    }

    private void ParseExternalOffsetList(XElement? element, ExternalOffsetSetting setting)
    {
        if (element == null)
        {
            return;
        }

        // A present list is accepted only with one of the three LOW usages; with any other usage
        // it throws InconsistentData on the list element, while an absent list returned earlier
        // without any check.
        switch (setting.Usage)
        {
            case ExternalOffsetUsage.LOW10BIT:
            case ExternalOffsetUsage.LOW8BIT:
            case ExternalOffsetUsage.LOW4BIT:
                break;

            default:
                throw XMarkDataParseExtensionMethods.CreateException(XMarkDataParseError.InconsistentData, element);
        }

        var exOffset = XFunctionSettingsDef.ExternalOffset;
        var exOffsetId = XFunctionSettingsDef.ExternalOffset_Id;

        var loader = new ParsingElementLoader(element);
        loader.LoadCollection(exOffset, exOffsetId);
        loader.ValidateElements();

        var minIndex = 0;
        // Ids must lie between 0 and the collection count minus one. A count of 16 allows ids 0 to
        // 15, and a count of 0 or less narrows the range to 0 only.
        var maxIndex = setting.Usage.GetCollectionCount() is var count && 0 < count
            ? count - 1
            : 0;

        var ids = new List<int>();
        foreach (var el in loader.GetLoadedItems(exOffset))
        {
            // Each id is range-checked and then passed with the ids list to PreventDuplicateId
            // before it is used as an index.
            var id = ParseId(el, exOffsetId, minIndex, maxIndex);
            PreventDuplicateId(id, ids, el);

            // The checked id selects an existing entry of OffsetSettings to fill; no entry is
            // created here.
            var s = setting.OffsetSettings[id];

            using (var sct = this.BeginParse(s))
            {
                this.ParseExternalOffset(el, sct);
            }
        }
    }

    private void ParseExternalOffset(XElement element, XMarkDataParseSection sct)
    {
        var loader = new ParsingElementLoader(element);
        loader.Load(XFunctionSettingsDef.ExternalOffset_XMovement);
        loader.Load(XFunctionSettingsDef.ExternalOffset_YMovement);
        loader.Load(XFunctionSettingsDef.ExternalOffset_RotationMovement);
        loader.Load(XFunctionSettingsDef.ExternalOffset_LaserPowerCorrection);
        loader.ValidateElements();

        sct.ParseAndSetValue(loader, XFunctionSettingsDef.ExternalOffset_XMovement);
        sct.ParseAndSetValue(loader, XFunctionSettingsDef.ExternalOffset_YMovement);
        sct.ParseAndSetValue(loader, XFunctionSettingsDef.ExternalOffset_RotationMovement);
        sct.ParseAndSetValue(loader, XFunctionSettingsDef.ExternalOffset_LaserPowerCorrection);
    }
}
