/*
 * Exposes the integer fields of a referenced SystemReserveSetting as attributed public properties
 * for viewing and editing through System.ComponentModel. Each property declares its display order,
 * localized category and name, converter, range or condition. The reference starts null.
 * Initialize stores it, subscribes to its PropertyChanged event and raises a notification for
 * every current property descriptor; later change events from the setting are relayed under the
 * matching descriptor's name. Getters fall back to 0, false or GalvanoType.OFF while no setting is
 * referenced, and setters then write nothing. Dispose unsubscribes and drops the reference, so
 * those fallbacks apply again.
 */
using System;
using System.ComponentModel;
using System.Linq;

using LmCore.Utility;

using LmData.Properties;

namespace LmCore.MarkingData
{
  /// <summary>
  /// 手動設定値を加工して扱うための情報を管理するクラスです。
  /// </summary>
  [TypeConverter(typeof(ManufactureSystemReserveConverter))]
  public class ManufactureSystemReserveInfo : ObservableObject
  {

    #region private enum

    /// <summary>
    /// 項目の表示順を表します。
    /// </summary>
    private enum DisplayOrder : int
    {
      /// <summary>
      /// DisplayOrder members have no explicit values, so each takes its position counted from 0:
      /// laser_power_lmt_hi is 0, guide_config_zd is 4 and pmonx_config_power_factor, the last of
      /// 129 members, is 128. Properties cast these to int for PropertyOrder. Moving, inserting or
      /// deleting a member shifts the order of every property declared after it in this list, not
      /// only the one touched.
      /// </summary>
      laser_power_lmt_hi,
      laser_power_lmt_lo,
      detach_config_power_lmt_hi,
      detach_config_power_lmt_lo,
      /// <summary>
      /// guide_config_zd is placed among the zmo_correction members, so its property sorts at 4,
      /// ahead of zmo_correction_za at 5, although its name has a different prefix; position comes
      /// only from this list.
      /// </summary>
      guide_config_zd,
      zmo_correction_za,
      zmo_correction_zb,
      zmo_correction_zc,
      zmo_correction_zd,
      zmo_correction_zs,
      zmo_setting_base_zd_value,
      zmo_setting_near_zd_value,
      zmo_setting_far_zd_value,
      zmo_setting_fare_zd_value,
      /// <summary>
      /// The Zmo_Correction group therefore spans order values 4 to 13, ending with
      /// zmo_setting_fare_zd_value, and the galvano alignment members start right after at 14.
      /// </summary>
      gal_alignment_m_offset,
      gal_alignment_n_offset,
      gal_alignment_m_scale,
      gal_alignment_n_scale,
      /// <summary>
      /// gal_version takes order value 18. It orders a GalvanoType property whose data lives in the
      /// setting's timing_fix_enable field, so this member name and the backing field name differ.
      /// </summary>
      gal_version,
      /// <summary>
      /// Area correction members run from 19 to 29. The guide configuration block that follows
      /// repeats the same suffixes from 30 to 40 and adds three offset members at 41 to 43.
      /// </summary>
      area_correction_rect_x,
      area_correction_rect_y,
      area_correction_dai_x,
      area_correction_dai_y,
      area_correction_yumi_x,
      area_correction_yumi_y,
      area_correction_ito_x,
      area_correction_ito_y,
      area_correction_ito_scale,
      area_correction_kxe_scale,
      area_correction_kye_scale,
      guide_config_rect_x,
      guide_config_rect_y,
      guide_config_dai_x,
      guide_config_dai_y,
      guide_config_yumi_x,
      guide_config_yumi_y,
      guide_config_ito_x,
      guide_config_ito_y,
      guide_config_ito_scale,
      guide_config_kxe_scale,
      guide_config_kye_scale,
      guide_config_offset_x,
      guide_config_offset_y,
      guide_configx_init_offset,
      /// <summary>
      /// The scale members form two blocks of twelve, 44 to 55 and 56 to 67. Each block runs base,
      /// near, far, and within each of those X positive, X negative, Y positive, Y negative; all
      /// twenty-four matching properties raise their own change notification.
      /// </summary>
      scale_setting_base_xpos_scale,
      scale_setting_base_xneg_scale,
      scale_setting_base_ypos_scale,
      scale_setting_base_yneg_scale,
      scale_setting_near_xpos_scale,
      scale_setting_near_xneg_scale,
      scale_setting_near_ypos_scale,
      scale_setting_near_yneg_scale,
      scale_setting_far_xpos_scale,
      scale_setting_far_xneg_scale,
      scale_setting_far_ypos_scale,
      scale_setting_far_yneg_scale,
      guide_scale_setting_base_xpos_scale,
      guide_scale_setting_base_xneg_scale,
      guide_scale_setting_base_ypos_scale,
      guide_scale_setting_base_yneg_scale,
      guide_scale_setting_near_xpos_scale,
      guide_scale_setting_near_xneg_scale,
      guide_scale_setting_near_ypos_scale,
      guide_scale_setting_near_yneg_scale,
      guide_scale_setting_far_xpos_scale,
      guide_scale_setting_far_xneg_scale,
      guide_scale_setting_far_ypos_scale,
      guide_scale_setting_far_yneg_scale,
      /// <summary>
      /// Dual, align, tickle and guide align members fill 68 to 83 in that order, so
      /// laser_tickle_hi at 78 and laser_tickle_lo at 79 display between the align and guide align
      /// offsets.
      /// </summary>
      dual_config_base_x_offset,
      dual_config_base_y_offset,
      dual_config_near_x_offset,
      dual_config_near_y_offset,
      dual_config_far_x_offset,
      dual_config_far_y_offset,
      align_setting_near_x_offset,
      align_setting_near_y_offset,
      align_setting_far_x_offset,
      align_setting_far_y_offset,
      laser_tickle_hi,
      laser_tickle_lo,
      guide_align_setting_near_x_offset,
      guide_align_setting_near_y_offset,
      guide_align_setting_far_x_offset,
      guide_align_setting_far_y_offset,
      /// <summary>
      /// From metric_main_power_time at 84 onward, the members order properties that carry no
      /// LocalizedCategoryName attribute in this class, so those are placed by these values alone.
      /// </summary>
      metric_main_power_time,
      metric_head_reiki_time,
      metric_head_laser_time,
      metric_head_shutter_count,
      metric_head_gsht_count,
      metric_main_power_count,
      metric_head_test_count,
      metric_head_trig_count,
      metric_galm_dist,
      metric_galn_dist,
      metric_head_fan0_time,
      metric_head_fan1_time,
      metric_main_fan0_time,
      metric_main_fan1_time,
      metric_intercnt,
      /// <summary>
      /// init_config_service_ignore at 99 and ctrl_temp_warning_enable at 100 order the two bool
      /// properties, which convert to and from the setting's int fields.
      /// </summary>
      init_config_service_ignore,
      ctrl_temp_warning_enable,
      /// <summary>
      /// The jack members run from 101 to 122: jackup enable, four init and dcnt pairs for 05, 10,
      /// 20 and 40 khz, eleven power entries from power0 to power100 ending at 120, then jackdown
      /// enable at 121 and jackdown machine at 122.
      /// </summary>
      jackup_config_enable,
      jackup_config_init_05khz,
      jackup_config_dcnt_05khz,
      jackup_config_init_10khz,
      jackup_config_dcnt_10khz,
      jackup_config_init_20khz,
      jackup_config_dcnt_20khz,
      jackup_config_init_40khz,
      jackup_config_dcnt_40khz,
      jackup_config_power0,
      jackup_config_power10,
      jackup_config_power20,
      jackup_config_power30,
      jackup_config_power40,
      jackup_config_power50,
      jackup_config_power60,
      jackup_config_power70,
      jackup_config_power80,
      jackup_config_power90,
      jackup_config_power100,
      jackdown_config_enable,
      jackdown_config_machine,
      /// <summary>
      /// The five uniform_setting members, 123 to 127, order the properties that use FixedPoint(3)
      /// and notify on their own; pmonx_config_power_factor at 128 closes the list.
      /// </summary>
      uniform_setting_plane_b0,
      uniform_setting_plane_bm,
      uniform_setting_base_space_n,
      uniform_setting_far_space_n,
      uniform_setting_far_space_b,
      pmonx_config_power_factor,
    }

