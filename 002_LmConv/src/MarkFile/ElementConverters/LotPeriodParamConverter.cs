using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace LmConv.MarkFile.ElementConverters
{
    class LotPeriodParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            var element = (TLotPeriodParamElement*)paramEntry;

            var setting = (scope as MarkingFile)
                .Settings
                .OfType<FunctionLotSetting>()
                .SingleOrDefault(s => s.ID == element->lot_id);
            //[TRAC3-669] 参照できないときは、例外ではなく処理を抜ける.
            if (setting == null) return new FunctionLotPeriodSetting(null);

            var period = setting.GetPeriodSetting((int)element->index);
            if (period == null) return new FunctionLotPeriodSetting(null);

            SetSettingFromParam(element, period, setting.Unit);

            return new FunctionLotPeriodSetting(null);
        }

        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer,
            ref int position, ref int count)
        {
            throw new NotImplementedException();
        }

        static unsafe void SetSettingFromParam(
            TLotPeriodParamElement* tperiod, FunctionLotPeriodSetting period, LotUnitType unit)
        {
            switch (unit)
            {
                case LotUnitType.Year:
                case LotUnitType.LotNumOfDigiSets:
                    period.StartPeriodYear = ToNullable(tperiod->start_from);
                    period.EndPeriodYear = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.Month:
                    period.StartPeriodMonth = ToNullable(tperiod->start_from);
                    period.EndPeriodMonth = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.Day:
                    period.StartPeriodDay = ToNullable(tperiod->start_from);
                    period.EndPeriodDay = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.YearMonth:
                    period.StartPeriodYear = ToNullable(tperiod->start_from >> 8);
                    period.StartPeriodMonth = ToNullable(tperiod->start_from & 0xFF);
                    period.EndPeriodYear = ToNullable(tperiod->end_from >> 8);
                    period.EndPeriodMonth = ToNullable(tperiod->end_from & 0xFF);
                    break;
                case LotUnitType.MonthDay:
                    period.StartPeriodMonth = ToNullable(tperiod->start_from >> 8);
                    period.StartPeriodDay = ToNullable(tperiod->start_from & 0xFF);
                    period.EndPeriodMonth = ToNullable(tperiod->end_from >> 8);
                    period.EndPeriodDay = ToNullable(tperiod->end_from & 0xFF);
                    break;
                case LotUnitType.DayOfWeek:
                    period.StartPeriodDayOfWeek = (LotDayOfWeekType)(byte)(tperiod->start_from);
                    period.EndPeriodDayOfWeek = (LotDayOfWeekType)(byte)(tperiod->end_from);
                    break;
                case LotUnitType.Hour:
                    period.StartPeriodHour = ToNullable(tperiod->start_from);
                    period.EndPeriodHour = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.Week:
                    period.StartPeriodWeek = ToNullable(tperiod->start_from);
                    period.EndPeriodWeek = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.Minute:
                    period.StartPeriodMin = ToNullable(tperiod->start_from);
                    period.EndPeriodMin = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.HourMinute:
                    period.StartPeriodHour = ToNullable(tperiod->start_from >> 8);
                    period.StartPeriodMin = ToNullable(tperiod->start_from & 0xFF);
                    period.EndPeriodHour = ToNullable(tperiod->end_from >> 8);
                    period.EndPeriodMin = ToNullable(tperiod->end_from & 0xFF);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void SetParamFromSetting(
            FunctionLotPeriodSetting period, LotUnitType type, out int startFrom, out int endBy)
        {
            switch (type)
            {
                case LotUnitType.Year:
                case LotUnitType.LotNumOfDigiSets:
                    startFrom = ToInt(period.StartPeriodYear);
                    endBy = ToInt(period.EndPeriodYear);
                    break;
                case LotUnitType.Month:
                    startFrom = ToInt(period.StartPeriodMonth);
                    endBy = ToInt(period.EndPeriodMonth);
                    break;
                case LotUnitType.Day:
                    startFrom = ToInt(period.StartPeriodDay);
                    endBy = ToInt(period.EndPeriodDay);
                    break;
                case LotUnitType.YearMonth:
                    startFrom = (ToInt(period.StartPeriodYear) << 8) | ToInt(period.StartPeriodMonth);
                    endBy = (ToInt(period.EndPeriodYear) << 8) | ToInt(period.EndPeriodMonth);
                    break;
                case LotUnitType.MonthDay:
                    startFrom = (ToInt(period.StartPeriodMonth) << 8) | ToInt(period.StartPeriodDay);
                    endBy = (ToInt(period.EndPeriodMonth) << 8) | ToInt(period.EndPeriodDay);
                    break;
                case LotUnitType.DayOfWeek:
                    startFrom = (int)period.StartPeriodDayOfWeek;
                    endBy = (int)period.EndPeriodDayOfWeek;
                    break;
                case LotUnitType.Hour:
                    startFrom = ToInt(period.StartPeriodHour);
                    endBy = ToInt(period.EndPeriodHour);
                    break;
                case LotUnitType.Week:
                    startFrom = ToInt(period.StartPeriodWeek);
                    endBy = ToInt(period.EndPeriodWeek);
                    break;
                case LotUnitType.Minute:
                    startFrom = ToInt(period.StartPeriodMin);
                    endBy = ToInt(period.EndPeriodMin);
                    break;
                case LotUnitType.HourMinute:
                    startFrom = (ToInt(period.StartPeriodHour) << 8) | ToInt(period.StartPeriodMin);
                    endBy = (ToInt(period.EndPeriodHour) << 8) | ToInt(period.EndPeriodMin);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static int? ToNullable(int value)
        {
            return value == -1 ? (int?)null : value;
        }

        private static int ToInt(int? value)
        {
            return value ?? -1;
        }

        private static void SetString(nint textParam, string str)
        {
            if (str.Length > MarkFileSpec.MaxLengthOfLotText)
            {
                throw new ArgumentOutOfRangeException();
            }

            var bytes = EncodingBox.Unicode.GetBytes(str);
            Marshal.Copy(bytes, 0, textParam, bytes.Length);
        }
    }
}
