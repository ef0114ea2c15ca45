/*
 * Converts general settings and writes the records that follow them. Reading copies the mirror and
 * offset fields, then adds groups of fields gated by MarkFileVersion thresholds, so older files
 * leave the newer properties at their constructor values. Writing stores the general record, then
 * calls other converters on the same buffer and cursor in a fixed order: position correction, one
 * verification record chosen by the image inspection settings, and the trigger record. Because
 * position and count are shared by reference, these records land one after another and the
 * caller's count includes all of them.
 */
namespace LmConv.MarkFile.ElementConverters {
  using System;
  using LmData;

  /// <summary>
  /// 汎用設定の読込/書込機能を提供するクラスです。
  /// </summary>
  internal class GeneralParamConverter : ParamElementConverter {
    #region implements ParamElementConverter

    /// <summary>
    /// 汎用設定を読込み用の情報からモデルのインスタンスに変換します。
    /// </summary>
    /// <param name="paramEntry">読込み用の情報を参照するポインタ</param>
    /// <param name="scope">返す汎用設定の親</param>
    /// <returns>作成された汎用設定</returns>
    protected override unsafe LmCore.MarkingData.SettingBase ReadTypeSpecified(TParamElement* paramEntry, LmCore.MarkingData.MarkingDataBase scope) {
      var entry = (TGeneralParamElement*)(paramEntry);
      var setting = new LmCore.MarkingData.GeneralSetting(scope) {
        FlipHorizontal = Convert.ToBoolean(entry->mirror_x),
        FlipVertical = Convert.ToBoolean(entry->mirror_y),
        RotateOffset = entry->offset_angle,
        XOffset = entry->offset_x,
        YOffset = entry->offset_y,
        ZOffset = entry->offset_z,
      };

      // Each threshold is compared with the version of the file being read. For example, a V112
      // file gets the trigger delay but keeps the constructor values for the compatibility offset
      // and kerning.
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V112) {
        setting.TriggerDelayTime = entry->trigger_delay_time;
      }
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V127) {
        setting.IsFormerOffsetSpecEnabled = Convert.ToBoolean(entry->use_compat_offset);
      }
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V128) {
        setting.FormerTextKerning = (LmCore.MarkingData.TextKerning)entry->compat_kerning;
      }
      // EastAsianFont is always assigned. Files before V1400 get default(EastAsianFontOptions)
      // explicitly rather than the value the constructor set.
      var eafont = default(LmCore.MarkingData.EastAsianFontOptions);
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V1400) {
        eafont = LmCore.Utility.EnumHelper.ConvertToEnum((int)entry->east_asian_font, default(LmCore.MarkingData.EastAsianFontOptions));
      }
      setting.EastAsianFont = eafont;
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V3000) {
        setting.Is3DMode = Convert.ToBoolean(entry->is_3d_mode);
      }
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V3004) {
        // Only a stored value of exactly 1 means true. The writer stores Convert.ToByte of the
        // bool, which is 1 or 0, so the value round-trips.
        setting.FormerBarcodeDirection = 1 == entry->fill_type;
        setting.FormerBarcodeSkipMarking = Convert.ToBoolean(entry->cell_skip);
      }
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V3009) {
        setting.AutoFocus = (int)entry->autofocus;
        setting.UpperValidDisplacement = entry->work_disp_lmt_hi;
        setting.LowerValidDisplacement = entry->work_disp_lmt_lo;
      }
      return setting;
    }

    /// <summary>
    /// 汎用設定を書込み用の情報に変換してから、バッファーに格納します。
    /// </summary>
    /// <param name="setting">変換元となる汎用設定</param>
    /// <param name="buffer">変換後の情報を格納するバッファー</param>
    /// <param name="position">バッファー内での格納開始位置</param>
    /// <param name="count">バッファー内での格納数</param>
    protected override unsafe void WriteEntry(LmCore.MarkingData.SettingBase setting, Common.ExtendableBuffer buffer, ref int position, ref int count) {
      var r = setting as LmCore.MarkingData.GeneralSetting;
      if (null == r) {
        throw new InvalidOperationException("setting isn't GeneralSetting.");
      }

      var len = sizeof(TGeneralParamElement);

      buffer.Alloc(len);
      fixed (byte* p = &buffer.Buffer[position]) {
        var entry = (TGeneralParamElement*)(p);

        entry->super.element.type = Convert.ToUInt16(ElementType.Param);
        entry->super.element.size = Convert.ToUInt16(len);
        entry->super.param_type = 1;
        entry->mirror_x = Convert.ToByte(r.FlipHorizontal);
        entry->mirror_y = Convert.ToByte(r.FlipVertical);
        entry->use_compat_offset = Convert.ToByte(r.IsFormerOffsetSpecEnabled);
        entry->compat_kerning = (byte)r.FormerTextKerning;
        entry->offset_angle = r.RotateOffset;
        entry->offset_x = r.XOffset;
        entry->offset_y = r.YOffset;
        entry->offset_z = r.ZOffset;
        // These plain casts do not throw the way the Convert calls do. In an unchecked context, a
        // TriggerDelayTime of 70000 is stored as 4464.
        entry->trigger_delay_time = (ushort)r.TriggerDelayTime;
        entry->east_asian_font = (byte)r.EastAsianFont;
        entry->is_3d_mode = Convert.ToByte(r.Is3DMode);
        entry->fill_type = Convert.ToByte(r.FormerBarcodeDirection);
        entry->cell_skip = Convert.ToByte(r.FormerBarcodeSkipMarking);
        entry->autofocus = (byte)r.AutoFocus;
        entry->work_disp_lmt_hi = r.UpperValidDisplacement;
        entry->work_disp_lmt_lo = r.LowerValidDisplacement;
      }

      position += len;
      count += 1;

      // The position correction record is written directly after the general record, using the
      // same setting.
      var correct = new PositionCorrectParamConverter();
      correct.Write(buffer, ref position, ref count, r);

      // The count is saved here so the code below can tell whether either verification converter
      // added an element.
      var orgcount = count;
      if (r.IsEnabledImageInspection == LmCore.MarkingData.DisplayedDoNot.Do) {
        if (r.ImageInspectionType == LmCore.MarkingData.ImageInspectionType.CaptureAndInspect) {
          var triggerOnly = new TriggerOnlyVerifyParamConverter();
          triggerOnly.Write(buffer, ref position, ref count, r);

        } else if (r.ImageInspectionType == LmCore.MarkingData.ImageInspectionType.CharacterRead) {
          var character = new CharacterVerifyParamConverter();
          character.Write(buffer, ref position, ref count, r);
        }
      }
      // The code verification record is written when nothing was added above: inspection is off,
      // the inspection type is neither of the two handled types, or the chosen converter wrote no
      // element.
      if (count == orgcount) {
        var code = new CodeVerifyParamConverter();
        code.Write(buffer, ref position, ref count, r);
      }

      // The trigger record is always written last, after the verification record.
      var trigger = new TriggerParamConverter();
      trigger.Write(buffer, ref position, ref count, r);
    }
    #endregion
  }
}