    #endregion

    #region private fields

    /// <summary>
    /// 設定値の参照を保持する変数の実体です。
    /// </summary>
    private SystemReserveSetting refSetting;

    #endregion

    #region constructor

    /// <summary>
    /// システム情報要素に利用できる情報を初期化し、インスタンスを生成します。
    /// </summary>
    public ManufactureSystemReserveInfo()
    {
    }

    #endregion

    #region public property

    /// <summary>
    /// このインスタンスから参照するす設定値の実体を取得します。
    /// </summary>
    [Browsable(false)]
    public SystemReserveSetting ReferencingSetting
    {
      // Returns the object passed to Initialize, or null before Initialize and after Dispose.
      // Browsable(false) keeps it out of property listings that honor that attribute, so only the
      // forwarding properties are shown there.
      get { return refSetting; }
    }

    #region レーザー ワーク加工パラメータ

    #region Laser_Power_Lmt

    /// <summary>
    /// HIレーザー制限を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.laser_power_lmt_hi)]
    [LocalizedCategoryName("Laser_Power_Lmt")]
    [LocalizedDisplayName("laser_power_lmt_hiName")]
    public int laser_power_lmt_hi
    {
      // Like every int property here, the getter uses ?. and ?? so a missing setting reads as 0
      // instead of throwing. A displayed 0 can therefore mean either a stored 0 or that no setting
      // is referenced.
      get { return refSetting?.laser_power_lmt_hi ?? 0; }
      // The setter drops the value silently while no setting is referenced, so edits made before
      // Initialize or after Dispose are lost. Unlike the scale and uniform setters it raises no
      // notification itself; views learn of the change only if the setting's own PropertyChanged
      // is relayed back through OnReferenceSettingPropertyChanged.
      set { if (refSetting != null) { refSetting.laser_power_lmt_hi = value; } }
    }

    /// <summary>
    /// LOレーザー制限を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.laser_power_lmt_lo)]
    [LocalizedCategoryName("Laser_Power_Lmt")]
    [LocalizedDisplayName("laser_power_lmt_loName")]
    public int laser_power_lmt_lo
    {
      // Shares the Laser_Power_Lmt category key with the hi value and both detach_config values,
      // so the four group together and sort by their order values 0 to 3.
      get { return refSetting?.laser_power_lmt_lo ?? 0; }
      set { if (refSetting != null) { refSetting.laser_power_lmt_lo = value; } }
    }

    /// <summary>
    /// HIパワー制限を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.detach_config_power_lmt_hi)]
    [LocalizedCategoryName("Laser_Power_Lmt")]
    [LocalizedDisplayName("detach_config_power_lmt_hiName")]
    public int detach_config_power_lmt_hi
    {
      // detach_config_power_lmt_hi is grouped under Laser_Power_Lmt although its backing field has
      // another prefix; the grouping comes only from the category string.
      get { return refSetting?.detach_config_power_lmt_hi ?? 0; }
      set { if (refSetting != null) { refSetting.detach_config_power_lmt_hi = value; } }
    }

    /// <summary>
    /// LOパワー制限を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.detach_config_power_lmt_lo)]
    [LocalizedCategoryName("Laser_Power_Lmt")]
    [LocalizedDisplayName("detach_config_power_lmt_loName")]
    public int detach_config_power_lmt_lo
    {
      // None of the four power limit properties has a range attribute, and each hi and lo pair is
      // written independently of the other.
      get { return refSetting?.detach_config_power_lmt_lo ?? 0; }
      set { if (refSetting != null) { refSetting.detach_config_power_lmt_lo = value; } }
    }

    #endregion

    #region Zmo_Correction

    /// <summary>
    /// Z補正調整量-Zdを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_zd)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("guide_config_zdName")]
    [ZModuleExistCondition]
    public int guide_config_zd
    {
      // Carries ZModuleExistCondition like the rest of this group. That attribute is read by other
      // code; the getter and setter behave the same whether or not it applies.
      get { return refSetting?.guide_config_zd ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_zd = value; } }
    }

