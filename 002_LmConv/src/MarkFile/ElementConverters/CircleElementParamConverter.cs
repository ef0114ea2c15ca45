/*
 * Converts one circle entry of a custom shape between its fixed binary parameter record and a
 * CircleElement. Reading treats the generic parameter pointer as the circle layout and returns
 * null when the record's shape type is not Circle. It copies the record's fields only when the
 * record's index is within the configured range. Writing fills one record of the struct's size at
 * the caller's position, then advances the caller's position and element count so the next
 * converter writes directly after it.
 */
namespace LmConv.MarkFile.ElementConverters {
  using System;
  using LmCore.MarkingData;
  using LmData.Properties;

  /// <summary>
  /// 図形要素の読込み/書込み機能をサポートするクラスです。
  /// </summary>
  internal class CircleElementParamConverter : ParamElementConverter {
    #region implements ParamElementConverter

    /// <summary>
    /// 継承クラスによって実装されている場合、指定された情報から、モデルのインスタンスを作成して返します。
    /// </summary>
    /// <param name="paramEntry">読込み用の情報を参照するポインタ</param>
    /// <param name="scope">返す自分の所有者であるオブジェクト</param>
    /// <returns>作成されたモデルのインスタンス</returns>
    protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope) {
      // The new CircleElement takes the custom shape as its owner, so any other kind of scope
      // throws instead of producing an element.
      var customshape = scope as CustomShapeObject;
      if (null == customshape) {
        throw new InvalidOperationException("scope isn't CustomShapeObject.");
      }

      var entry = (TZukeiCircleParamElement*)(paramEntry);
      // The cast on the previous line is only relied on once this check passes; a record of any
      // other shape type gives null instead of an element.
      if ((int)CustomShapeType.Circle != (int)entry->zukei_comm.type) {
        return null;
      }

      var setting = new CircleElement(customshape);
      // If the index is out of range, an element is still returned, but every property, including
      // ID, keeps its constructor value.
      if ((Constants.Default.CustomShapeElementIndexMin <= entry->zukei_comm.index) && (entry->zukei_comm.index <= Constants.Default.CustomShapeElementIndexMax)) {
        setting.ID = Convert.ToInt32(entry->zukei_comm.index);
        setting.IsEnabled = Convert.ToBoolean(entry->zukei_comm.enabled);
        setting.IsDashed = Convert.ToBoolean(entry->zukei_comm.dashed);
        // Convert.ToInt32 throws OverflowException for any source value outside the Int32 range.
        setting.DashedLineLength = Convert.ToInt32(entry->zukei_comm.dash_line_real);
        setting.DashedLinePitch = Convert.ToInt32(entry->zukei_comm.dash_line_empty);
        setting.CenterPositionX = Convert.ToInt32(entry->cent_x);
        setting.CenterPositionY = Convert.ToInt32(entry->cent_y);
        setting.Radius = Convert.ToInt32(entry->radius);
      }

      return setting;
    }

    /// <summary>
    /// 継承クラスによって実装されている場合、指定された情報をもとに、バッファーに格納可能な形式に変換します。
    /// </summary>
    /// <param name="setting">変換元の情報を提供するモデル</param>
    /// <param name="buffer">バッファーオブジェクト</param>
    /// <param name="position">格納開始位置</param>
    /// <param name="count">格納した要素数</param>
    protected override unsafe void WriteEntry(SettingBase setting, Common.ExtendableBuffer buffer, ref int position, ref int count) {
      var circle = setting as CircleElement;
      if (null == circle) {
        throw new InvalidOperationException("setting isn't CircleElement.");
      }

      // The struct size is used three times: for the space requested, for the header's size field
      // and for advancing position.
      var len = sizeof(TZukeiCircleParamElement);

      buffer.Alloc(len);
      // fixed takes the address of Buffer[position], so the space must be requested first to make
      // sure that element exists and the whole record fits.
      fixed (byte* p = &buffer.Buffer[position]) {
        var entry = (TZukeiCircleParamElement*)p;
        // The element type Param, the record size and the parameter type Zukei form the header
        // that identifies this record when the file is read back.
        entry->zukei_comm.super.element.type = (ushort)(ElementType.Param);
        entry->zukei_comm.super.element.size = (ushort)len;
        entry->zukei_comm.super.param_type = (ushort)ParamType.Zukei;
        entry->zukei_comm.index = Convert.ToUInt32(circle.ID);
        entry->zukei_comm.enabled = Convert.ToByte(circle.IsEnabled);
        // This is the value the reader compares with CustomShapeType.Circle, so a circle written
        // here is only read back as a circle if ShapeType holds that value.
        entry->zukei_comm.type = Convert.ToByte(circle.ShapeType);
        entry->zukei_comm.dashed = Convert.ToByte(circle.IsDashed);
        entry->zukei_comm.dash_line_real = circle.DashedLineLength;
        entry->zukei_comm.dash_line_empty = circle.DashedLinePitch;
        entry->cent_x = circle.CenterPositionX;
        entry->cent_y = circle.CenterPositionY;
        entry->radius = circle.Radius;
      }

      // Moving the shared cursor by exactly the record size keeps consecutive records packed
      // together, and count grows by one for each record written.
      position += len;
      count += 1;
    }
    #endregion
  }
}
