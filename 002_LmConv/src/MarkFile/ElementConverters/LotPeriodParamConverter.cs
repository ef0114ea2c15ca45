/*
 * Decodes and encodes the entries for a lot's periods. Each entry holds a start value, an end
 * value and a text, stored against a lot ID and a period index. Reading creates neither a lot nor
 * a period: it finds the FunctionLotSetting with the matching ID in scope, takes the existing
 * period at the stored index and fills it, using that lot's Unit to unpack start and end. Writing
 * happens only through the internal Write, which LotParamConverter calls for each period it keeps;
 * the unit decides which period fields are packed into the two integers. An empty value is stored
 * as -1.
 */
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

            // SingleOrDefault returns null when no lot has this ID and throws when more than one
            // does. Such an exception propagates out of ReadEntry after the trailing strings have
            // been skipped.
            var setting = scope
                .Settings
                .OfType<FunctionLotSetting>()
                .SingleOrDefault(s => s.ID == element->lot_id);
            //[TRAC3-669] 参照できないときは、例外ではなく処理を抜ける.
            if (setting == null) return new FunctionLotPeriodSetting(null);

            // An index past the end of PeriodSettings gives null instead of throwing, and the
            // element is then ignored.
            var period = setting.PeriodSettings.ElementAtOrDefault((int)element->index);
            if (period == null) return new FunctionLotPeriodSetting(null);

            // The lot's Unit must already be set, because it decides how start_from and end_from
            // are split.
            SetSettingFromParam(element, period, setting.Unit);
            // The string is built from the fixed text field up to its first null character.
            period.Data = new string(element->text);

            // A fresh, unattached period setting is returned instead of null, so the base class
            // has an object to give a trailing Name string to. The decoded data has already gone
            // into the lot's own period.
            return new FunctionLotPeriodSetting(null);
        }

        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer,
            ref int position, ref int count)
        {
            // Periods are never written through the base dispatch. GetWriter has no lot-period
            // case, and LotParamConverter calls Write directly.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes one period of the lot <paramref name="lotId"/> at <paramref name="index"/>: the
        /// start and end packed for <paramref name="unit"/>, and the period's text.
        /// </summary>
        internal unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count,
            int lotId, int index, FunctionLotPeriodSetting period, bool isComment, LotUnitType unit)
        {
            // The period is packed into two integers before the buffer is touched, so an
            // unsupported unit throws before any space is allocated.
            SetParamFromSetting(period, unit, out var startFrom, out var endBy);

            var size = sizeof(TLotPeriodParamElement);
            buffer.Alloc(size);
            fixed (byte* ptr = &buffer.Buffer[position])
            {
                var element = (TLotPeriodParamElement*)ptr;
                element->super.element.size = (ushort)size;
                element->super.element.type = (int)ElementType.ParamEntry;
                element->super.param_type = (int)ParamType.LotPeriod;
                element->lot_id = (sbyte)lotId;
                // Stored as 1 or 0 from the caller's flag. LotParamConverter passes true for
                // counter-targeted lots.
                element->source_type = (byte)(isComment ? 1 : 0);
                element->index = (ushort)index;
                element->start_from = startFrom;
                element->end_from = endBy;
                // The text is copied straight into the record's fixed text field through its
                // address. Null Data is written as an empty string.
                SetString((nint)element->text, period.Data ?? string.Empty);
            }
            position += size;
            count++;
        }

        /// <summary>
        /// Single-field units copy each stored value into one field. Two-field units split it into
        /// a high part (bits 8 and up) and a low byte; for YEAR_MONTH, 1283 (0x0503) gives year 5
        /// and month 3.
        /// </summary>
        static unsafe void SetSettingFromParam(
            TLotPeriodParamElement* tperiod, FunctionLotPeriodSetting period, LotUnitType unit)
        {
            switch (unit)
            {
                case LotUnitType.YEAR:
                case LotUnitType.WEEK_BASED_YEAR:
                    // A stored -1 becomes null.
                    period.StartPeriodYear = ToNullable(tperiod->start_from);
                    period.EndPeriodYear = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.MONTH:
                    period.StartPeriodMonth = ToNullable(tperiod->start_from);
                    period.EndPeriodMonth = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.DAY:
                    period.StartPeriodDay = ToNullable(tperiod->start_from);
                    period.EndPeriodDay = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.YEAR_MONTH:
                    period.StartPeriodYear = ToNullable(tperiod->start_from >> 8);
                    period.StartPeriodMonth = ToNullable(tperiod->start_from & 0xFF);
                    period.EndPeriodYear = ToNullable(tperiod->end_from >> 8);
                    period.EndPeriodMonth = ToNullable(tperiod->end_from & 0xFF);
                    break;
                case LotUnitType.MONTH_DAY:
                    period.StartPeriodMonth = ToNullable(tperiod->start_from >> 8);
                    period.StartPeriodDay = ToNullable(tperiod->start_from & 0xFF);
                    period.EndPeriodMonth = ToNullable(tperiod->end_from >> 8);
                    period.EndPeriodDay = ToNullable(tperiod->end_from & 0xFF);
                    break;
                case LotUnitType.DAY_OF_WEEK:
                    // Day of week is cast through a byte to LotDayOfWeekType, without the
                    // -1-to-null step the other fields use.
                    period.StartPeriodDayOfWeek = (LotDayOfWeekType)(byte)(tperiod->start_from);
                    period.EndPeriodDayOfWeek = (LotDayOfWeekType)(byte)(tperiod->end_from);
                    break;
                case LotUnitType.HOUR:
                    period.StartPeriodHour = ToNullable(tperiod->start_from);
                    period.EndPeriodHour = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.WEEK:
                    period.StartPeriodWeek = ToNullable(tperiod->start_from);
                    period.EndPeriodWeek = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.MINUTE:
                    period.StartPeriodMin = ToNullable(tperiod->start_from);
                    period.EndPeriodMin = ToNullable(tperiod->end_from);
                    break;
                case LotUnitType.HOUR_MIN:
                    period.StartPeriodHour = ToNullable(tperiod->start_from >> 8);
                    period.StartPeriodMin = ToNullable(tperiod->start_from & 0xFF);
                    period.EndPeriodHour = ToNullable(tperiod->end_from >> 8);
                    period.EndPeriodMin = ToNullable(tperiod->end_from & 0xFF);
                    break;
                default:
                    // Units without a case throw ArgumentOutOfRangeException. ReadEntry still
                    // steps past the element and its strings before rethrowing.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Inverse of SetSettingFromParam: null fields become -1, and two-field units put the first
        /// field in bits 8 and up and the second in the low byte. Year 5 with month 3 gives (5
        /// &lt;&lt; 8) | 3 = 1283.
        /// </summary>
        private static void SetParamFromSetting(
            FunctionLotPeriodSetting period, LotUnitType type, out int startFrom, out int endBy)
        {
            switch (type)
            {
                case LotUnitType.YEAR:
                case LotUnitType.WEEK_BASED_YEAR:
                    startFrom = ToInt(period.StartPeriodYear);
                    endBy = ToInt(period.EndPeriodYear);
                    break;
                case LotUnitType.MONTH:
                    startFrom = ToInt(period.StartPeriodMonth);
                    endBy = ToInt(period.EndPeriodMonth);
                    break;
                case LotUnitType.DAY:
                    startFrom = ToInt(period.StartPeriodDay);
                    endBy = ToInt(period.EndPeriodDay);
                    break;
                case LotUnitType.YEAR_MONTH:
                    startFrom = (ToInt(period.StartPeriodYear) << 8) | ToInt(period.StartPeriodMonth);
                    endBy = (ToInt(period.EndPeriodYear) << 8) | ToInt(period.EndPeriodMonth);
                    break;
                case LotUnitType.MONTH_DAY:
                    startFrom = (ToInt(period.StartPeriodMonth) << 8) | ToInt(period.StartPeriodDay);
                    endBy = (ToInt(period.EndPeriodMonth) << 8) | ToInt(period.EndPeriodDay);
                    break;
                case LotUnitType.DAY_OF_WEEK:
                    startFrom = (int)period.StartPeriodDayOfWeek;
                    endBy = (int)period.EndPeriodDayOfWeek;
                    break;
                case LotUnitType.HOUR:
                    startFrom = ToInt(period.StartPeriodHour);
                    endBy = ToInt(period.EndPeriodHour);
                    break;
                case LotUnitType.WEEK:
                    startFrom = ToInt(period.StartPeriodWeek);
                    endBy = ToInt(period.EndPeriodWeek);
                    break;
                case LotUnitType.MINUTE:
                    startFrom = ToInt(period.StartPeriodMin);
                    endBy = ToInt(period.EndPeriodMin);
                    break;
                case LotUnitType.HOUR_MIN:
                    startFrom = (ToInt(period.StartPeriodHour) << 8) | ToInt(period.StartPeriodMin);
                    endBy = (ToInt(period.EndPeriodHour) << 8) | ToInt(period.EndPeriodMin);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static int? ToNullable(int value)
        {
            // Only -1 marks an empty value. Any other number, including other negatives, is kept.
            return value == -1 ? (int?)null : value;
        }

        private static int ToInt(int? value)
        {
            return value ?? -1;
        }

        private static void SetString(nint textParam, string str)
        {
            // Strings longer than MarkFileSpec.MaxLengthOfLotText characters are rejected before
            // anything is copied.
            if (str.Length > MarkFileSpec.MaxLengthOfLotText)
            {
                throw new ArgumentOutOfRangeException();
            }

            // The bytes EncodingBox.Unicode produces for the string are copied to the field's
            // address.
            var bytes = EncodingBox.Unicode.GetBytes(str);
            Marshal.Copy(bytes, 0, textParam, bytes.Length);
        }
    }
}
