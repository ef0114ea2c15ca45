/*
 * Converts counter settings to and from parameter elements. Reading builds a
 * FunctionCounterSetting from one counter element. Writing emits the counter element followed
 * immediately by its reset element, so one setting produces two elements and count grows by two.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
  internal class CounterParamConverter : ParamElementConverter
  {
    #region メソッド

    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      var setting = new FunctionCounterSetting(scope);

      var element = (TCounterParamElement*)paramEntry;

      setting.ID = element->counter_id;
      setting.CountSourceID = element->source_id;
      // The stored values are unsigned and are cast to int, so values above int.MaxValue come back
      // negative.
      setting.InitialValue = (int)element->initial;
      setting.EndValue = (int)element->end;
      setting.StepValue = (int)element->step;

      return setting;
    }

    protected override unsafe void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      if (!(setting is FunctionCounterSetting counterSetting))
      {
        throw new InvalidOperationException(
          "setting isn't FunctionCounterSetting.");
      }

      // カウンタ設定のパラメータ情報の要素を追加
      var elementSize = sizeof(TCounterParamElement);
      buffer.Alloc(elementSize);

      fixed (byte* buf = &buffer.Buffer[position])
      {
        var element = (TCounterParamElement*)buf;

        element->super.element.size = (ushort)elementSize;
        element->super.element.type = 8195;
        element->super.param_type = 6;

        // IDs are narrowed to signed bytes, so only -128..127 survive unchanged.
        element->counter_id = (sbyte)counterSetting.ID;
        element->source_id = (sbyte)counterSetting.CountSourceID;
        element->initial = (uint)counterSetting.InitialValue;
        element->end = (uint)counterSetting.EndValue;
        element->step = (uint)counterSetting.StepValue;
      }

      position += elementSize;
      count++;

      // カウンタリセット設定のパラメータ情報の要素を追加
      var resetConverter = new CounterResetParamConverter();
      // The reset element is read back by matching counter_id against counters already in the
      // scope, so it has to follow the counter element.
      resetConverter.Write(buffer, ref position, ref count, counterSetting);
    }

    #endregion
  }
}
