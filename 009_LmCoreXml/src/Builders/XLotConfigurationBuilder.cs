/*
 * Builds the lot configuration XML from a FunctionLotSetting: the lot's own Id, LotType and
 * LotUnit, then one LotPeriodCharacter child for each period setting worth writing. Each period's
 * From and To elements depend on two things: the lot target (counter or expiry date) and the lot
 * unit. The unit picks which period properties are read, either one property or two joined with a
 * separator. Each setting is read inside a section opened with BeginBuild, and that section is
 * disposed when the method returns.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static LmCore.Xml.Builders.Core.XMarkDataBuilder;
using static LmCore.Xml.Utilities.SpecialCharacters;

namespace LmCore.Xml.Builders
{
    /// <summary>
    /// ロット構成定義のXMLを構築します。
    /// </summary>
    /// <seealso cref="LmCore.Xml.Builders.Core.XMarkDataBuilder" />
    internal class XLotConfigurationBuilder : XMarkDataBuilder
    {
        /// <summary>
        /// XMLを構築します。
        /// </summary>
        /// <returns>構築したXML要素。</returns>
        protected override XElement Build()
        {
            // Only a FunctionLotSetting parameter is supported; any other parameter, including
            // null, falls through to the exception.
            switch (Parameter)
            {
                case FunctionLotSetting set:
                    return Build(set);
            }

            throw new NotImplementedException("構築対象の設定が指定されていません。");
        }

        private XElement Build(FunctionLotSetting setting)
        {
            using var sct = BeginBuild(setting);

            // Id is built without shouldSkipDefaultValue, unlike LotType and LotUnit, which are
            // passed shouldSkipDefaultValue: true.
            var el = Build(XFunctionSettingsDef.LotConfiguration);
            el.AddIfNotNull(sct.Build(XFunctionSettingsDef.LotConfiguration_Id));
            el.AddIfNotNull(sct.Build(XFunctionSettingsDef.LotConfiguration_LotType, shouldSkipDefaultValue: true));
            el.AddIfNotNull(sct.Build(XFunctionSettingsDef.LotConfiguration_LotUnit, shouldSkipDefaultValue: true));

            var periodCharactersElement = Build(XFunctionSettingsDef.LotPeriodCharacters);
            var target = setting.LotTargetType;
            var unit = setting.Unit;

            foreach (var s in FindLotPeriodSettings(setting))
            {
                // The id is the 1-based position in the full PeriodSettings list, not in the
                // filtered sequence, so filtered-out entries leave gaps. For example, if entry 1
                // is dropped and entry 2 is kept, the kept entry gets id 2.
                var id = setting.PeriodSettings.IndexOf(s) + 1;
                periodCharactersElement.AddIfNotNullOrEmpty(BuildLotPeriodCharacter(s, id, target, unit));
            }

            // The LotPeriodCharacters wrapper is passed to AddIfNotNullOrEmpty, so with no kept
            // periods it is not added.
            el.AddIfNotNullOrEmpty(periodCharactersElement);

            return el;
        }

        private static IEnumerable<FunctionLotPeriodSetting> FindLotPeriodSettings(FunctionLotSetting setting)
        {
            // An entry is dropped only when it still holds its initial values and its Data is null
            // or empty. A non-empty Data keeps an entry even if everything else is at its initial
            // value.
            return setting.PeriodSettings.Where(s => (!s.IsInitializeValue() || !string.IsNullOrEmpty(s.Data)));
        }

        private XElement BuildLotPeriodCharacter(FunctionLotPeriodSetting setting, int id, LotTarget targetType, LotUnitType unitType)
        {
            using var sct = BeginBuild(setting);

            // Both elements start as null, so an empty source leaves From or To absent rather than
            // failing.
            var (eFrom, eTo) = default((XElement, XElement));
            switch (targetType)
            {
                case LotTarget.COUNTER:
                    (eFrom, eTo) = BuildElementsForCounter(sct);
                    break;
                // Any target other than COUNTER, not just PERIOD_DATE, is treated as an expiry
                // period.
                case LotTarget.PERIOD_DATE:
                default:
                    (eFrom, eTo) = BuildElementsForExpiry(sct, unitType);
                    break;
            }

            var el = Build(XFunctionSettingsDef.LotPeriodCharacter);
            // The Id comes from the caller's list position, not from the period setting's section.
            el.AddIfNotNull(Build(XFunctionSettingsDef.LotPeriodCharacter_Id, id));
            el.AddIfNotNull(eFrom);
            el.AddIfNotNull(eTo);
            el.AddIfNotNull(sct.Build(XFunctionSettingsDef.LotPeriodCharacter_LotCharacter, shouldSkipDefaultValue: true));

            return el;
        }

        private (XElement From, XElement To) BuildElementsForExpiry(XMarkDataBuildSection sct, LotUnitType unitType)
        {
            (string From, string To)? aloneDef = null;
            (char, Func<string, string>, Func<string, string>, string, string, string, string)? multipleDef = null;

            // Each unit either names one start/end property pair (aloneDef) or two pairs joined by
            // a separator (multipleDef). The multipleDef tuple holds, in order: the separator, the
            // formatters for the first and second parts, the two From properties and the two To
            // properties.
            switch (unitType)
            {
                case LotUnitType.YEAR:
                // YEAR and WEEK_BASED_YEAR read the same properties, so they produce the same From
                // and To values.
                case LotUnitType.WEEK_BASED_YEAR:
                    aloneDef = ("StartPeriodYear", "EndPeriodYear");
                    break;
                case LotUnitType.MONTH:
                    aloneDef = ("StartPeriodMonth", "EndPeriodMonth");
                    break;
                case LotUnitType.DAY:
                    aloneDef = ("StartPeriodDay", "EndPeriodDay");
                    break;
                case LotUnitType.YEAR_MONTH:
                    multipleDef = (SPLITTER_YMD, _ => _, _ => _, "StartPeriodYear", "StartPeriodMonth", "EndPeriodYear", "EndPeriodMonth" );
                    break;
                case LotUnitType.MONTH_DAY:
                    multipleDef = (SPLITTER_YMD, _ => _, _ => _, "StartPeriodMonth", "StartPeriodDay", "EndPeriodMonth", "EndPeriodDay");
                    break;
                case LotUnitType.DAY_OF_WEEK:
                    aloneDef = ("StartPeriodDayOfWeek", "EndPeriodDayOfWeek");
                    break;
                case LotUnitType.HOUR:
                    aloneDef = ("StartPeriodHour", "EndPeriodHour");
                    break;
                case LotUnitType.MINUTE:
                    aloneDef = ("StartPeriodMin", "EndPeriodMin");
                    break;
                case LotUnitType.HOUR_MIN:
                    // Minutes are left-padded to two digits; for example, hour "9" and minute "5"
                    // give "9", then SPLITTER_HM, then "05".
                    multipleDef = (SPLITTER_HM, _ => _, s => s.PadLeft(2, '0'), "StartPeriodHour", "StartPeriodMin", "EndPeriodHour", "EndPeriodMin");
                    break;
                case LotUnitType.WEEK:
                    aloneDef = ("StartPeriodWeek", "EndPeriodWeek");
                    break;
                default:
                    // Any unit not listed here is rejected rather than written without From and
                    // To.
                    throw new NotSupportedException("不明なロット種類の単位です。");
            }

            var fromDef = XFunctionSettingsDef.LotPeriodCharacter_From;
            var toDef = XFunctionSettingsDef.LotPeriodCharacter_To;

            if (aloneDef.HasValue)
            {
                var (from, to) = aloneDef.Value;
                var elFrom = BuildElement(sct, fromDef, from);
                var elTo = BuildElement(sct, toDef, to);
                return (elFrom, elTo);
            }
            else if (multipleDef.HasValue)
            {
                var (s, ferFrom, ferTo, p1, p2, p3, p4) = multipleDef.Value;
                var elFrom = BuildElement(sct, fromDef, p1, p2, s, ferFrom, ferTo);
                var elTo = BuildElement(sct, toDef, p3, p4, s, ferFrom, ferTo);
                return (elFrom, elTo);
            }
            else
            {
                throw new NotSupportedException("不明なロット種類の単位です。");
            }
        }

        private (XElement From, XElement To) BuildElementsForCounter(XMarkDataBuildSection sct)
        {
            var fromDef = XFunctionSettingsDef.LotPeriodCharacter_From;
            var toDef = XFunctionSettingsDef.LotPeriodCharacter_To;
            // Counter periods ignore the lot unit and always read the StartPeriod and EndPeriod
            // properties.
            var elFrom = BuildElement(sct, fromDef, "StartPeriod");
            var elTo = BuildElement(sct, toDef, "EndPeriod");

            return (elFrom, elTo);
        }

        private XElement BuildElement(XMarkDataBuildSection sct, XPropertyDef baseDef, string propertyNameAlt)
        {
            // The copy keeps the base From/To definition but takes the given property name, so the
            // element keeps its From/To identity while the value comes from another property.
            var df = baseDef.Copy(propertyNameAlt);
            return sct.Build(df, shouldSkipDefaultValue: true);
        }

        private XElement BuildElement(XMarkDataBuildSection sct, XPropertyDef baseDef,
            string propertyNameAlt1, string propertyNameAlt2, char separater,
            Func<string, string> formatter1, Func<string, string> formatter2)
        {
            var df1 = baseDef.Copy(propertyNameAlt1);
            var df2 = baseDef.Copy(propertyNameAlt2);

            var e1 = sct.Build(df1, shouldSkipDefaultValue: true);
            var e2 = sct.Build(df2, shouldSkipDefaultValue: true);

            // The element is omitted only when both parts were skipped.
            if (e1 is null && e2 is null)
            {
                return null;
            }

            // Formatters also run on the empty string used for a missing part. Under HOUR_MIN, a
            // missing minute therefore becomes "00" and the value is still joined, for example
            // hour "7" gives "7", then the separator, then "00".
            var v1 = formatter1.Invoke(e1?.Value ?? string.Empty);
            var v2 = formatter2.Invoke(e2?.Value ?? string.Empty);

            // If either formatted part is empty, an empty element is written instead of half a
            // value with a dangling separator.
            if (string.IsNullOrEmpty(v1) || string.IsNullOrEmpty(v2))
            {
                return Build(baseDef, string.Empty);
            }

            var v = $@"{v1}{separater}{v2}";

            return Build(baseDef, v);
        }
    }
}
