/*
 * Reads every counter entry in the counter category into a new FunctionCounterSetting and adds
 * each one to the mark file. For each entry, the ID is parsed and checked for uniqueness before
 * the remaining counter values are set. Each setting is added only after its own parse section
 * completes.
 */
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers
{
    internal class XCounterParser : XMarkDataParser
    {
        protected override void Parse(XElement element)
        {
            if (element is null) { return; }

            var cateDef = XFunctionSettingsDef.Counter;
            var loader = new ParsingElementLoader(element);
            // Loads the category as a collection keyed on the ID attribute. Each child becomes one
            // item returned by GetLoadedItems.
            loader.LoadCollection(cateDef, XFunctionSettingsDef.Counter_Id);
            loader.ValidateElements();

            foreach (var childElm in loader.GetLoadedItems(cateDef)) {
                var setting = new FunctionCounterSetting(Context.MarkFile);
                using (var sct = BeginParse(setting)) {
                    ParseCounterNo(childElm, sct);
                    ParseCounter(childElm, sct);
                }
                // Adding each setting before the next entry is parsed is what lets the duplicate
                // check catch repeated IDs within the same file.
                Context.MarkFile.AddDirect(setting);
            }
        }

        private void ParseCounterNo(XElement element, XMarkDataParseSection sct)
        {
            var attrDef = XFunctionSettingsDef.Counter_Id;
            var attr = element.FindAttribute(attrDef);
            sct.ParseAndSetValue(attr, attrDef, true);
            var setting = sct.GetComponent<FunctionCounterSetting>();
            // The ID is compared against counters already in the mark file. For example, with
            // entries of ID 1, 2 and 1, the third entry throws DuplicateUniqueData.
            if (Context.MarkFile.FindCounters(false).Any(o => o.ID == setting.ID)) {
                throw element.CreateException(XMarkDataParseError.DuplicateUniqueData);
            }
        }

        private void ParseCounter(XElement element, XMarkDataParseSection sct)
        {
            var loader = new ParsingElementLoader(element);
            loader.Load(XFunctionSettingsDef.Counter_StartingValue);
            loader.Load(XFunctionSettingsDef.Counter_EndValue);
            loader.Load(XFunctionSettingsDef.Counter_StepValue);
            loader.Load(XFunctionSettingsDef.Counter_CountTiming);
            loader.Load(XFunctionSettingsDef.Counter_ResetAtDateChange);
            loader.ValidateElements();

            // The five counter values are set in load order inside the same section as the ID.
            sct.ParseAndSetValue(loader, XFunctionSettingsDef.Counter_StartingValue, false);
            sct.ParseAndSetValue(loader, XFunctionSettingsDef.Counter_EndValue, false);
            sct.ParseAndSetValue(loader, XFunctionSettingsDef.Counter_StepValue, false);
            sct.ParseAndSetValue(loader, XFunctionSettingsDef.Counter_CountTiming, false);
            sct.ParseAndSetValue(loader, XFunctionSettingsDef.Counter_ResetAtDateChange, false);
        }
    }
}
