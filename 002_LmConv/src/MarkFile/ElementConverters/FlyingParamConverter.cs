/*
 * Converts flying settings between binary parameter records and FlyingSetting. On reading,
 * ReadingFileVersion decides the layout: files below version 115 use the older
 * TFlyingParamElement, and later files use TFlyingParamElement2 with extra mode, encoder and
 * trigger fields. Writing always produces the newer layout, so a setting loaded from an old file
 * is saved in the newer form. Position and count are passed by reference and advanced by one
 * record, which lets converters write their records one after another.
 */
namespace LmConv.MarkFile.ElementConverters {
  using System;
  using LmData;

  /// <summary>
  /// フライング設定要素の読込/書込機能を提供するクラスです。
  /// </summary>
  internal class FlyingParamConverter : ParamElementConverter {
    #region implements ParamElementConverter

    /// <summary>
    /// フライング設定を読込み用の情報からモデルのインスタンスに変換します。
    /// </summary>
    /// <param name="paramEntry">読込み用の情報を参照するポインタ</param>
    /// <param name="scope">返すフライング設定の親</param>
    /// <returns>作成されたフライング設定</returns>
    protected override unsafe LmCore.MarkingData.SettingBase ReadTypeSpecified(TParamElement* paramEntry, LmCore.MarkingData.MarkingDataBase scope) {
      var setting = new LmCore.MarkingData.FlyingSetting(scope);
      // Version 114 reads the old layout including the reference position. Version 113 reads the
      // same layout, but WorkReferencePosition keeps its constructor value.
      if (this.ReadingFileVersion < 115) {
        var entry = (TFlyingParamElement*)(paramEntry);
        setting.LineSpeed = entry->line_speed;
        setting.MarkingInterval = entry->interval;
        setting.MarkingStartPosition = entry->boundary;

        // WorkReferencePosition が仕様に反映されたのは v1.1.4 以降。
        if (114 <= this.ReadingFileVersion) {
          setting.WorkReferencePosition = entry->reference;
        }

      } else {
        var entry = (TFlyingParamElement2*)(paramEntry);
        // Enum.ToObject accepts any combination of bits from the stored value without checking
        // that each bit is a defined flag.
        var flags = (LmCore.MarkingData.FlyingOverrideFlagOptions)(Enum.ToObject(typeof(LmCore.MarkingData.FlyingOverrideFlagOptions), entry->override_flags));
        // The second argument is the value the freshly constructed setting already holds for that
        // property; the same pattern is used for direction, encoder and trigger.
        var mode = LmCore.Utility.EnumHelper.ConvertToEnum(entry->mode, setting.Mode);
        var direction = LmCore.Utility.EnumHelper.ConvertToEnum(entry->direction, setting.Direction);
        var encoder = LmCore.Utility.EnumHelper.ConvertToEnum(entry->encoder, setting.EncoderSignal);
        var trigger = LmCore.Utility.EnumHelper.ConvertToEnum(entry->trigger, setting.Trigger);
        setting.OverrideFlags = flags;
        setting.Mode = mode;
        setting.Direction = direction;
        setting.EncoderSignal = encoder;
        setting.Trigger = trigger;
        setting.DelayDistance = entry->delay;
        setting.MarkingInterval = entry->interval;
        setting.LineSpeed = entry->speed;
        setting.EncoderPulse = entry->pulse;
        setting.MarkingStartPosition = entry->boundary;
        setting.AutoEncoderDistance = entry->distance;
        setting.WorkReferencePosition = entry->reference;
        var dummy1 = entry->algorithm;
        var dummy2 = entry->reserved2;
        var dummy3 = entry->reserved3;

        // For files from version 115 up to 119, QualityAdjustment keeps its constructor value.
        if (120 <= this.ReadingFileVersion) {
          setting.QualityAdjustment = Convert.ToInt32(entry->quarity);
        }
      }

      return setting;
    }

    /// <summary>
    /// フライング設定を書込み用の情報に変換してから、バッファーに格納します。
    /// </summary>
    /// <param name="setting">変換元となるフライング設定</param>
    /// <param name="buffer">変換後の情報を格納するバッファー</param>
    /// <param name="position">バッファー内での格納開始位置</param>
    /// <param name="count">バッファー内での格納数</param>
    protected override unsafe void WriteEntry(LmCore.MarkingData.SettingBase setting, Common.ExtendableBuffer buffer, ref int position, ref int count) {
      var r = setting as LmCore.MarkingData.FlyingSetting;
      if (null == r) {
        throw new InvalidOperationException("setting isn't FlyingSetting.");
      }

      // Only the newer layout is written, whatever version the data was read from.
      var len = sizeof(TFlyingParamElement2);

      buffer.Alloc(len);
      fixed (byte* p = &buffer.Buffer[position]) {
        var entry = (TFlyingParamElement2*)p;

        entry->super.element.type = Convert.ToUInt16(ElementType.Param);
        entry->super.element.size = Convert.ToUInt16(len);
        entry->super.param_type = Convert.ToUInt16(ParamType.Flying);

        var flags = Convert.ToUInt32(r.OverrideFlags);
        var mode = Convert.ToByte(r.Mode);
        var direction = Convert.ToByte(r.Direction);
        var encoder = Convert.ToByte(r.EncoderSignal);
        var trigger = Convert.ToByte(r.Trigger);
        // All conversions run before any record field is assigned. A QualityAdjustment outside
        // -128 to 127, such as 200, makes Convert.ToSByte throw OverflowException before anything
        // is stored in the record.
        var quality = Convert.ToSByte(r.QualityAdjustment);
        entry->override_flags = flags;
        entry->mode = mode;
        entry->direction = direction;
        entry->encoder = encoder;
        entry->trigger = trigger;
        entry->delay = r.DelayDistance;
        entry->interval = r.MarkingInterval;
        entry->speed = r.LineSpeed;
        entry->pulse = r.EncoderPulse;
        entry->boundary = r.MarkingStartPosition;
        entry->distance = r.AutoEncoderDistance;
        entry->reference = r.WorkReferencePosition;
        // The algorithm and reserved fields are always written as zero.
        entry->algorithm = 0;
        entry->quarity = quality;
        entry->reserved2 = 0;
        entry->reserved3 = 0;
      }

      // The cursor moves by one newer-layout record, and count grows by one.
      position += len;
      count += 1;
    }
    #endregion
  }
}
