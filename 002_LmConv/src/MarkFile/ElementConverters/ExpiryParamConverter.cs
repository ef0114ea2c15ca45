/*
 * Converts expiry (limit date) settings to and from parameter elements. Reading builds a
 * FunctionLimitDateSetting from the element. Writing fills one element at the caller's running
 * position. The two ConvertDateUnit overloads translate between the element's unit byte and
 * DateType, one for each direction.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
  // ----------------------------------------------------------------
  // 有効期限設定（LMファイル）
  // ----------------------------------------------------------------

  internal class ExpiryParamConverter : ParamElementConverter
  {
    #region メソッド

    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      var setting = new FunctionLimitDateSetting(scope);

      var element = (TExpiryParamElement*)paramEntry;

      setting.ID = element->expiry_id;
      setting.Limit = element->value;
      // An unknown unit byte throws ArgumentOutOfRangeException, so reading this element fails
      // instead of producing a setting.
      setting.DateUnitType = ConvertDateUnit(element->unit);
      setting.IsIncludeToday = Convert.ToBoolean(element->includes_today);

      return setting;
    }

    protected override unsafe void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      if (!(setting is FunctionLimitDateSetting paramSetting))
      {
        throw new InvalidOperationException(
          "setting isn't FunctionLimitDateSetting.");
      }

      var elementSize = sizeof(TExpiryParamElement);
      buffer.Alloc(elementSize);

      fixed (byte* buf = &buffer.Buffer[position])
      {
        var element = (TExpiryParamElement*)buf;

        element->super.element.size = (ushort)elementSize;
        element->super.element.type = 8195;
        element->super.param_type = 5;

        // The ID is narrowed to a signed byte, keeping only -128..127 unchanged.
        element->expiry_id = (sbyte)paramSetting.ID;
        element->value = paramSetting.Limit;
        element->unit = ConvertDateUnit(paramSetting.DateUnitType);
        element->includes_today = Convert.ToByte(paramSetting.IsIncludeToday);
      }

      position += elementSize;
      count++;
    }

    /// <summary>
    /// Maps the stored unit byte through TExpiryParamElement.Unit to the matching DateType; any
    /// byte without a case throws.
    /// </summary>
    private static DateType ConvertDateUnit(byte type)
    {
      switch ((TExpiryParamElement.Unit)type)
      {
        case TExpiryParamElement.Unit.Year:
          return DateType.YEAR;

        case TExpiryParamElement.Unit.Month:
          return DateType.MONTH;

        case TExpiryParamElement.Unit.Day:
          return DateType.DAY;

        case TExpiryParamElement.Unit.Hour:
          return DateType.HOUR;

        case TExpiryParamElement.Unit.Minute:
          return DateType.MIN;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// The inverse of the byte overload. A DateType outside the five handled units throws inside
    /// the fixed block, before position or count change.
    /// </summary>
    private static byte ConvertDateUnit(DateType type)
    {
      switch (type)
      {
        case DateType.YEAR:
          return (byte)TExpiryParamElement.Unit.Year;
        case DateType.MONTH:
          return (byte)TExpiryParamElement.Unit.Month;
        case DateType.DAY:
          return (byte)TExpiryParamElement.Unit.Day;
        case DateType.HOUR:
          return (byte)TExpiryParamElement.Unit.Hour;
        case DateType.MIN:
          return (byte)TExpiryParamElement.Unit.Minute;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    #endregion
  }
}
