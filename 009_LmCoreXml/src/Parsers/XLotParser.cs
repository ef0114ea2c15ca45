/*
 * Builds one FunctionLotSetting per lot configuration entry and adds each to the mark file. Parse
 * walks the entries keyed by their Id attribute, and each entry gets a new setting and a parse
 * section. Inside it the ID is read and checked for duplicates, then the lot type, the unit and
 * the period characters are read. The lot type decides the rest: only date lots may carry a unit,
 * counter lots map From and To straight to StartPeriod and EndPeriod, and other lots split them
 * into year, month, day or time fields according to the unit. Period characters are addressed by a
 * 1-based Id into the setting's existing PeriodSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Parsers
{
    internal class XLotParser : XMarkDataParser
    {
        protected override void Parse(XElement element)
        {
            if (element == null) return;
            var lotDef = XFunctionSettingsDef.LotConfiguration;
            var schema = new ParsingElementLoader(element);
            schema.LoadCollection(lotDef, XFunctionSettingsDef.LotConfiguration_Id);
            schema.ValidateElements();

            foreach (var entry in schema.GetLoadedItems(lotDef))
            {
                // The setting is added to the mark file only after its section closes, so the
                // duplicate-ID check inside sees earlier entries but not this one.
                var setting = new FunctionLotSetting(Context.MarkFile);
                using (XMarkDataParseSection sct = BeginParse(setting))
                {
                    ParseLotConfigurationNo(entry, sct);
                    ParseLotConfiguration(entry, sct);
                }
                Context.MarkFile.AddDirect(setting);
            }
        }

        private void ParseLotConfigurationNo(XElement element, XMarkDataParseSection sct)
        {
            var idAttrDef = XFunctionSettingsDef.LotConfiguration_Id;
            var attribute = ParsingElementResolver.FindAttribute(element, idAttrDef);
            sct.ParseAndSetValue(attribute, idAttrDef, true);
            var setting = sct.GetComponent<FunctionLotSetting>();

            // Given two entries with Id 3, the first is added at the end of its loop pass, so the
            // second finds it here and the import fails with DuplicateUniqueData.
            bool hasDuplicateId = Context.MarkFile.FindLots(false).Any(o => o.ID == setting.ID);
            if (hasDuplicateId)
            {
                throw element.CreateException(XMarkDataParseError.DuplicateUniqueData);
            }
        }

        private void ParseLotConfiguration(XElement element, XMarkDataParseSection sct)
        {
            var lotTypeDef = XFunctionSettingsDef.LotConfiguration_LotType;
            var lotUnitDef = XFunctionSettingsDef.LotConfiguration_LotUnit;
            var periodCharDef = XFunctionSettingsDef.LotPeriodCharacters;
            var schema = new ParsingElementLoader(element);
            schema.Load(lotTypeDef);
            schema.Load(lotUnitDef);
            schema.Load(periodCharDef);
            schema.ValidateElements();

            // Lot type is written first because the unit check and the period character branch
            // both read LotTargetType from the setting.
            sct.ParseAndSetValue(schema, lotTypeDef);
            var setting = sct.GetComponent<FunctionLotSetting>();
            LotTarget targetType = setting.LotTargetType;

            ParseLotUnit(schema[lotUnitDef], sct, targetType);
            ParseLotPeriodCharacters(schema[periodCharDef], setting);
        }

        private static void ParseLotUnit(XElement element, XMarkDataParseSection sct, LotTarget targetType)
        {
            if (element == null) return;
            // A unit is accepted only for PERIOD_DATE. On a counter or any other target, a present
            // LotUnit element is an InconsistentData error, while an absent one is fine for every
            // type.
            switch (targetType)
            {
                case LotTarget.PERIOD_DATE:
                    sct.ParseAndSetValue(element, XFunctionSettingsDef.LotConfiguration_LotUnit);
                    break;
                case LotTarget.COUNTER:
                default:
                    throw element.CreateException(XMarkDataParseError.InconsistentData);
            }
        }

        private void ParseLotPeriodCharacters(XElement element, FunctionLotSetting setting)
        {
            if (element == null) return;
            var periodCharacterDef = XFunctionSettingsDef.LotPeriodCharacter;
            var idAttrDef = XFunctionSettingsDef.LotPeriodCharacter_Id;
            var schema = new ParsingElementLoader(element);
            schema.LoadCollection(periodCharacterDef, idAttrDef);
            schema.ValidateElements();

            // Ids run from 1 to the number of existing period settings and index them 1-based, so
            // Id 1 selects PeriodSettings[0] and no period settings are created here.
            int min = 1;
            int max = setting.PeriodSettings.Count();
            LotTarget targetType = setting.LotTargetType;
            // usedLotIds lives across the loop passes and goes to PreventDuplicateId with each Id,
            // so every entry of this lot is checked against the ones before it.
            var usedLotIds = new List<int>();
            foreach (var entry in schema.GetLoadedItems(periodCharacterDef))
            {
                int lotId = ParseId(entry, idAttrDef, min, max);
                PreventDuplicateId(lotId, usedLotIds, entry);
                var subsetting = setting.PeriodSettings[lotId - 1];
                using (XMarkDataParseSection sct = BeginParse(subsetting))
                {
                    // Every target other than COUNTER takes the expiry path, which needs the unit
                    // parsed earlier.
                    if (targetType == LotTarget.COUNTER)
                    {
                        ParseLotPeriodCharacterForCounter(entry, sct);
                    }
                    else
                    {
                        ParseLotPeriodCharacterForExpiry(entry, sct, setting.Unit);
                    }
                }
            }
        }

        private void ParseLotPeriodCharacterForExpiry(XElement element, XMarkDataParseSection sct, LotUnitType lotUnitType)
        {
            var fromDef = XFunctionSettingsDef.LotPeriodCharacter_From;
            var toDef = XFunctionSettingsDef.LotPeriodCharacter_To;
            var lotCharDef = XFunctionSettingsDef.LotPeriodCharacter_LotCharacter;
            var schema = new ParsingElementLoader(element);
            schema.Load(fromDef);
            schema.Load(toDef);
            schema.Load(lotCharDef);
            schema.ValidateElements();

            var fromElem = schema[fromDef];
            // The resolvers are iterators, so the unit switch and any splitting run only when
            // ParseAndSetValues enumerates them, after the consistency check below.
            var fromElemValues = ResolveFromElementValues(fromElem, lotUnitType);
            bool isEnabledFrom = !fromElem.IsNullOrEmpty();
            var toElem = schema[toDef];
            var toElemValues = ResolveToElementValues(toElem, lotUnitType);
            bool isEnabledTo = !toElem.IsNullOrEmpty();
            bool isEnabledLotChar = !schema[lotCharDef].IsNullOrEmpty();
            // From and To must be both present or both absent, and when both are absent
            // LotCharacter must be absent too. From alone, To alone, or LotCharacter with neither
            // is an InconsistentData error. With all three absent, nothing is written from From or
            // To and LotCharacter is left to ParseAndSetValue.
            if ((isEnabledFrom && isEnabledTo) || (!isEnabledFrom && !isEnabledTo && !isEnabledLotChar))
            {
                ParseAndSetValues(fromElem, sct, fromElemValues);
                ParseAndSetValues(toElem, sct, toElemValues);
                sct.ParseAndSetValue(schema, lotCharDef);
            }
            else
            {
                throw element.CreateException(XMarkDataParseError.InconsistentData);
            }
        }

        private void ParseAndSetValues(XElement element, XMarkDataParseSection sct, IEnumerable<(string propName, string value)> values)
        {
            // A null element makes the resolver yield nothing, so this returns before
            // element.Value is touched. For an unknown unit, Any already runs the iterator far
            // enough to throw NotSupportedException here.
            if (!values.Any()) return;
            // Each part is put into the element's text in turn so the element-based
            // ParseAndSetValue reads it as if the file held it alone. The finally block puts the
            // original text back whether or not a part fails to parse.
            string backup = element.Value;
            try
            {
                foreach (var (propName, value) in values)
                {
                    element.Value = value;
                    sct.ParseAndSetValue(element, propName);
                }
            }
            finally
            {
                element.Value = backup;
            }
        }

        /// <summary>
        /// Maps the From text to start properties by unit, one pair per field.
        /// </summary>
        private IEnumerable<(string propName, string value)> ResolveFromElementValues(XElement element, LotUnitType lotUnitType)
        {
            // An absent From yields no pairs, so no start property is written.
            if (element is null) yield break;
            // YEAR and WEEK_BASED_YEAR both fill StartPeriodYear. Units with two fields split the
            // text into two integer parts and yield them in order, so YEAR_MONTH gives year then
            // month. Since Any and foreach in ParseAndSetValues each enumerate, the split runs
            // twice.
            switch (lotUnitType)
            {
                case LotUnitType.YEAR:
                case LotUnitType.WEEK_BASED_YEAR:
                    yield return ("StartPeriodYear", element.Value);
                    break;
                case LotUnitType.MONTH:
                    yield return ("StartPeriodMonth", element.Value);
                    break;
                case LotUnitType.DAY:
                    yield return ("StartPeriodDay", element.Value);
                    break;
                case LotUnitType.YEAR_MONTH:
                {
                    var (year, month) = SplitValues(element, SpecialCharacters.SPLITTER_YMD);
                    yield return ("StartPeriodYear", year);
                    yield return ("StartPeriodMonth", month);
                    break;
                }
                case LotUnitType.MONTH_DAY:
                {
                    var (month, day) = SplitValues(element, SpecialCharacters.SPLITTER_YMD);
                    yield return ("StartPeriodMonth", month);
                    yield return ("StartPeriodDay", day);
                    break;
                }
                case LotUnitType.DAY_OF_WEEK:
                    yield return ("StartPeriodDayOfWeek", element.Value);
                    break;
                case LotUnitType.HOUR:
                    yield return ("StartPeriodHour", element.Value);
                    break;
                case LotUnitType.MINUTE:
                    yield return ("StartPeriodMin", element.Value);
                    break;
                case LotUnitType.HOUR_MIN:
                {
                    var (hour, min) = SplitValues(element, SpecialCharacters.SPLITTER_HM);
                    yield return ("StartPeriodHour", hour);
                    yield return ("StartPeriodMin", min);
                    break;
                }
                case LotUnitType.WEEK:
                    yield return ("StartPeriodWeek", element.Value);
                    break;
                default:
                    throw new NotSupportedException("不明なロット種類の単位です。");
            }
        }

        /// <summary>
        /// Mirrors the start resolver with End* property names; the two switches list the same
        /// units so the From and To of one period fill matching fields, and they must be kept in
        /// step.
        /// </summary>
        private IEnumerable<(string propName, string value)> ResolveToElementValues(XElement element, LotUnitType lotUnitType)
        {
            if (element is null) yield break;
            switch (lotUnitType)
            {
                case LotUnitType.YEAR:
                case LotUnitType.WEEK_BASED_YEAR:
                    yield return ("EndPeriodYear", element.Value);
                    break;
                case LotUnitType.MONTH:
                    yield return ("EndPeriodMonth", element.Value);
                    break;
                case LotUnitType.DAY:
                    yield return ("EndPeriodDay", element.Value);
                    break;
                case LotUnitType.YEAR_MONTH:
                {
                    var (year, month) = SplitValues(element, SpecialCharacters.SPLITTER_YMD);
                    yield return ("EndPeriodYear", year);
                    yield return ("EndPeriodMonth", month);
                    break;
                }
                case LotUnitType.MONTH_DAY:
                {
                    var (month, day) = SplitValues(element, SpecialCharacters.SPLITTER_YMD);
                    yield return ("EndPeriodMonth", month);
                    yield return ("EndPeriodDay", day);
                    break;
                }
                case LotUnitType.DAY_OF_WEEK:
                    yield return ("EndPeriodDayOfWeek", element.Value);
                    break;
                case LotUnitType.HOUR:
                    yield return ("EndPeriodHour", element.Value);
                    break;
                case LotUnitType.MINUTE:
                    yield return ("EndPeriodMin", element.Value);
                    break;
                case LotUnitType.HOUR_MIN:
                {
                    var (hour, min) = SplitValues(element, SpecialCharacters.SPLITTER_HM);
                    yield return ("EndPeriodHour", hour);
                    yield return ("EndPeriodMin", min);
                    break;
                }
                case LotUnitType.WEEK:
                    yield return ("EndPeriodWeek", element.Value);
                    break;
                default:
                    throw new NotSupportedException("不明なロット種類の単位です。");
            }
        }

        private void ParseLotPeriodCharacterForCounter(XElement element, XMarkDataParseSection sct)
        {
            var fromDef = XFunctionSettingsDef.LotPeriodCharacter_From;
            var toDef = XFunctionSettingsDef.LotPeriodCharacter_To;
            var lotCharDef = XFunctionSettingsDef.LotPeriodCharacter_LotCharacter;
            var schema = new ParsingElementLoader(element);
            schema.Load(fromDef);
            schema.Load(toDef);
            schema.Load(lotCharDef);
            schema.ValidateElements();

            // Counter lots have no From/To consistency check; the two values go directly to
            // StartPeriod and EndPeriod by property name.
            sct.ParseAndSetValue(schema[fromDef], "StartPeriod");
            sct.ParseAndSetValue(schema[toDef], "EndPeriod");
            sct.ParseAndSetValue(schema, lotCharDef);
        }

        private (string val0, string val1) SplitValues(XElement element, char splitter)
        {
            ThrowIf.Null(element, nameof(element));

            // The text is valid only when splitting gives exactly two parts and both pass
            // Int32Util.TryParse. With the splitter between them, "10" and "30" are returned as
            // those strings, still unparsed; one part, three parts or a non-numeric part throws
            // InconvertibleValue.
            string[] sources = (element.Value ?? string.Empty).Split(splitter);
            bool isValid = sources.Length == 2 && !sources.Any(i => !Int32Util.TryParse(i, out _));
            if (isValid)
            {
                return (sources[0], sources[1]);
            }
            throw element.CreateException(XMarkDataParseError.InconvertibleValue);
        }
    }
}
