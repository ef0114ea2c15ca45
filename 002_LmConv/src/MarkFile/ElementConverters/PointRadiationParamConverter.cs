/*
 * Reads and writes one point-radiation setting per parameter element. Reading creates no setting.
 * It finds the PointRadiationElement with the same ID among the scope object's Settings,
 * overwrites its fields and returns null. Writing emits a fixed-size element holding the common
 * parameter header and the ID, enabled flag, time unit, power offset, radiation time and position.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using System.Linq;

namespace LmConv.MarkFile.ElementConverters
{
    internal class PointRadiationParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            var point = scope as PointRadiationObject;
            if (point == null)
            {
                throw new System.InvalidOperationException("scope isn't PointRadiationObject.");
            }

            var element = (TPointRadiationParamElement*)paramEntry;
            // The first setting whose ID matches the stored index is used; if none matches, the
            // entry changes nothing.
            var target = (
                from s in point.Settings.OfType<PointRadiationElement>()
                where s.ID == element->index
                select s)
            .FirstOrDefault();
            if (target != null)
            {
                var minid = LmData.Properties.Constants.Default.PointRadElementIndexMin;
                var maxid = LmData.Properties.Constants.Default.PointRadElementIndexMax;
                // The range check comes after the lookup, so a matched element with an
                // out-of-range index is left unchanged.
                if (minid <= element->index && element->index <= maxid)
                {
                    target.IsEnabled = System.Convert.ToBoolean(element->enabled);
                    // The raw time-unit byte is widened to int and passed to EnumHelper together
                    // with the element's current TimeUnit.
                    target.TimeUnit = EnumHelper.ConvertToEnum<RadiationTimeUnitOptions>(
                        System.Convert.ToInt32(element->time_unit),
                        target.TimeUnit);
                    target.LaserPowerOffset = System.Convert.ToInt32(element->power);
                    target.RadiationTime = System.Convert.ToInt32(element->time);
                    target.PositionX = element->x;
                    target.PositionY = element->y;
                }
            }
            return null;
        }

        protected override unsafe void WriteEntry(SettingBase setting,
            LmConv.Common.ExtendableBuffer buffer, ref int position, ref int count)
        {
            var s = setting as PointRadiationElement;
            if (s == null)
            {
                throw new System.InvalidOperationException("setting isn't PointRadiationElement.");
            }

            int size = sizeof(TPointRadiationParamElement);
            buffer.Alloc(size);
            fixed (byte* p = &buffer.Buffer[position])
            {
                var e = (TPointRadiationParamElement*)p;
                e->super.element.type = ELEMENT_TYPE.ELEMENT_TYPE_PARAM;
                e->super.element.size = (ushort)size;
                e->super.param_type = (ushort)GET_PARAM_TYPE.POINT_RAD_INFO;
                e->index = System.Convert.ToUInt32(s.ID);
                e->enabled = System.Convert.ToByte(s.IsEnabled);
                // Convert.ToByte on the enum uses its underlying value and throws
                // OverflowException if that value is above 255.
                e->time_unit = System.Convert.ToByte(s.TimeUnit);
                // Convert.ToUInt16 throws OverflowException when LaserPowerOffset is negative or
                // above 65535. ToUInt32 on the next line does the same for a negative
                // RadiationTime.
                e->power = System.Convert.ToUInt16(s.LaserPowerOffset);
                e->time = System.Convert.ToUInt32(s.RadiationTime);
                e->x = s.PositionX;
                e->y = s.PositionY;
            }
            position += size;

            count++;
        }
    }
}
