/*
 * Converts laser settings between binary parameter records and LaserBaseSetting. Reading sets the
 * base timing and offset fields from every file, then adds groups of fields for each
 * MarkFileVersion threshold from V106 to V3006. Properties introduced after the file's version
 * keep their constructor values. Writing ignores versions and stores every field, casting the int
 * properties to the record's field widths. curve_expand and run_option are always stored as zero.
 */
namespace LmConv.MarkFile.ElementConverters {
  using System;
  using LmData;

  /// <summary>
  /// レーザー設定の読込/書込機能を提供するクラスです。
  /// </summary>
  internal class LaserParamConverter : ParamElementConverter {
    #region implements ParamElementConverter

    /// <summary>
    /// 継承クラスでオーバーライドされると、レーザー設定を読込み用の情報からモデルのインスタンスに変換します。
    /// </summary>
    /// <param name="paramEntry">読込み用の情報を参照するポインタ</param>
    /// <param name="scope">返すレーザー設定の親</param>
    /// <returns>作成されたレーザー設定</returns>
    protected override unsafe LmCore.MarkingData.SettingBase ReadTypeSpecified(TParamElement* paramEntry, LmCore.MarkingData.MarkingDataBase scope) {
      var entry = (TLaserParamElement*)(paramEntry);
      // The setting is created with the scope as parent and null as its second constructor
      // argument.
      var setting = new LmCore.MarkingData.LaserBaseSetting(scope, null) {
        LaserPower = (int)entry->power,
        ScanSpeed = (int)entry->speed,
        PulseCycle3 = (int)entry->pulse,
        LineWidth = (int)entry->line_width,
        StartPoint = entry->init_offset,
        EndPoint = entry->term_offset,
        Prescan = entry->init_run,
        Postscan = entry->term_run,
        StartPointWait = entry->init_wait,
        EndPointWait = entry->term_wait,
        Edge = entry->edge_adjust,
      };

      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V106) {
        setting.Curve = (int)entry->curve_adjust;
      }

      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V107) {
        setting.JumpAdjust = (int)entry->jump_adjust;
        setting.PrepRun = (int)entry->prep_run;
        setting.EdgeAngle = (int)entry->edge_threshold;
      }

      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V118) {
        // Any nonzero byte means true, while the writer stores exactly 1 or 0.
        setting.PointDetailBarcode = entry->offset_override_barcode != 0;
        setting.StartPointBarcode = entry->init_offset_barcode;
        setting.EndPointBarcode = entry->term_offset_barcode;
      }

      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V120) {
        setting.RiseAdjustment = (int)entry->rise_adjust;
      }

      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V1400) {
        // Only bit 0 is tested, so a stored 3 gives true and a stored 2 gives false.
        setting.IsSeamlessLoop = (1 == (entry->seamlessLoop_enable & 1));
      }

      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V1500) {
        setting.PulseWidth = (int)entry->pulse_width;
      }

      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V2000) {
        setting.IsAdjustDotAlignment = Convert.ToBoolean(entry->dot_alignment);
      }
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V3000) {
        setting.SpotAveMode = (LmCore.MarkingData.SpotUniformityMode)entry->spot_ave_mode;
      }
      if (ReadingFileVersion >= (int)LmCore.MarkFileVersion.V3006) {
        // The two stored flags are combined into one enum value by the helper, and WriteEntry
        // splits it back with GetMax and GetMin.
        var max = Convert.ToBoolean(entry->use_threshold_max);
        var min = Convert.ToBoolean(entry->use_threshold_min);
        setting.MarkingEnergyThresholdEnable = LmCore.Utility.MarkingEnergyThresholdEnableTypeHelper.ConvertToType(max, min);
        setting.MarkingEnergyThresholdMax = (int)entry->threshold_max;
        setting.MarkingEnergyThresholdMin = (int)entry->threshold_min;
      }

      return setting;
    }

    /// <summary>
    /// 継承クラスでオーバーライドされると、レーザー設定を書込み用の情報に変換してから、バッファーに格納します。
    /// </summary>
    /// <param name="setting">変換元となるレーザー設定</param>
    /// <param name="buffer">変換後の情報を格納するバッファー</param>
    /// <param name="position">バッファー内での格納開始位置</param>
    /// <param name="count">バッファー内での格納数</param>
    protected override unsafe void WriteEntry(LmCore.MarkingData.SettingBase setting, Common.ExtendableBuffer buffer, ref int position, ref int count) {
      var r = setting as LmCore.MarkingData.LaserBaseSetting;
      if (null == r) {
        throw new InvalidOperationException("setting isn't LaserBaseSetting.");
      }

      var len = sizeof(TLaserParamElement);

      buffer.Alloc(len);
      fixed (byte* p = &buffer.Buffer[position]) {
        var entry = (TLaserParamElement*)(p);

        entry->super.element.type = (ushort)ElementType.Param;
        entry->super.element.size = (ushort)len;
        entry->super.param_type = (ushort)ParamType.Laser;
        entry->power = (uint)r.LaserPower;
        entry->speed = (uint)r.ScanSpeed;
        entry->pulse = (uint)r.PulseCycle3;
        entry->line_width = (uint)r.LineWidth;
        // Narrowing casts keep only the low 16 bits in an unchecked context, so a StartPoint of
        // 40000 is stored as -25536 and read back as that value.
        entry->init_offset = (short)r.StartPoint;
        entry->term_offset = (short)r.EndPoint;
        entry->init_run = (ushort)r.Prescan;
        entry->term_run = (ushort)r.Postscan;
        entry->init_wait = (ushort)r.StartPointWait;
        entry->term_wait = (ushort)r.EndPointWait;
        entry->edge_adjust = (ushort)r.Edge;
        entry->curve_adjust = (ushort)r.Curve;
        entry->curve_expand = 0;
        entry->jump_adjust = (ushort)r.JumpAdjust;
        entry->run_option = 0;
        entry->prep_run = (ushort)r.PrepRun;
        entry->edge_threshold = (uint)r.EdgeAngle;
        // Stored as exactly 1 or 0; the reader treats any nonzero byte as true.
        entry->offset_override_barcode = r.PointDetailBarcode ? (byte)1 : (byte)0;
        entry->init_offset_barcode = (short)r.StartPointBarcode;
        entry->term_offset_barcode = (short)r.EndPointBarcode;
        entry->rise_adjust = (short)r.RiseAdjustment;
        entry->seamlessLoop_enable = Convert.ToByte(r.IsSeamlessLoop);
        entry->pulse_width = (uint)r.PulseWidth;
        entry->dot_alignment = Convert.ToByte(r.IsAdjustDotAlignment);
        entry->spot_ave_mode = (byte)r.SpotAveMode;
        // Writes the maximum and minimum enable flags as separate bytes, matching the two fields
        // the reader passes to ConvertToType.
        entry->use_threshold_max = Convert.ToByte(LmCore.Utility.MarkingEnergyThresholdEnableTypeHelper.GetMax(r.MarkingEnergyThresholdEnable));
        entry->use_threshold_min = Convert.ToByte(LmCore.Utility.MarkingEnergyThresholdEnableTypeHelper.GetMin(r.MarkingEnergyThresholdEnable));
        entry->threshold_max = (uint)r.MarkingEnergyThresholdMax;
        entry->threshold_min = (uint)r.MarkingEnergyThresholdMin;
      }

      position += len;
      count += 1;
    }
    #endregion
  }
}
