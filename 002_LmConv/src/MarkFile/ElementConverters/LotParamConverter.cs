/*
 * Reads and writes lot parameter elements describing a FunctionLotSetting, and writes each kept
 * period as a following lot-period element through LotPeriodParamConverter. The unit is stored as
 * a unit code plus an option byte. A week-based year is written as the Year code with option 1,
 * and only files of version 1300 or later read that option back. Lot-period elements carry the
 * same lot_id and are written right after their lot, because reading a period looks the lot up by
 * that ID.
 */
using LmConv.Common;
using LmConv.Properties;
using LmCore.MarkingData;
using LmCore.Utility;
using System;

namespace LmConv.MarkFile.ElementConverters
{
    class LotParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            // A new setting is built for every lot element. Lot-period elements later search
            // scope.Settings for a lot with this ID to fill its periods.
            var setting = new FunctionLotSetting(scope);

            var element = (TLotParamElement*)paramEntry;
            setting.ID = element->lot_id;

            // Period is "C" or "M" plus a two-digit source ID. Source_type 1 with source_id 3
            // gives "C03"; source_type 0 with source_id 12 gives "M12".
            var isComment = element->source_type == 1;
            setting.Period = (isComment ? "C" : "M") + element->source_id.ToString("00");
            // Before version 1300 the option byte is not consulted, so such files never yield
            // WEEK_BASED_YEAR.
            setting.Unit = this.ReadingFileVersion >= 1300
                ? ConvertUnit(element->unit, element->unit_option)
                : ConvertUnit(element->unit);

            return setting;
        }

        protected override unsafe void WriteEntry(SettingBase setting, ExtendableBuffer buffer,
            ref int position, ref int count)
        {
            var lot = setting as FunctionLotSetting;
            if (lot == null) throw new InvalidOperationException("setting isn't FunctionLotSetting.");
            var size = sizeof(TLotParamElement);

            buffer.Alloc(size);
            fixed (byte* ptr = &buffer.Buffer[position])
            {
                var element = (TLotParamElement*)ptr;
                element->super.element.size = (ushort)size;
                element->super.element.type = (int)ElementType.ParamEntry;
                element->super.param_type = (int)ParamType.Lot;
                // The ID and target ID are narrowed to sbyte, so they round-trip only within
                // -128..127.
                element->lot_id = (sbyte)lot.ID;
                element->source_type = (byte)lot.LotTargetType;
                element->source_id = (sbyte)lot.TargetID;
                // ConvertUnit has no WEEK_BASED_YEAR case and falls back to the Year code. The
                // option byte on the next line carries the difference.
                element->unit = ConvertUnit(lot.Unit);
                element->unit_option = System.Convert.ToByte(lot.Unit == LotUnitType.WEEK_BASED_YEAR ? 1 : 0);
            }
            position += size;
            count++;

            // One period converter is reused for every period. Its records are appended directly
            // after the lot record.
            var subconv = new LotPeriodParamConverter();
            // The index passed is the period's position in PeriodSettings even when earlier
            // periods are skipped. The reader's ElementAtOrDefault(index) therefore puts the data
            // back into the same slot.
            for (int i = 0; i < lot.PeriodSettings.Count; i++)
            {
                var period = lot.PeriodSettings[i];

                // LmCore.CoreLib.MarkingData.MarkingFileValidator の UpdateFunctionLotSettings でやってることが Clean と同じ。
                // なので、Clean Not Required 状態だったら Write を呼ばない。
                // 具体的には、10 年周期なのに、期間がすべて空だったら、書く必要がない。
                if (!period.IsInitializeValue())
                {
                    // The per-period source type is 1 when the lot targets a counter, and 0
                    // otherwise.
                    subconv.Write(buffer, ref position, ref count,
                        lot.ID, i, period, lot.LotTargetType == LotTarget.COUNTER, lot.Unit);
                }
            }
        }

        /// <summary>
        /// Maps a stored unit code to LotUnitType. Any unknown code becomes YEAR.
        /// </summary>
        static LotUnitType ConvertUnit(byte type)
        {
            switch ((TLotParamElement.Unit)type)
            {
                case TLotParamElement.Unit.Year:
                    return LotUnitType.YEAR;
                case TLotParamElement.Unit.Month:
                    return LotUnitType.MONTH;
                case TLotParamElement.Unit.Day:
                    return LotUnitType.DAY;
                case TLotParamElement.Unit.YearMonth:
                    return LotUnitType.YEAR_MONTH;
                case TLotParamElement.Unit.MonthDay:
                    return LotUnitType.MONTH_DAY;
                case TLotParamElement.Unit.DayOfWeek:
                    return LotUnitType.DAY_OF_WEEK;
                case TLotParamElement.Unit.Hour:
                    return LotUnitType.HOUR;
                case TLotParamElement.Unit.Week:
                    return LotUnitType.WEEK;
                case TLotParamElement.Unit.Minute:
                    return LotUnitType.MINUTE;
                case TLotParamElement.Unit.HourMinute:
                    return LotUnitType.HOUR_MIN;
                default:
                    return LotUnitType.YEAR;
            }
        }

        /// <summary>
        /// Only Year with option 1 becomes WEEK_BASED_YEAR. Option 1 with any other unit is
        /// ignored, so Month with option 1 stays MONTH.
        /// </summary>
        static LotUnitType ConvertUnit(byte type, byte option)
        {
            return type == (byte)TLotParamElement.Unit.Year && option == 1
                ? LotUnitType.WEEK_BASED_YEAR
                : ConvertUnit(type);
        }

        /// <summary>
        /// Inverse of the code-to-unit mapping. WEEK_BASED_YEAR and any other unlisted unit fall
        /// back to the Year code.
        /// </summary>
        static byte ConvertUnit(LotUnitType type)
        {
            switch (type)
            {
                case LotUnitType.YEAR:
                    return (byte)TLotParamElement.Unit.Year;
                case LotUnitType.MONTH:
                    return (byte)TLotParamElement.Unit.Month;
                case LotUnitType.DAY:
                    return (byte)TLotParamElement.Unit.Day;
                case LotUnitType.YEAR_MONTH:
                    return (byte)TLotParamElement.Unit.YearMonth;
                case LotUnitType.MONTH_DAY:
                    return (byte)TLotParamElement.Unit.MonthDay;
                case LotUnitType.DAY_OF_WEEK:
                    return (byte)TLotParamElement.Unit.DayOfWeek;
                case LotUnitType.HOUR:
                    return (byte)TLotParamElement.Unit.Hour;
                case LotUnitType.WEEK:
                    return (byte)TLotParamElement.Unit.Week;
                case LotUnitType.MINUTE:
                    return (byte)TLotParamElement.Unit.Minute;
                case LotUnitType.HOUR_MIN:
                    return (byte)TLotParamElement.Unit.HourMinute;
                default:
                    return (byte)TLotParamElement.Unit.Year;
            }
        }
    }
}
