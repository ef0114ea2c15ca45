/*
 * Converts the finder setting, which carries only a reference Z value, between the marking file
 * and one parameter element. Reading requires the scope to be the marking file itself and returns
 * a new FinderSetting. Writing fills one element at the running position and advances position and
 * count.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
  // ----------------------------------------------------------------
  // ファインダー設定要素変換クラス
  // ----------------------------------------------------------------

  internal class FinderParamConverter : ParamElementConverter
  {
    #region メソッド

    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      // A finder setting belongs to the whole marking file, so any other scope throws.
      if (!(scope is MarkingFile markingFile))
      {
        throw new InvalidOperationException(
          "scope isn't MarkingFile.");
      }

      var element = (TFinderParamElement*)paramEntry;

      return new FinderSetting(markingFile)
      {
        ReferenceZ = element->reference_z,
      };
    }

    protected override unsafe void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      if (!(setting is FinderSetting paramSetting))
      {
        throw new InvalidOperationException(
          "setting isn't FinderSetting.");
      }

      // ファインダー設定の要素を追加
      var elementSize = sizeof(TFinderParamElement);
      // Alloc runs before the pinned address is taken, so the pointer refers to the buffer as it
      // stands after the call.
      buffer.Alloc(elementSize);

      fixed (byte* buf = &buffer.Buffer[position])
      {
        var element = (TFinderParamElement*)buf;

        element->super.element.type = 8195;
        element->super.element.size = (ushort)elementSize;
        element->super.param_type = 31;

        element->reference_z = paramSetting.ReferenceZ;
      }

      position += elementSize;
      count++;
    }

    #endregion
  }
}
