/*
 * Converts the external offset mode setting together with its per-slot offset values. Reading
 * returns an ExternalOffsetSetting that holds only the mode; the slot values arrive in later
 * elements, which the data converter applies to this setting. Writing emits the mode element, then
 * one data element for each offset that is not at its initial value.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
  // ----------------------------------------------------------------
  // 外部オフセット設定要素変換クラス
  // ----------------------------------------------------------------

  internal class ExtOffsetConverter : ParamElementConverter
  {
    #region メソッド

    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      var element = (TExtOffsetParamElement*)paramEntry;

      var setting = new ExternalOffsetSetting(scope);

      // An unknown mode value throws ArgumentOutOfRangeException.
      setting.Usage = ConvertExtOffsetMode(element->mode);

      return setting;
    }

    protected override unsafe void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      if (!(setting is ExternalOffsetSetting extOffsetSetting))
      {
        throw new InvalidOperationException(
          "setting isn't ExternalOffsetSetting.");
      }

      // 外部オフセット設定の要素を追加
      var elementSize = sizeof(TExtOffsetParamElement);
      buffer.Alloc(elementSize);

      fixed (byte* buf = &buffer.Buffer[position])
      {
        var element = (TExtOffsetParamElement*)buf;

        element->super.element.size = (ushort)elementSize;
        element->super.element.type = 8195;
        element->super.param_type = 12;

        element->mode = ConvertExtOffsetMode(extOffsetSetting.Usage);
      }

      position += elementSize;
      count++;

      // 外部オフセット設定を作成
      var extOffsetDataParamConverter =
        new ExtOffsetDataParamConverter();
      // Offsets at their initial values are skipped, so a setting holding only initial offsets
      // produces just the mode element. Each offset that is written adds one more element and
      // raises count.
      foreach (var offset in extOffsetSetting.OffsetSettings)
      {
        if (offset.IsInitializeValue())
        {
          // 初期値の場合は出力しない。
          continue;
        }

        extOffsetDataParamConverter.Write(
          buffer,
          ref position,
          ref count,
          offset);
      }
    }

    /// <summary>
    /// Reading maps through the TExtOffsetParamElement.Mode enum, while the write overload below
    /// returns literal codes.
    /// </summary>
    private static ExternalOffsetUsage ConvertExtOffsetMode(ushort type)
    {
      switch ((TExtOffsetParamElement.Mode)type)
      {
        case TExtOffsetParamElement.Mode.NoUsed:
          return ExternalOffsetUsage.NO_USED;

        case TExtOffsetParamElement.Mode.Low10bit:
          return ExternalOffsetUsage.LOW10BIT;

        case TExtOffsetParamElement.Mode.Low8bit:
          return ExternalOffsetUsage.LOW8BIT;

        case TExtOffsetParamElement.Mode.Low4bit:
          return ExternalOffsetUsage.LOW4BIT;

        case TExtOffsetParamElement.Mode.Serial:
          return ExternalOffsetUsage.SERIAL_DATA;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Codes rise with the number of bits used, from 1 for 4 bits to 3 for 10 bits, with 0 for
    /// unused and 4 for serial data. Any other usage throws.
    /// </summary>
    private static byte ConvertExtOffsetMode(ExternalOffsetUsage type)
    {
      switch (type)
      {
        case ExternalOffsetUsage.NO_USED: return 0;
        case ExternalOffsetUsage.LOW10BIT: return 3;
        case ExternalOffsetUsage.LOW8BIT: return 2;
        case ExternalOffsetUsage.LOW4BIT: return 1;
        case ExternalOffsetUsage.SERIAL_DATA: return 4;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    #endregion
  }
}
