/*
 * Extracts oscillator identity strings and alarm counters from fixed offsets of a 160-byte
 * notification block and writes them into objects the caller supplies. A short buffer or a null
 * target leaves the target untouched.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using LmCore.MarkingData;

namespace LmCore.Utility
{
  /// <summary>
  /// 発振器情報通知電文のスタックに関する解釈を支援するクラスです。
  /// </summary>
  [ExcludeFromCodeCoverage]
  internal class OscillatorInfoInterpreter
  {
    internal const int ByteLength = 160;

    internal OscillatorInfoInterpreter()
    {
    }
    internal void TakeLaserInfo(byte[] blob, OscillatorInfo info)
    {
      if (blob == null || ByteLength > blob.Length || info == null)
        return;

      if (info != null)
      {
        // Id spans bytes 16 to 59, serial 60 to 83 and revision 84 to 135.
        info.Id       = this.GetString(blob, 16, 44);
        info.Serial   = this.GetString(blob, 60, 24);
        info.Revision = this.GetString(blob, 84, 52);
      }
    }
    internal void TakeAlarmInfo(byte[] blob, OscillatorAlarmInfo info)
    {
      if (blob == null || ByteLength > blob.Length || info == null)
        return;

      // A 4-byte count at offset 136 is followed by five 2-byte counts at 140 to 149. BitConverter
      // reads them in the machine's byte order.
      info.BackReflectionCount     = BitConverter.ToInt32(blob, 136);
      info.MainSupplyAlarmCount    = BitConverter.ToInt16(blob, 140);
      info.HkSupplyAlarmCount      = BitConverter.ToInt16(blob, 142);
      info.SystemAlarmCount        = BitConverter.ToInt16(blob, 144);
      info.TemperatureAlarmCount   = BitConverter.ToInt16(blob, 146);
      info.HeadTemperatureAlarmCount = BitConverter.ToInt16(blob, 148);
    }
    private string GetString(byte [] blob, int index, int count)
    {
      // Trailing NUL padding is removed, so the bytes "AB\0\0" give "AB"; NULs inside the text are
      // kept.
      return (EncodingBox.ASCII.GetString(blob, index, count))?.TrimEnd('\x0000') ?? string.Empty;
    }
  }
}
