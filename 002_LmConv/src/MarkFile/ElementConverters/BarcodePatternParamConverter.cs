/*
 * Maps pattern parameter entries onto the pattern settings held by a QR code or Data Matrix
 * object. Reading picks the target setting from the object's barcode kind and the entry's pattern
 * number. It updates that setting in place, with some fields gated by the file version, and
 * returns null so no new setting is added. Writing goes through Write, where the caller supplies
 * the object id and pattern number; the generic WriteEntry path is not supported.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
  internal class BarcodePatternParamConverter : ParamElementConverter
  {
    #region メソッド

    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      if (!(scope is BarcodeObject barcodeObject))
      {
        throw new InvalidOperationException("scope isn't BarcodeObject.");
      }

      var element = (TBarcodePatternParamElement*)paramEntry;

      // Stays null, and the entry is ignored, when the kind is outside the QR and Data Matrix
      // families, when the scope's type does not match its kind, or when the pattern number has no
      // case.
      TwoDimCodePatternSetting patterSetting = null;

      switch (barcodeObject.Kind)
      {
        case BarcodeKind.IQR:
        case BarcodeKind.MicroQRCode:
        case BarcodeKind.QR:
          // The kind alone is not enough: the scope must also be a QRCodeObject to expose the QR
          // pattern settings.
          if (scope is QRCodeObject qrObject)
          {
            switch (element->pattern)
            {
              case 0: // QR コードのマージン幅
                patterSetting = qrObject.Margin;
                break;
              case 1: // QR コードのマークを出力するモジュールのパターン
                patterSetting = qrObject.DarkModule;
                break;
              case 2: // QR コードのマークを出力しないモジュールのパターン
                patterSetting = qrObject.LightModule;
                break;
              case 3: // QR コードの位置 (アライメント) パターン
                patterSetting = qrObject.Alignment;
                break;
              case 4: // QR コードの位置検出パターン
                patterSetting = qrObject.Finder;
                break;
            }
          }

          break;

        case BarcodeKind.DataMatrix:
        case BarcodeKind.GS1DataMatrix:
          if (scope is DataMatrixObject dm2Object)
          {
            switch (element->pattern)
            {
              case 0: // Data Matrix のマージン
                patterSetting = dm2Object.QuietZone;
                break;
              case 1: // Data Matrix のマークを出力するモジュールのパターン
                patterSetting = dm2Object.MarkModule;
                break;
              case 2: // Data Matrix のマークを出力しないモジュールのパターン
                patterSetting = dm2Object.SpaceModule;
                break;
              case 3: // Data Matrix のボーダーパターン
                patterSetting = dm2Object.Border;
                break;
            }
          }

          break;
      }

      if (patterSetting != null)
      {
        patterSetting.PatternCode = element->code;
        // Fields absent from older file versions are left unchanged. Enabled needs version 101,
        // pulse needs 119 and repeat needs 2000, while code, power and speed are always read.
        if (ReadingFileVersion >= 101)
        {
          patterSetting.Enabled = Convert.ToBoolean(element->enabled);
        }

        patterSetting.LaserPowerOffset = element->power;
        patterSetting.ScanSpeedOffset = element->speed;

        if (ReadingFileVersion >= 119)
        {
          patterSetting.PulseCycleOffset = Convert.ToInt32(element->pulse);
        }

        if (ReadingFileVersion >= 2000)
        {
          patterSetting.RepeatPrintCount = element->repeat;
        }
      }

      // Null is returned even after an update, because the change is written directly into the
      // barcode object's existing setting.
      return null;
    }

    protected override void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      /* BarcodePatternPrarmConverter では file ver.2.3.1 以前の制御コマンド */
      /* への変換には対応しない。                                         */
      throw new NotImplementedException();
    }

    /// <summary>
    /// The caller supplies objectID and pattern because the setting does not carry them. The reader
    /// maps pattern numbers 0 to 4 back onto the object's settings.
    /// </summary>
    internal unsafe void Write(
      ExtendableBuffer buffer,
      ref int position,
      ref int count,
      int objectID,
      int pattern,
      TwoDimCodePatternSetting patternSetting)
    {
      var elementSize = sizeof(TBarcodePatternParamElement);
      buffer.Alloc(elementSize);

      TBarcodePatternParamElement* element;
      fixed (byte* buf = &buffer.Buffer[position])
      {
        element = (TBarcodePatternParamElement*)buf;

        element->super.element.type = 8195;
        element->super.element.size = (ushort)elementSize;
        element->super.param_type = 14;

        // objectID is narrowed to 16 bits and pattern to 8 bits, so larger values lose their high
        // bits.
        element->object_id = (ushort)objectID;
        element->pattern = (byte)pattern;
        element->enabled = Convert.ToByte(patternSetting.Enabled);
        element->code = (ushort)patternSetting.PatternCode;
        element->power = (ushort)patternSetting.LaserPowerOffset;
        element->speed = (ushort)patternSetting.ScanSpeedOffset;

        // The (ushort) casts keep the low 16 bits, so -1 becomes 65535. The pulse offset is
        // stored the same way.
        element->pulse = (ushort)patternSetting.PulseCycleOffset;

        element->repeat = (ushort)patternSetting.RepeatPrintCount;
      }

      position += elementSize;
      count++;
    }

    #endregion
  }
}
