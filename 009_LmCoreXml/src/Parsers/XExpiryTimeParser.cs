/*
 * Reads every expiry time entry into a new FunctionLimitDateSetting and adds each one to the mark
 * file. For each entry, the ID is parsed and checked against the limit dates already present.
 * After that, the period unit, number of periods and today-included flag are set, with a
 * descriptor refresh after the unit.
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
    internal class XExpiryTimeParser : XMarkDataParser
    {
        protected override void Parse(XElement element)
        {
            if (element is null) { return; }

            var cateDef = XFunctionSettingsDef.ExpiryTime;
            var loader = new ParsingElementLoader(element);
            loader.LoadCollection(cateDef, XFunctionSettingsDef.ExpiryTime_Id);
            loader.ValidateElements();

            // Each child gets its own setting and section, so a failure on one entry stops the
            // parse before that setting is added.
            foreach (var childElm in loader.GetLoadedItems(cateDef)) {
                var setting = new FunctionLimitDateSetting(Context.MarkFile);
                using (var sct = BeginParse(setting)) {
                    ParseExpiryTimeNo(childElm, sct);
                    ParseExpiryTime(childElm, sct);
                }
                // Settings are added one by one, so the uniqueness check for the next entry sees
                // all earlier ones.
                Context.MarkFile.AddDirect(setting);
            }
        }

        private void ParseExpiryTimeNo(XElement element, XMarkDataParseSection sct)
        {
            var attrDef = XFunctionSettingsDef.ExpiryTime_Id;
            var attr = element.FindAttribute(attrDef);
            sct.ParseAndSetValue(attr, attrDef, true);
            var setting = sct.GetComponent<FunctionLimitDateSetting>();
            // A repeated ID, such as two entries both numbered 3, makes the second entry throw
            // DuplicateUniqueData.
            if (Context.MarkFile.FindLimitDates(false).Any(o => o.ID == setting.ID)) {
                throw element.CreateException(XMarkDataParseError.DuplicateUniqueData);
            }
        }

        private void ParseExpiryTime(XElement element, XMarkDataParseSection sct)
        {
            var loader = new ParsingElementLoader(element);
            loader.Load(XFunctionSettingsDef.ExpiryTime_PeriodUnit);
            loader.Load(XFunctionSettingsDef.ExpiryTime_NumberOfPeriods);
            loader.Load(XFunctionSettingsDef.ExpiryTime_TodayIncluded);
            loader.ValidateElements();

            sct.ParseAndSetValue(loader, XFunctionSettingsDef.ExpiryTime_PeriodUnit, false);
            // The refresh sits between the unit and the count, so NumberOfPeriods is parsed with
            // descriptors rebuilt after PeriodUnit is set. Reordering these lines changes how the
            // count is resolved.
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(loader, XFunctionSettingsDef.ExpiryTime_NumberOfPeriods, false);
            sct.ParseAndSetValue(loader, XFunctionSettingsDef.ExpiryTime_TodayIncluded, false);
        }
    }
}
