/*
 * Handles the reset element that accompanies each counter element. Reading finds the already-read
 * counter with the same ID, sets its daily-reset flag and returns null. Write is called from the
 * counter converter; the generic WriteEntry path is not supported.
 */
using System;
using System.Linq;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
  // ----------------------------------------------------------------
  // カウンタリセット設定要素変換クラス
  // ----------------------------------------------------------------
  internal class CounterResetParamConverter : ParamElementConverter
  {
    #region メソッド

    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      var element = (TCounterResetParamElement*)paramEntry;
      // Looks the counter up by ID among settings already in the scope, so the counter element
      // must be read before its reset element. With no match, the entry is ignored.
      var counter = scope?.Settings?.OfType<FunctionCounterSetting>().
        FirstOrDefault(s => s.ID == element->counter_id);
      if (counter != null)
      {
        // Only reset_type 1 means daily reset; every other value reads as false.
        counter.ResetEveryDay = element->reset_type == 1;
      }

      return null;
    }

    protected override void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      throw new NotImplementedException();
    }

    internal unsafe void Write(
      ExtendableBuffer buffer,
      ref int position,
      ref int count,
      FunctionCounterSetting setting)
    {
      var elementSize = sizeof(TCounterResetParamElement);
      buffer.Alloc(elementSize);

      fixed (byte* buf = &buffer.Buffer[position])
      {
        var element = (TCounterResetParamElement*)buf;

        element->super.element.type = 8195;
        element->super.element.size = (ushort)elementSize;
        element->super.param_type = 7;

        element->reset_type = setting.ResetEveryDay ? (byte)1 : (byte)0;

        element->counter_id = (sbyte)setting.ID;

        // The hour, minute and reset ID fields are always written as zero.
        element->hour = 0;
        element->minute = 0;
        element->reset_id = 0;
      }

      position += elementSize;
      count++;
    }
    #endregion
  }
}