    /// <summary>
    /// Z補正量(Za)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_correction_za)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_correction_zaName")]
    [ZModuleExistCondition]
    [ReadOnly(true)]
    public int zmo_correction_za
    {
      // ReadOnly(true) marks the value as read-only for property grids and other ComponentModel
      // consumers, but the setter stays public, so code can still write za into the setting.
      get { return refSetting?.zmo_correction_za ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_correction_za = value; } }
    }

    /// <summary>
    /// Z補正量(Zb)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_correction_zb)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_correction_zbName")]
    [ZModuleExistCondition]
    [ReadOnly(true)]
    public int zmo_correction_zb
    {
      // Same read-only marking as za: only editing through a grid is blocked, not assignment from
      // code.
      get { return refSetting?.zmo_correction_zb ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_correction_zb = value; } }
    }

    /// <summary>
    /// Z補正量(Zc)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_correction_zc)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_correction_zcName")]
    [ZModuleExistCondition]
    [ReadOnly(true)]
    public int zmo_correction_zc
    {
      get { return refSetting?.zmo_correction_zc ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_correction_zc = value; } }
    }

    /// <summary>
    /// Z補正量(Zd)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_correction_zd)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_correction_zdName")]
    [ZModuleExistCondition]
    public int zmo_correction_zd
    {
      // Unlike za, zb, zc and zs, zd has no ReadOnly attribute, so it is the one zmo correction
      // value left editable in a grid.
      get { return refSetting?.zmo_correction_zd ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_correction_zd = value; } }
    }

    /// <summary>
    /// Z補正量(Zs)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_correction_zs)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_correction_zsName")]
    [ZModuleExistCondition]
    [ReadOnly(true)]
    public int zmo_correction_zs
    {
      // zs is the last of the four read-only zmo correction values, ordered at 9.
      get { return refSetting?.zmo_correction_zs ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_correction_zs = value; } }
    }
        
    /// <summary>
    /// Z移動量設定値(ベース Zd値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_setting_base_zd_value)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_setting_base_zd_valueName")]
    [ZModuleExistCondition]
    public int zmo_setting_base_zd_value
    {
      // The four zmo_setting values for base, near, far and fare forward without any range
      // attribute, so any int entered is written to the setting unchecked here.
      get { return refSetting?.zmo_setting_base_zd_value ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_setting_base_zd_value = value; } }
    }

    /// <summary>
    /// Z移動量設定値(ニア Zd値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_setting_near_zd_value)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_setting_near_zd_valueName")]
    [ZModuleExistCondition]
    public int zmo_setting_near_zd_value
    {
      get { return refSetting?.zmo_setting_near_zd_value ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_setting_near_zd_value = value; } }
    }

    /// <summary>
    /// Z移動量設定値(ファー Zd値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_setting_far_zd_value)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_setting_far_zd_valueName")]
    [ZModuleExistCondition]
    public int zmo_setting_far_zd_value
    {
      get { return refSetting?.zmo_setting_far_zd_value ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_setting_far_zd_value = value; } }
    }

    /// <summary>
    /// Z移動量設定値(ファーE Zd値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.zmo_setting_fare_zd_value)]
    [LocalizedCategoryName("Zmo_Correction")]
    [LocalizedDisplayName("zmo_setting_fare_zd_valueName")]
    [ZModuleExistCondition]
    public int zmo_setting_fare_zd_value
    {
      // fare sorts at 13, the last position in the Zmo_Correction category.
      get { return refSetting?.zmo_setting_fare_zd_value ?? 0; }
      set { if (refSetting != null) { refSetting.zmo_setting_fare_zd_value = value; } }
    }

    #endregion

    #region Gal_Alignment
    /// <summary>
    /// ガルアライメント調整量M origin X 原点シフトを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.gal_alignment_m_offset)]
    [LocalizedCategoryName("Gal_Alignment")]
    [LocalizedDisplayName("gal_alignment_m_offsetName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_GAL_ALIGNMENT)]
    public int gal_alignment_m_offset
    {
      // All five Gal_Alignment properties carry TargetFunctionLimits with
      // FunctionLimitKeys.FLK_GAL_ALIGNMENT, so they share one limit key.
      get { return refSetting?.gal_alignment_m_offset ?? 0; }
      set { if (refSetting != null) { refSetting.gal_alignment_m_offset = value; } }
    }

    /// <summary>
    /// ガルアライメント調整量N origin Y 原点シフトを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.gal_alignment_n_offset)]
    [LocalizedCategoryName("Gal_Alignment")]
    [LocalizedDisplayName("gal_alignment_n_offsetName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_GAL_ALIGNMENT)]
    public int gal_alignment_n_offset
    {
      get { return refSetting?.gal_alignment_n_offset ?? 0; }
      set { if (refSetting != null) { refSetting.gal_alignment_n_offset = value; } }
    }

    /// <summary>
    /// ガルアライメント調整量M スケールを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.gal_alignment_m_scale)]
    [LocalizedCategoryName("Gal_Alignment")]
    [LocalizedDisplayName("gal_alignment_m_scaleName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_GAL_ALIGNMENT)]
    public int gal_alignment_m_scale
    {
      // The M and N offsets and scales are independent ints ordered 14 to 17, with gal_version at
      // 18 closing the group.
      get { return refSetting?.gal_alignment_m_scale ?? 0; }
      set { if (refSetting != null) { refSetting.gal_alignment_m_scale = value; } }
    }

    /// <summary>
    /// ガルアライメント調整量N スケールを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.gal_alignment_n_scale)]
    [LocalizedCategoryName("Gal_Alignment")]
    [LocalizedDisplayName("gal_alignment_n_scaleName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_GAL_ALIGNMENT)]
    public int gal_alignment_n_scale
    {
      get { return refSetting?.gal_alignment_n_scale ?? 0; }
      set { if (refSetting != null) { refSetting.gal_alignment_n_scale = value; } }
    }

    /// <summary>
    /// タイミングFIXを使用するかを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.gal_version)]
    [LocalizedCategoryName("Gal_Alignment")]
    [LocalizedDisplayName("timing_fix_enableName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_GAL_ALIGNMENT)]
    public GalvanoType gal_version
    {
      // Reads the setting's timing_fix_enable int, substitutes 0 when no setting is referenced,
      // and hands it to EnumHelper.ConvertToEnum with GalvanoType.OFF as the fallback argument.
      // Because the property name differs from the backing field, a PropertyChanged raised by the
      // setting for timing_fix_enable carries that name rather than gal_version.
      get { return EnumHelper.ConvertToEnum<GalvanoType>(refSetting?.timing_fix_enable ?? 0, GalvanoType.OFF); }
      // Convert.ToInt32 on the enum stores its numeric value, so the round trip depends on
      // GalvanoType's numbers lining up with what timing_fix_enable holds; renumbering the enum
      // changes what is written.
      set { if (refSetting != null) { refSetting.timing_fix_enable = Convert.ToInt32(value); } }
    }

    #endregion

    #region Area_Correction
    /// <summary>
    /// Area補正_調整量(矩形マーク)Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_rect_x)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_rect_xName")]
    public int area_correction_rect_x
    {
      // Area_Correction values have no range or converter attribute, so the standard Int32
      // conversion applies when they are edited as text, and any int reaches the setting.
      get { return refSetting?.area_correction_rect_x ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_rect_x = value; } }
    }

    /// <summary>
    /// Area補正_調整量(矩形マーク)Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_rect_y)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_rect_yName")]
    public int area_correction_rect_y
    {
      get { return refSetting?.area_correction_rect_y ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_rect_y = value; } }
    }

    /// <summary>
    /// Area補正_調整量(台形マーク)Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_dai_x)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_dai_xName")]
    public int area_correction_dai_x
    {
      get { return refSetting?.area_correction_dai_x ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_dai_x = value; } }
    }

    /// <summary>
    /// Area補正_調整量(台形マーク)Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_dai_y)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_dai_yName")]
    public int area_correction_dai_y
    {
      get { return refSetting?.area_correction_dai_y ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_dai_y = value; } }
    }


    /// <summary>
    /// Area補正_調整量(歪みマーク)Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_yumi_x)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_yumi_xName")]
    public int area_correction_yumi_x
    {
      // Each X and Y pair in this group is stored as two separate fields; writing one never
      // touches the other.
      get { return refSetting?.area_correction_yumi_x ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_yumi_x = value; } }
    }

    /// <summary>
    /// Area補正_調整量(歪みマーク)Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_yumi_y)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_yumi_yName")]
    public int area_correction_yumi_y
    {
      get { return refSetting?.area_correction_yumi_y ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_yumi_y = value; } }
    }

    /// <summary>
    /// Area補正_調整量(位置マーク)Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_ito_x)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_ito_xName")]
    public int area_correction_ito_x
    {
      get { return refSetting?.area_correction_ito_x ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_ito_x = value; } }
    }

    /// <summary>
    /// Area補正_調整量(位置マーク)Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_ito_y)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_ito_yName")]
    public int area_correction_ito_y
    {
      get { return refSetting?.area_correction_ito_y ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_ito_y = value; } }
    }

    /// <summary>
    /// Area補正_調整量(位置マーク)Scaleを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_ito_scale)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_ito_scaleName")]
    public int area_correction_ito_scale
    {
      // The ito scale has no condition attribute, unlike the kxe and kye scales that follow.
      get { return refSetting?.area_correction_ito_scale ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_ito_scale = value; } }
    }

    /// <summary>
    /// Area補正_調整量(記号エラー)Scale Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_kxe_scale)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_kxe_scaleName")]
    [ZModuleExistCondition]
    public int area_correction_kxe_scale
    {
      // Only the kxe and kye scales in this group carry ZModuleExistCondition; the other
      // Area_Correction properties carry no condition attribute.
      get { return refSetting?.area_correction_kxe_scale ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_kxe_scale = value; } }
    }

    /// <summary>
    /// Area補正_調整量(記号エラー)Scale Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.area_correction_kye_scale)]
    [LocalizedCategoryName("Area_Correction")]
    [LocalizedDisplayName("area_correction_kye_scaleName")]
    [ZModuleExistCondition]
    public int area_correction_kye_scale
    {
      get { return refSetting?.area_correction_kye_scale ?? 0; }
      set { if (refSetting != null) { refSetting.area_correction_kye_scale = value; } }
    }

    #endregion

    #region Guide_Config
    /// <summary>
    /// ガイド補正_調整量(矩形マーク)Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_rect_x)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_rect_xName")]
    public int guide_config_rect_x
    {
      // The Guide_Config block repeats the Area_Correction shape member for member under its own
      // category and backing fields, so an attribute change made in one group is not picked up by
      // the other.
      get { return refSetting?.guide_config_rect_x ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_rect_x = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(矩形マーク)Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_rect_y)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_rect_yName")]
    public int guide_config_rect_y
    {
      get { return refSetting?.guide_config_rect_y ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_rect_y = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(台形マーク)Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_dai_x)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_dai_xName")]
    public int guide_config_dai_x
    {
      get { return refSetting?.guide_config_dai_x ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_dai_x = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(台形マーク)Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_dai_y)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_dai_yName")]
    public int guide_config_dai_y
    {
      get { return refSetting?.guide_config_dai_y ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_dai_y = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(歪みマーク)Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_yumi_x)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_yumi_xName")]
    public int guide_config_yumi_x
    {
      // Guide configuration writes go to guide_config fields of the setting and never to the
      // area_correction fields with matching suffixes.
      get { return refSetting?.guide_config_yumi_x ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_yumi_x = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(歪みマーク)Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_yumi_y)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_yumi_yName")]
    public int guide_config_yumi_y
    {
      get { return refSetting?.guide_config_yumi_y ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_yumi_y = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(位置マーク)Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_ito_x)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_ito_xName")]
    public int guide_config_ito_x
    {
      get { return refSetting?.guide_config_ito_x ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_ito_x = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(位置マーク)Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_ito_y)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_ito_yName")]
    public int guide_config_ito_y
    {
      get { return refSetting?.guide_config_ito_y ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_ito_y = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(位置マーク)Scaleを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_ito_scale)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_ito_scaleName")]
    public int guide_config_ito_scale
    {
      get { return refSetting?.guide_config_ito_scale ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_ito_scale = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(記号エラー)Scale Xを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_kxe_scale)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_kxe_scaleName")]
    [ZModuleExistCondition]
    public int guide_config_kxe_scale
    {
      // As in Area_Correction, only kxe and kye here carry ZModuleExistCondition.
      get { return refSetting?.guide_config_kxe_scale ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_kxe_scale = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量(記号エラー)Scale Yを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_kye_scale)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_kye_scaleName")]
    [ZModuleExistCondition]
    public int guide_config_kye_scale
    {
      get { return refSetting?.guide_config_kye_scale ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_kye_scale = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量 原点シフトXを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_offset_x)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_offset_xName")]
    public int guide_config_offset_x
    {
      // The offset X and Y values sort at 41 and 42 and have no condition or range attribute.
      get { return refSetting?.guide_config_offset_x ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_offset_x = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量 原点シフトYを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_config_offset_y)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_config_offset_yName")]
    public int guide_config_offset_y
    {
      get { return refSetting?.guide_config_offset_y ?? 0; }
      set { if (refSetting != null) { refSetting.guide_config_offset_y = value; } }
    }

    /// <summary>
    /// ガイド補正_調整量 原点シフトXを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_configx_init_offset)]
    [LocalizedCategoryName("Guide_Config")]
    [LocalizedDisplayName("guide_configx_init_offsetName")]
    public int guide_configx_init_offset
    {
      // guide_configx_init_offset sorts at 43, directly after the Y offset, and writes straight
      // into the setting like its neighbours.
      get { return refSetting?.guide_configx_init_offset ?? 0; }
      set { if (refSetting != null) { refSetting.guide_configx_init_offset = value; } }
    }
    #endregion

    #region Scale_Setting
    /// <summary>
    /// スケール設定値(ベース Xプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_base_xpos_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_base_xpos_scaleName")]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_base_xpos_scale
    {
      // All twenty-four scale properties share the same ShiftableRange strings and the E2018 error
      // resource. nameof ties the message key to Resources at compile time, while ScaleSettingMin
      // and ScaleSettingMax are plain strings that the compiler does not check.
      get { return refSetting?.scale_setting_base_xpos_scale ?? 0; }
      set
      {
        // The null check wraps both the write and the notification, so with no setting nothing is
        // written and no change is announced.
        if (refSetting != null)
        {
          // The value is written to the setting before the notification, so a listener that reads
          // the property in its handler already sees the new value.
          refSetting.scale_setting_base_xpos_scale = value;
          // The notification is called unconditionally, with no comparison against the old value
          // in this setter. If the setting also raises PropertyChanged for this name,
          // OnReferenceSettingPropertyChanged relays a second notification for the same property.
          RaisePropertyChanged(nameof(scale_setting_base_xpos_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ベース Xマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_base_xneg_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_base_xneg_scaleName")]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_base_xneg_scale
    {
      get { return refSetting?.scale_setting_base_xneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_base_xneg_scale = value;
          RaisePropertyChanged(nameof(scale_setting_base_xneg_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ベース Yプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_base_ypos_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_base_ypos_scaleName")]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_base_ypos_scale
    {
      get { return refSetting?.scale_setting_base_ypos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_base_ypos_scale = value;
          RaisePropertyChanged(nameof(scale_setting_base_ypos_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ベース Yマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_base_yneg_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_base_yneg_scaleName")]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_base_yneg_scale
    {
      // The base Y negative value is the last scale entry without ZModuleExistCondition; the near
      // and far entries below add it.
      get { return refSetting?.scale_setting_base_yneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_base_yneg_scale = value;
          RaisePropertyChanged(nameof(scale_setting_base_yneg_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ニア Xプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_near_xpos_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_near_xpos_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_near_xpos_scale
    {
      // From near onward the scale properties carry ZModuleExistCondition as well as the range
      // attribute; the four base values carry only the range.
      get { return refSetting?.scale_setting_near_xpos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_near_xpos_scale = value;
          RaisePropertyChanged(nameof(scale_setting_near_xpos_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ニア Xマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_near_xneg_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_near_xneg_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_near_xneg_scale
    {
      get { return refSetting?.scale_setting_near_xneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_near_xneg_scale = value;
          RaisePropertyChanged(nameof(scale_setting_near_xneg_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ニア Yプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_near_ypos_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_near_ypos_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_near_ypos_scale
    {
      get { return refSetting?.scale_setting_near_ypos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_near_ypos_scale = value;
          RaisePropertyChanged(nameof(scale_setting_near_ypos_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ニア Yマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_near_yneg_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_near_yneg_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_near_yneg_scale
    {
      get { return refSetting?.scale_setting_near_yneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_near_yneg_scale = value;
          RaisePropertyChanged(nameof(scale_setting_near_yneg_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ファー Xプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_far_xpos_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_far_xpos_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_far_xpos_scale
    {
      get { return refSetting?.scale_setting_far_xpos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_far_xpos_scale = value;
          RaisePropertyChanged(nameof(scale_setting_far_xpos_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ファー Xマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_far_xneg_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_far_xneg_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_far_xneg_scale
    {
      get { return refSetting?.scale_setting_far_xneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_far_xneg_scale = value;
          RaisePropertyChanged(nameof(scale_setting_far_xneg_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ファー Yプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_far_ypos_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_far_ypos_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_far_ypos_scale
    {
      // Far scale values follow exactly the near pattern: write, then raise under the property's
      // own name via nameof, so renaming the property keeps the raised name in step.
      get { return refSetting?.scale_setting_far_ypos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_far_ypos_scale = value;
          RaisePropertyChanged(nameof(scale_setting_far_ypos_scale));
        }
      }
    }

    /// <summary>
    /// スケール設定値(ファー Yマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.scale_setting_far_yneg_scale)]
    [LocalizedCategoryName("Scale_Setting")]
    [LocalizedDisplayName("scale_setting_far_yneg_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int scale_setting_far_yneg_scale
    {
      get { return refSetting?.scale_setting_far_yneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.scale_setting_far_yneg_scale = value;
          RaisePropertyChanged(nameof(scale_setting_far_yneg_scale));
        }
      }
    }
    #endregion

    #region Guide_Scale_Setting
    /// <summary>
    /// ガイドスケール設定値(ベース Xプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_base_xpos_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_base_xpos_scaleName")]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_base_xpos_scale
    {
      // Guide scale values copy the scale block's attributes and notification pattern, including
      // the same range names and E2018 message, but write to separate guide_scale fields of the
      // setting.
      get { return refSetting?.guide_scale_setting_base_xpos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_base_xpos_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_base_xpos_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ベース Xマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_base_xneg_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_base_xneg_scaleName")]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_base_xneg_scale
    {
      get { return refSetting?.guide_scale_setting_base_xneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_base_xneg_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_base_xneg_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ベース Yプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_base_ypos_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_base_ypos_scaleName")]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_base_ypos_scale
    {
      get { return refSetting?.guide_scale_setting_base_ypos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_base_ypos_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_base_ypos_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ベース Yマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_base_yneg_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_base_yneg_scaleName")]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_base_yneg_scale
    {
      get { return refSetting?.guide_scale_setting_base_yneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_base_yneg_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_base_yneg_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ニア Xプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_near_xpos_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_near_xpos_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_near_xpos_scale
    {
      // The near and far guide scale entries add ZModuleExistCondition, matching the split in the
      // scale block.
      get { return refSetting?.guide_scale_setting_near_xpos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_near_xpos_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_near_xpos_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ニア Xマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_near_xneg_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_near_xneg_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_near_xneg_scale
    {
      get { return refSetting?.guide_scale_setting_near_xneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_near_xneg_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_near_xneg_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ニア Yプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_near_ypos_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_near_ypos_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_near_ypos_scale
    {
      get { return refSetting?.guide_scale_setting_near_ypos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_near_ypos_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_near_ypos_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ニア Yマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_near_yneg_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_near_yneg_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_near_yneg_scale
    {
      get { return refSetting?.guide_scale_setting_near_yneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_near_yneg_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_near_yneg_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ファー Xプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_far_xpos_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_far_xpos_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_far_xpos_scale
    {
      get { return refSetting?.guide_scale_setting_far_xpos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          // Each guide scale setter raises under its own name only, so no related X or Y entry is
          // re-announced when one changes.
          refSetting.guide_scale_setting_far_xpos_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_far_xpos_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ファー Xマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_far_xneg_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_far_xneg_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_far_xneg_scale
    {
      get { return refSetting?.guide_scale_setting_far_xneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_far_xneg_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_far_xneg_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ファー Yプラス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_far_ypos_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_far_ypos_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_far_ypos_scale
    {
      get { return refSetting?.guide_scale_setting_far_ypos_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_far_ypos_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_far_ypos_scale));
        }
      }
    }

    /// <summary>
    /// ガイドスケール設定値(ファー Yマイナス補正値)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_scale_setting_far_yneg_scale)]
    [LocalizedCategoryName("Guide_Scale_Setting")]
    [LocalizedDisplayName("guide_scale_setting_far_yneg_scaleName")]
    [ZModuleExistCondition]
    [ShiftableRange("ScaleSettingMin", "ScaleSettingMax", 
      ErrorMessageResourceName = nameof(Resources.E2018),
      ErrorMessageResourceType = typeof(Resources))]
    public int guide_scale_setting_far_yneg_scale
    {
      get { return refSetting?.guide_scale_setting_far_yneg_scale ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.guide_scale_setting_far_yneg_scale = value;
          RaisePropertyChanged(nameof(guide_scale_setting_far_yneg_scale));
        }
      }
    }
    #endregion
    
    #region Dual_Config
    /// <summary>
    /// シスオフ機能(最下点)(Xプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.dual_config_base_x_offset)]
    [LocalizedCategoryName("Dual_Config")]
    [LocalizedDisplayName("dual_config_base_x_offsetName")]
    public int dual_config_base_x_offset
    {
      // The two base dual offsets have no condition attribute, while the four near and far offsets
      // below carry ZModuleExistCondition.
      get { return refSetting?.dual_config_base_x_offset ?? 0; }
      set { if (refSetting != null) { refSetting.dual_config_base_x_offset = value; } }
    }

    /// <summary>
    /// シスオフ機能(最下点)(Yプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.dual_config_base_y_offset)]
    [LocalizedCategoryName("Dual_Config")]
    [LocalizedDisplayName("dual_config_base_y_offsetName")]
    public int dual_config_base_y_offset
    {
      get { return refSetting?.dual_config_base_y_offset ?? 0; }
      set { if (refSetting != null) { refSetting.dual_config_base_y_offset = value; } }
    }

    /// <summary>
    /// シスオフ機能(ニア)(Xプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.dual_config_near_x_offset)]
    [LocalizedCategoryName("Dual_Config")]
    [LocalizedDisplayName("dual_config_near_x_offsetName")]
    [ZModuleExistCondition]
    public int dual_config_near_x_offset
    {
      // Dual offsets write without notifying, unlike the scale values, so grid updates for them
      // come through the relay from the setting.
      get { return refSetting?.dual_config_near_x_offset ?? 0; }
      set { if (refSetting != null) { refSetting.dual_config_near_x_offset = value; } }
    }

    /// <summary>
    /// シスオフ機能(ニア)(Yプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.dual_config_near_y_offset)]
    [LocalizedCategoryName("Dual_Config")]
    [LocalizedDisplayName("dual_config_near_y_offsetName")]
    [ZModuleExistCondition]
    public int dual_config_near_y_offset
    {
      get { return refSetting?.dual_config_near_y_offset ?? 0; }
      set { if (refSetting != null) { refSetting.dual_config_near_y_offset = value; } }
    }

    /// <summary>
    /// シスオフ機能(ファー)(Xプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.dual_config_far_x_offset)]
    [LocalizedCategoryName("Dual_Config")]
    [LocalizedDisplayName("dual_config_far_x_offsetName")]
    [ZModuleExistCondition]
    public int dual_config_far_x_offset
    {
      get { return refSetting?.dual_config_far_x_offset ?? 0; }
      set { if (refSetting != null) { refSetting.dual_config_far_x_offset = value; } }
    }

    /// <summary>
    /// シスオフ機能(ファー)(Yプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.dual_config_far_y_offset)]
    [LocalizedCategoryName("Dual_Config")]
    [LocalizedDisplayName("dual_config_far_y_offsetName")]
    [ZModuleExistCondition]
    public int dual_config_far_y_offset
    {
      get { return refSetting?.dual_config_far_y_offset ?? 0; }
      set { if (refSetting != null) { refSetting.dual_config_far_y_offset = value; } }
    }
    #endregion
    
    #region Align_Setting
    /// <summary>
    /// アライメント設定(ニア)(Xプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.align_setting_near_x_offset)]
    [LocalizedCategoryName("Align_Setting")]
    [LocalizedDisplayName("align_setting_near_x_offsetName")]
    [ZModuleExistCondition]
    public int align_setting_near_x_offset
    {
      // Every Align_Setting property carries ZModuleExistCondition, and the group has only near
      // and far entries, with no base entry.
      get { return refSetting?.align_setting_near_x_offset ?? 0; }
      set { if (refSetting != null) { refSetting.align_setting_near_x_offset = value; } }
    }

    /// <summary>
    /// アライメント設定(ニア)(Yプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.align_setting_near_y_offset)]
    [LocalizedCategoryName("Align_Setting")]
    [LocalizedDisplayName("align_setting_near_y_offsetName")]
    [ZModuleExistCondition]
    public int align_setting_near_y_offset
    {
      get { return refSetting?.align_setting_near_y_offset ?? 0; }
      set { if (refSetting != null) { refSetting.align_setting_near_y_offset = value; } }
    }

    /// <summary>
    /// アライメント設定(ファー)(Xプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.align_setting_far_x_offset)]
    [LocalizedCategoryName("Align_Setting")]
    [LocalizedDisplayName("align_setting_far_x_offsetName")]
    [ZModuleExistCondition]
    public int align_setting_far_x_offset
    {
      get { return refSetting?.align_setting_far_x_offset ?? 0; }
      set { if (refSetting != null) { refSetting.align_setting_far_x_offset = value; } }
    }

    /// <summary>
    /// アライメント設定(ファー)(Yプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.align_setting_far_y_offset)]
    [LocalizedCategoryName("Align_Setting")]
    [LocalizedDisplayName("align_setting_far_y_offsetName")]
    [ZModuleExistCondition]
    public int align_setting_far_y_offset
    {
      get { return refSetting?.align_setting_far_y_offset ?? 0; }
      set { if (refSetting != null) { refSetting.align_setting_far_y_offset = value; } }
    }
    #endregion
    
    #region Laser_Tickle

    /// <summary>
    /// レーザーティクル(HI)(%)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.laser_tickle_hi)]
    [LocalizedCategoryName("Laser_Tickle")]
    [LocalizedDisplayName("laser_tickle_hiName")]
    [LaserOscillatorKindCondition]
    public int laser_tickle_hi
    {
      // LaserOscillatorKindCondition is the only condition attribute on the two tickle properties;
      // the value is written without range checking.
      get { return refSetting?.laser_tickle_hi ?? 0; }
      set { if(refSetting != null) { refSetting.laser_tickle_hi = value; } }
    }

    /// <summary>
    /// レーザーティクル(LO)(%)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.laser_tickle_lo)]
    [LocalizedCategoryName("Laser_Tickle")]
    [LocalizedDisplayName("laser_tickle_loName")]
    [LaserOscillatorKindCondition]
    public int laser_tickle_lo
    {
      // The lo value sorts at 79, immediately after hi at 78.
      get { return refSetting?.laser_tickle_lo ?? 0; }
      set { if (refSetting != null) { refSetting.laser_tickle_lo = value; } }
    }
    #endregion
    
    #region Guide_Align_Setting
    /// <summary>
    /// ガイドアライメント設定(ニア)(Xプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_align_setting_near_x_offset)]
    [LocalizedCategoryName("Guide_Align_Setting")]
    [LocalizedDisplayName("guide_align_setting_near_x_offsetName")]
    [ZModuleExistCondition]
    public int guide_align_setting_near_x_offset
    {
      // Guide align mirrors Align_Setting: near and far X and Y only, all under
      // ZModuleExistCondition, stored in separate guide_align fields.
      get { return refSetting?.guide_align_setting_near_x_offset ?? 0; }
      set { if (refSetting != null) { refSetting.guide_align_setting_near_x_offset = value; } }
    }

    /// <summary>
    /// ガイドアライメント設定(ニア)(Yプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_align_setting_near_y_offset)]
    [LocalizedCategoryName("Guide_Align_Setting")]
    [LocalizedDisplayName("guide_align_setting_near_y_offsetName")]
    [ZModuleExistCondition]
    public int guide_align_setting_near_y_offset
    {
      get { return refSetting?.guide_align_setting_near_y_offset ?? 0; }
      set { if (refSetting != null) { refSetting.guide_align_setting_near_y_offset = value; } }
    }

    /// <summary>
    /// ガイドアライメント設定(ファー)(Xプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_align_setting_far_x_offset)]
    [LocalizedCategoryName("Guide_Align_Setting")]
    [LocalizedDisplayName("guide_align_setting_far_x_offsetName")]
    [ZModuleExistCondition]
    public int guide_align_setting_far_x_offset
    {
      get { return refSetting?.guide_align_setting_far_x_offset ?? 0; }
      set { if (refSetting != null) { refSetting.guide_align_setting_far_x_offset = value; } }
    }

    /// <summary>
    /// ガイドアライメント設定(ファー)(Yプラスシフト量)を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.guide_align_setting_far_y_offset)]
    [LocalizedCategoryName("Guide_Align_Setting")]
    [LocalizedDisplayName("guide_align_setting_far_y_offsetName")]
    [ZModuleExistCondition]
    public int guide_align_setting_far_y_offset
    {
      get { return refSetting?.guide_align_setting_far_y_offset ?? 0; }
      set { if (refSetting != null) { refSetting.guide_align_setting_far_y_offset = value; } }
    }
    #endregion

    #endregion

    #region 動作情報参照パラメータ

    /// <summary>
    /// 累積通電時間を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_TotalRunningTimeName")]
    [PropertyOrder((int)DisplayOrder.metric_main_power_time)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_main_power_time
    {
      // The metric properties pair FixedPointConverter with FixedPoint(0) and name their range as
      // OperationInfoMin and OperationInfoMax. None has a category attribute, so they sort by
      // order values starting at 84.
      get { return refSetting?.metric_main_power_time ?? 0; }
      set
      {
        // This region's setters write without raising their own notification, and with no setting
        // the value is discarded.
        if (refSetting != null)
          refSetting.metric_main_power_time = value;
      }
    }

    /// <summary>
    /// 累積レーザー励振時間を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_TotalLaserExcitedTimeName")]
    [PropertyOrder((int)DisplayOrder.metric_head_reiki_time)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_head_reiki_time
    {
      get { return refSetting?.metric_head_reiki_time ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_head_reiki_time = value;
      }
    }

    /// <summary>
    /// 累積レーザー照射時間を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_TotalLaserRadiatedTimeName")]
    [PropertyOrder((int)DisplayOrder.metric_head_laser_time)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_head_laser_time
    {
      // Time and count metrics share one shape; only the backing field, display key and order
      // value differ from entry to entry.
      get { return refSetting?.metric_head_laser_time ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_head_laser_time = value;
      }
    }

    /// <summary>
    /// 累積シャッターON回数を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_TotalShutterSwitchCountName")]
    [PropertyOrder((int)DisplayOrder.metric_head_shutter_count)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_head_shutter_count
    {
      get { return refSetting?.metric_head_shutter_count ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_head_shutter_count = value;
      }
    }

    /// <summary>
    /// 累積ガルバノシャッターON回数を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_TotalShutterSwitchCount2Name")]
    [PropertyOrder((int)DisplayOrder.metric_head_gsht_count)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_head_gsht_count
    {
      // The RES_ display keys used in this region are strings not checked by the compiler, unlike
      // the Resources.E2018 reference above.
      get { return refSetting?.metric_head_gsht_count ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_head_gsht_count = value;
      }
    }

    /// <summary>
    /// 累積電源ON回数を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_TotalTurnOnCountName")]
    [PropertyOrder((int)DisplayOrder.metric_main_power_count)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_main_power_count
    {
      get { return refSetting?.metric_main_power_count ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_main_power_count = value;
      }
    }

    /// <summary>
    /// 累積テストマーキング回数を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_NumberOfTestMarkingTimeName")]
    [PropertyOrder((int)DisplayOrder.metric_head_test_count)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_head_test_count
    {
      // Test and trigger marking counts sort at 90 and 91, after the power count at 89.
      get { return refSetting?.metric_head_test_count ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_head_test_count = value;
      }
    }

    /// <summary>
    /// 累積トリガーマーキング回数を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_NumberOfTrigMarkingTimeName")]
    [PropertyOrder((int)DisplayOrder.metric_head_trig_count)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_head_trig_count
    {
      get { return refSetting?.metric_head_trig_count ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_head_trig_count = value;
      }
    }

    /// <summary>
    /// 累積ガルバノM軸移動量を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_MetricGalMDistName")]
    [PropertyOrder((int)DisplayOrder.metric_galm_dist)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_galm_dist
    {
      // The two distance metrics use the same int storage, range names and FixedPoint(0) as the
      // time and count metrics.
      get { return refSetting?.metric_galm_dist ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_galm_dist = value;
      }
    }

    /// <summary>
    /// 累積ガルバノN軸移動量を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_MetricGalNDistName")]
    [PropertyOrder((int)DisplayOrder.metric_galn_dist)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_galn_dist
    {
      get { return refSetting?.metric_galn_dist ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_galn_dist = value;
      }
    }

    /// <summary>
    /// ヘッド内部累計ファン稼働時間を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_TotalHeadFanOperationTime0Name")]
    [PropertyOrder((int)DisplayOrder.metric_head_fan0_time)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_head_fan0_time
    {
      // The head fan time sorts at 94 and the main fan time below at 96, each through its own
      // DisplayOrder member.
      get { return refSetting?.metric_head_fan0_time ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_head_fan0_time = value;
      }
    }

    /// <summary>
    /// メイン内部累積ファン稼働時間を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_TotalFanOperationTime0Name")]
    [PropertyOrder((int)DisplayOrder.metric_main_fan0_time)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_main_fan0_time
    {
      get { return refSetting?.metric_main_fan0_time ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_main_fan0_time = value;
      }
    }

    /// <summary>
    /// IntercnT回数を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_InterLockInCountName")]
    [PropertyOrder((int)DisplayOrder.metric_intercnt)]
    [ShiftableRange("OperationInfoMin", "OperationInfoMax")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    public int metric_intercnt
    {
      // metric_intercnt, at order value 98, is the last metric property.
      get { return refSetting?.metric_intercnt ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.metric_intercnt = value;
      }
    }
    #endregion

    #region 特注項目

    /// <summary>
    /// 機器保持値の製番無視フラグを取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_IgnoreSerialNumberDifference")]
    [PropertyOrder((int)DisplayOrder.init_config_service_ignore)]
    [TypeConverter(typeof(BoolToOnOffConverter))]
    public bool init_config_service_ignore
    {
      // Convert.ToBoolean on an int is true for any nonzero value, so a stored 2 or -1 reads as
      // true; with no setting the fallback 0 reads as false.
      get { return Convert.ToBoolean(refSetting?.init_config_service_ignore ?? 0); }
      set
      {
        // Convert.ToInt32 maps true to 1 and false to 0, so turning a stored 2 off and back on
        // leaves 1, not 2.
        if (refSetting != null)
          refSetting.init_config_service_ignore = Convert.ToInt32(value);
      }
    }

    /// <summary>
    /// コントローラー温度警告を使用するかを取得～設定します。
    /// </summary>
    [LocalizedDisplayName("RES_WarningControllerTemperature")]
    [PropertyOrder((int)DisplayOrder.ctrl_temp_warning_enable)]
    [TypeConverter(typeof(BoolToOnOffConverter))]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_CONTROLLER_OVERHEAT)]
    public bool ctrl_temp_warning_enable
    {
      // Same int-to-bool mapping as the ignore flag. TargetFunctionLimits here uses
      // FLK_CONTROLLER_OVERHEAT, a different key from the Gal_Alignment group.
      get { return Convert.ToBoolean(refSetting?.ctrl_temp_warning_enable ?? 0); }
      set
      {
        // Only 1 or 0 is ever written through this setter.
        if (refSetting != null)
          refSetting.ctrl_temp_warning_enable = Convert.ToInt32(value);
      }
    }

    #region JackUP設定

    /// <summary>
    /// JackUP出力を使用するかを取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_enableName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_enable)]
    [TypeConverter(typeof(IntToSettingEnableTypeConverter))]
    public int jackup_config_enable
    {
      // The enable value stays an int in this class; IntToSettingEnableTypeConverter governs how
      // it is shown and parsed, while the getter and setter pass the number unchanged.
      get { return refSetting?.jackup_config_enable ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_enable = value;
      }
    }

    /// <summary>
    /// JackUP設定 HIQ設定値(5.0kHz)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_init_05khzName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_init_05khz)]
    public int jackup_config_init_05khz
    {
      // The init and dcnt pairs for each frequency carry no range, converter or condition
      // attribute, so any int entered is written as it is.
      get { return refSetting?.jackup_config_init_05khz ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_init_05khz = value;
      }
    }

    /// <summary>
    /// JackUP設定 HIQ設定値(5.0kHz)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_dcnt_05khzName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_dcnt_05khz)]
    public int jackup_config_dcnt_05khz
    {
      get { return refSetting?.jackup_config_dcnt_05khz ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_dcnt_05khz = value;
      }
    }


    /// <summary>
    /// JackUP設定 HIQ設定値(10.0kHZ)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_init_10khzName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_init_10khz)]
    public int jackup_config_init_10khz
    {
      get { return refSetting?.jackup_config_init_10khz ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_init_10khz = value;
      }
    }

    /// <summary>
    /// JackUP設定 HIQ設定値(10.0kHZ)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_dcnt_10khzName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_dcnt_10khz)]
    public int jackup_config_dcnt_10khz
    {
      // Each frequency's dcnt entry sorts right after its init entry, giving the sequence init,
      // dcnt for 05, 10, 20 and 40.
      get { return refSetting?.jackup_config_dcnt_10khz ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_dcnt_10khz = value;
      }
    }

    /// <summary>
    /// JackUP設定 HIQ設定値(20.0kHZ)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_init_20khzName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_init_20khz)]
    public int jackup_config_init_20khz
    {
      get { return refSetting?.jackup_config_init_20khz ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_init_20khz = value;
      }
    }

    /// <summary>
    /// JackUP設定 HIQ設定値(20.0kHZ)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_dcnt_20khzName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_dcnt_20khz)]
    public int jackup_config_dcnt_20khz
    {
      get { return refSetting?.jackup_config_dcnt_20khz ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_dcnt_20khz = value;
      }
    }

    /// <summary>
    /// JackUP設定 HIQ設定値(40.0kHZ)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_init_40khzName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_init_40khz)]
    public int jackup_config_init_40khz
    {
      get { return refSetting?.jackup_config_init_40khz ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_init_40khz = value;
      }
    }

    /// <summary>
    /// JackUP設定 HIQ設定値(40.0kHZ)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_dcnt_40khzName")]
    [PropertyOrder((int)DisplayOrder.jackup_config_dcnt_40khz)]
    public int jackup_config_dcnt_40khz
    {
      get { return refSetting?.jackup_config_dcnt_40khz ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_dcnt_40khz = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー0%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power0Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power0)]
    public int jackup_config_power0
    {
      // The eleven power entries follow the same unchecked forwarding; their order values 110 to
      // 120 follow the list from power0 to power100.
      get { return refSetting?.jackup_config_power0 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power0 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー10%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power10Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power10)]
    public int jackup_config_power10
    {
      get { return refSetting?.jackup_config_power10 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power10 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー20%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power20Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power20)]
    public int jackup_config_power20
    {
      get { return refSetting?.jackup_config_power20 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power20 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー30%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power30Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power30)]
    public int jackup_config_power30
    {
      get { return refSetting?.jackup_config_power30 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power30 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー40%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power40Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power40)]
    public int jackup_config_power40
    {
      get { return refSetting?.jackup_config_power40 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power40 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー50%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power50Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power50)]
    public int jackup_config_power50
    {
      get { return refSetting?.jackup_config_power50 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power50 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー60%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power60Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power60)]
    public int jackup_config_power60
    {
      get { return refSetting?.jackup_config_power60 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power60 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー70%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power70Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power70)]
    public int jackup_config_power70
    {
      // Each power step is its own field; changing one never adjusts the others.
      get { return refSetting?.jackup_config_power70 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power70 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー80%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power80Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power80)]
    public int jackup_config_power80
    {
      get { return refSetting?.jackup_config_power80 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power80 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー90%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power90Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power90)]
    public int jackup_config_power90
    {
      get { return refSetting?.jackup_config_power90 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power90 = value;
      }
    }

    /// <summary>
    /// JackUP設定 POWER設定値(パワー100%)を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackup_config_power100Name")]
    [PropertyOrder((int)DisplayOrder.jackup_config_power100)]
    public int jackup_config_power100
    {
      get { return refSetting?.jackup_config_power100 ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackup_config_power100 = value;
      }
    }

    #endregion

    #region JackDown設定

    /// <summary>
    /// JackDown出力を使用するかを取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackdown_config_enableName")]
    [PropertyOrder((int)DisplayOrder.jackdown_config_enable)]
    [TypeConverter(typeof(IntToSettingEnableTypeConverter))]
    public int jackdown_config_enable
    {
      // jackdown enable uses the same converter as jackup enable, so both present and parse alike.
      get { return refSetting?.jackdown_config_enable ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackdown_config_enable = value;
      }
    }

    /// <summary>
    /// JackDown設定 機械部の出力信号を取得～設定します。
    /// </summary>
    [LocalizedDisplayName("jackdown_config_machineName")]
    [PropertyOrder((int)DisplayOrder.jackdown_config_machine)]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    [ShiftableRange("JackdownConfigMachineMin", "JackdownConfigMachineMax")]
    public int jackdown_config_machine
    {
      // jackdown_config_machine is the only jack value with a range, named
      // JackdownConfigMachineMin and JackdownConfigMachineMax, and it uses FixedPoint(0) like the
      // metrics.
      get { return refSetting?.jackdown_config_machine ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.jackdown_config_machine = value;
      }
    }

    #endregion

    #region ダイレクト照準機能

    /// <summary>
    /// ダイレクト照準機能 B0を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.uniform_setting_plane_b0)]
    [LocalizedDisplayName("uniform_setting_plane_b0Name")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    public int uniform_setting_plane_b0
    {
      // The uniform_setting properties hold an int and declare FixedPoint(3); the getter returns
      // the raw stored int, and any scaling for display is left to FixedPointConverter.
      get { return refSetting?.uniform_setting_plane_b0 ?? 0; }
      set
      {
        if (refSetting != null)
        {
          // As with the scale values, the write comes first and the explicit notification second,
          // both inside the null check.
          refSetting.uniform_setting_plane_b0 = value;
          RaisePropertyChanged(nameof(uniform_setting_plane_b0));
        }
      }
    }

    /// <summary>
    /// ダイレクト照準機能 BMを取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.uniform_setting_plane_bm)]
    [LocalizedDisplayName("uniform_setting_plane_bmName")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    public int uniform_setting_plane_bm
    {
      get { return refSetting?.uniform_setting_plane_bm ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.uniform_setting_plane_bm = value;
          RaisePropertyChanged(nameof(uniform_setting_plane_bm));
        }
      }
    }

    /// <summary>
    /// ダイレクト照準機能 基準機N係数を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.uniform_setting_base_space_n)]
    [LocalizedDisplayName("uniform_setting_base_space_nName")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    public int uniform_setting_base_space_n
    {
      get { return refSetting?.uniform_setting_base_space_n ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.uniform_setting_base_space_n = value;
          RaisePropertyChanged(nameof(uniform_setting_base_space_n));
        }
      }
    }

    /// <summary>
    /// ダイレクト照準機能 使用したい機種 機N係数を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.uniform_setting_far_space_n)]
    [LocalizedDisplayName("uniform_setting_far_space_nName")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    public int uniform_setting_far_space_n
    {
      // The far space N and B values sort at 126 and 127, after the base space N at 125.
      get { return refSetting?.uniform_setting_far_space_n ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.uniform_setting_far_space_n = value;
          RaisePropertyChanged(nameof(uniform_setting_far_space_n));
        }
      }
    }

    /// <summary>
    /// ダイレクト照準機能 使用したい機種の基本案内距離を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.uniform_setting_far_space_b)]
    [LocalizedDisplayName("uniform_setting_far_space_bName")]
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    public int uniform_setting_far_space_b
    {
      get { return refSetting?.uniform_setting_far_space_b ?? 0; }
      set
      {
        if (refSetting != null)
        {
          refSetting.uniform_setting_far_space_b = value;
          RaisePropertyChanged(nameof(uniform_setting_far_space_b));
        }
      }
    }

    #endregion

    #region Power Monitor機能
    /// <summary>
    /// Power Monitor機能 パワー控除率を取得～設定します。
    /// </summary>
    [PropertyOrder((int)DisplayOrder.pmonx_config_power_factor)]
    [LocalizedDisplayName("pmonx_config_power_factorName")]
    public int pmonx_config_power_factor
    {
      // Plain int forward with no converter, range or own notification.
      get { return refSetting?.pmonx_config_power_factor ?? 0; }
      set
      {
        if (refSetting != null)
          refSetting.pmonx_config_power_factor = value;
      }
    }
    #endregion

    #endregion
    #endregion

    #region protected method

    /// <summary>
    /// 参照している設定値のイベント購読を解除し、リソースを解放します。
    /// </summary>
    /// <param name="disposing">マネージドオブジェクトに対する呼び出しですか。</param>
    protected override void Dispose(bool disposing)
    {
      // A second Dispose call returns immediately, so unsubscribing and clearing happen once;
      // disposed is set in the finally block below.
      if (disposed) return;

      // The empty catch swallows any exception raised while detaching the handler, and the finally
      // block runs either way, so the instance always ends with no setting and marked disposed.
      try
      {
        // Detaching only when disposing is true follows the usual dispose pattern: on the
        // finalizer path other managed objects may already be finalized, so the event is left
        // alone.
        if (disposing)
          UnsubscribeEvents(refSetting);
      }
      catch { }
      finally
      {
        // Clearing the reference makes every getter return its fallback and every setter ignore
        // writes from here on.
        refSetting = null;
        disposed = true;
      }
    }

    #endregion

    #region public method
    /// <summary>
    /// インスタンスを初期化します。
    /// </summary>
    /// <param name="setting">初期化に使用する設定値です。</param>
    public void Initialize(SystemReserveSetting setting)
    {
      // The reference is replaced before subscribing, so the notifications below and any relayed
      // events read the new setting. A null argument is accepted: SubscribeEvents skips it and
      // every property reads its fallback.
      this.refSetting = setting;
      SubscribeEvents(setting);

      // Descriptor names are gathered into an array before any notification is raised, so the loop
      // walks a fixed list rather than re-running the query per step.
      var propertyNames = (from d in PropertyNameHelper.GetCurrentPropertyDescriptors(this)
                           select d.Name).ToArray();
      // One notification per current descriptor lets bound views re-read every value from the new
      // setting, including properties whose setters never notify on their own.
      foreach (var propName in propertyNames)
        RaisePropertyChanged(propName);
    }
    #endregion
    /// <summary>
    /// 指定されたイベントの通知を受け取るバインドを行います。
    /// </summary>
    /// <param name="setting">バインドを行うオブジェクトです。</param>
    private void SubscribeEvents(SystemReserveSetting setting)
    {
      // A null setting gets no subscription, matching the null check in UnsubscribeEvents, so
      // Dispose can pass a null reference.
      if (setting == null) return;
      // Pairs with the -= in UnsubscribeEvents; both sides use the same instance method, so
      // removal finds the handler added here.
      setting.PropertyChanged += OnReferenceSettingPropertyChanged;
    }

    /// <summary>
    /// バインドを行ったイベントの受け取りを解除します。
    /// </summary>
    /// <param name="setting">バインドを解除するオブジェクトです。</param>
    private void UnsubscribeEvents(SystemReserveSetting setting)
    {
      if (setting == null) return;
      setting.PropertyChanged -= OnReferenceSettingPropertyChanged;
    }

    /// <summary>
    /// Relays change events from the referenced setting: the incoming name is looked up among this
    /// instance's current descriptors, and a notification is raised under the descriptor's name
    /// when one is found.
    /// </summary>
    private void OnReferenceSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // e.PropertyName is passed through unchanged, so a change in the setting reaches views only
      // if a current descriptor answers to that name.
      PropertyDescriptor pd = PropertyNameHelper.GetCurrentPropertyDescriptor(this, e.PropertyName);

      // When the lookup returns null, the event is dropped and no notification is raised.
      if (pd != null)
      {
        // pd.Name is raised rather than e.PropertyName, so listeners receive the name of the
        // descriptor that the lookup returned.
        RaisePropertyChanged(pd.Name);
      }
    }

    /// <summary>
    /// An internal method rather than a property, so it is not listed among the properties; it
    /// reads info_option on each call and returns 0 when no setting is referenced.
    /// </summary>
    internal int GetInfoOption()
    {
      return refSetting?.info_option ?? 0;
    }

    /// <summary>
    /// Same pattern as GetInfoOption for the setting's laser_type field, returning 0 before
    /// Initialize and after Dispose.
    /// </summary>
    internal int GetLaserType()
    {
      return refSetting?.laser_type ?? 0;
    }
  }
}
