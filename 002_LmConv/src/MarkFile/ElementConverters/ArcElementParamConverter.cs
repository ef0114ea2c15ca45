/*
 * Converts the arc elements of a custom shape between the marking-file binary layout and
 * ArcElement settings. Reading casts the generic parameter entry to the arc layout and skips
 * entries whose shape type is not Arc. It copies the fields only when the stored index lies in the
 * configured range. Writing fills one arc layout at the caller's running position, then advances
 * that position and the element count.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace LmConv.MarkFile.ElementConverters
{
  internal class ArcElementParamConverter : ParamElementConverter
  {
    #region メソッド

    /// <summary>
    /// Returns null for a non-arc entry, so the caller adds nothing. Throws when the scope is not a
    /// custom shape, because an arc is always read into one.
    /// </summary>
    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      if (!(scope is CustomShapeObject customShapeObject))
      {
        throw new InvalidOperationException("scope isn't CustomShapeObject.");
      }

      var arcElement = (TZukeiArcParamElement*)paramEntry;

      if (arcElement->zukei_comm.type !=
          (int)CustomShapeType.Arc)
      {
        // 別の型なら変換しない。
        return null;
      }

      var setting = new ArcElement(customShapeObject);

      var minIndex = Constants.Default.CustomShapeElementIndexMin;
      var maxIndex = Constants.Default.CustomShapeElementIndexMax;

      // An index outside CustomShapeElementIndexMin..Max leaves every field at the values the
      // ArcElement constructor gave it, yet the setting is still returned.
      if (minIndex <= arcElement->zukei_comm.index &&
          arcElement->zukei_comm.index <= maxIndex)
      {
        setting.ID = Convert.ToInt32(arcElement->zukei_comm.index);
        setting.IsEnabled = Convert.ToBoolean(arcElement->zukei_comm.enabled);

        // 後方互換のために Zukei.zukei_comm.dashed を読み取る。
        setting.IsDashed = Convert.ToBoolean(arcElement->zukei_comm.dashed);

        setting.DashedLineLength =
          Convert.ToInt32(arcElement->zukei_comm.dash_line_real);
        setting.DashedLinePitch =
          Convert.ToInt32(arcElement->zukei_comm.dash_line_empty);

        setting.StartPositionX = Convert.ToInt32(arcElement->start_x);
        setting.StartPositionY = Convert.ToInt32(arcElement->start_y);
        setting.EndPositionX = Convert.ToInt32(arcElement->end_x);
        setting.EndPositionY = Convert.ToInt32(arcElement->end_y);

        setting.Radius = Convert.ToInt32(arcElement->radius);

        setting.Direction = EnumHelper.ConvertToEnum(
          Convert.ToInt32(arcElement->mark_direction),
          MySweepDirection.Clockwise);

        setting.OpenAngle = EnumHelper.ConvertToEnum(
          Convert.ToInt32(arcElement->open_angle),
          OpenAngleKind.Under180deg);
      }

      return setting;
    }

    protected override unsafe void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      if (!(setting is ArcElement arcElement))
      {
        throw new InvalidOperationException("setting isn't ArcElement.");
      }

      // Alloc is called before the address of Buffer[position] is taken, so the pinned pointer
      // refers to the buffer as it stands after the call.
      var elementSize = sizeof(TZukeiArcParamElement);
      buffer.Alloc(elementSize);

      fixed (byte* buf = &buffer.Buffer[position])
      {
        var element = (TZukeiArcParamElement*)buf;

        // The header takes fixed type and size values, and param_type tags the entry. ShapeType
        // goes into zukei_comm.type, which the reader compares with CustomShapeType.Arc before
        // accepting an entry.
        element->zukei_comm.super.element.type = 8195;
        element->zukei_comm.super.element.size = (ushort)elementSize;
        element->zukei_comm.super.param_type = 29;
        element->zukei_comm.index = Convert.ToUInt32(arcElement.ID);
        element->zukei_comm.enabled = Convert.ToByte(arcElement.IsEnabled);
        element->zukei_comm.type = Convert.ToByte(arcElement.ShapeType);
        element->zukei_comm.dashed = Convert.ToByte(arcElement.IsDashed);

        element->zukei_comm.dash_line_real = arcElement.DashedLineLength;
        element->zukei_comm.dash_line_empty = arcElement.DashedLinePitch;

        element->mark_direction = Convert.ToByte(arcElement.Direction);

        element->open_angle = Convert.ToByte(arcElement.OpenAngle);

        element->start_x = arcElement.StartPositionX;
        element->start_y = arcElement.StartPositionY;
        element->end_x = arcElement.EndPositionX;
        element->end_y = arcElement.EndPositionY;

        // A negative Radius wraps in this unsigned cast; for example, -1 is stored as 4294967295.
        element->radius = (uint)arcElement.Radius;
      }

      // Moving position past the element and bumping count lets the caller append the next element
      // directly after this one.
      position += elementSize;
      count++;
    }
    #endregion
  }
}
