/*
 * Applies external offset data elements to the offset slots of an ExternalOffsetSetting already
 * read into the scope. Write produces one such element per offset for ExtOffsetConverter. Reading
 * returns null because it updates an existing slot instead of creating a setting.
 */
using System;
using System.Linq;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
  // ----------------------------------------------------------------
  // 外部オフセットデータパラメータ要素変換クラス
  // ----------------------------------------------------------------
  internal class ExtOffsetDataParamConverter : ParamElementConverter
  {
    #region メソッド

    /// <summary>
    /// The offset's own OffsetValue is stored in value, which the reader uses as the slot index.
    /// </summary>
    internal unsafe void Write(
      ExtendableBuffer buffer,
      ref int position,
      ref int count,
      OffsetAdjustSetting offset)
    {
      var elementSize = sizeof(TExtOffsetDataParamElement);
      buffer.Alloc(elementSize);

      fixed (byte* buf = &buffer.Buffer[position])
      {
        var element = (TExtOffsetDataParamElement*)buf;

        element->super.element.type = 8195;
        element->super.element.size = (ushort)elementSize;
        element->super.param_type = 13;

        element->value = offset.OffsetValue;
        element->x = offset.OffsetX;
        element->y = offset.OffsetY;
        element->z = offset.OffsetZ;
        element->angle = offset.OffsetTheta;
        element->power = offset.Power;
      }

      count++;
      position += elementSize;
    }

    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      var element = (TExtOffsetDataParamElement*)paramEntry;

      // Uses the first ExternalOffsetSetting in the scope, so the mode element has to be read
      // before these data elements.
      var setting = scope.Settings.OfType<ExternalOffsetSetting>().FirstOrDefault();

      var offsetSettings = setting?.OffsetSettings;
      // The stored value doubles as the slot index. With four slots, value 3 updates
      // OffsetSettings[3] and value 4 is ignored.
      if (offsetSettings != null && element->value < offsetSettings.Count)
      {
        var offsetSetting = offsetSettings[element->value];

        offsetSetting.OffsetValue = element->value;
        offsetSetting.OffsetX = element->x;
        offsetSetting.OffsetY = element->y;
        offsetSetting.OffsetZ = element->z;
        offsetSetting.OffsetTheta = element->angle;
        offsetSetting.Power = element->power;
      }

      // 要素を追加しないので null を返します
      return null;
    }

    protected override void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      // ExtOffsetParamConverterクラスで処理を行うので、この要素単体での変換処理は
      // 不要です。
      throw new NotImplementedException();
    }
    #endregion
  }
}
