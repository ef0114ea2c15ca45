/*
 * Supplies the property field names shown for each system reservation section of a given model.
 * One lazily created instance holds a dictionary per section keyed by model name, and each getter
 * passes the model name and a builder lambda to GetOrAdd on that dictionary. The builders use IsRH
 * to test for the RH series prefix: RH models get a shorter list or null, and other models get the
 * full list. The guide scale and dual configuration builders return the same list for every model,
 * and a null result means the section has no names for that model.
 */
namespace Navi.Utilities
{
    using LmCore;
    using LmData;
    using LmCore.MarkingData;
    using LmCore.Utility;
    using System.Collections.Generic;

    /// <summary>
    /// 診断タブ表示に必要なプロパティ フィールド名リスト作成クラスです。
    /// ComparisonInfo に変わりSystemReserve情報表示に使われます。
    /// 型番ごとのプロパティ フィールド名リストを提供します。
    /// </summary>
    internal class SystemReservationViewPropertyNamesFactory
    {
        /// <summary>
        /// Set on the first GetInstance call; the constructor is private, so GetInstance is the
        /// only way to get the object.
        /// </summary>
        private static SystemReservationViewPropertyNamesFactory instance;

        /// <summary>
        /// Each section has its own dictionary, so the same model name can map to a different array
        /// in each section.
        /// </summary>
        private readonly IDictionary<string, string[]> powerLimitPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> zModuleCorrectionPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> galvanoAlignPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> areaCorrectionPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> guideConfigPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> markingScalePropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> guideScalePropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> dualConfigPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> markingAlignPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> laserTicklePropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> guideAlignPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> spotUniformPropertyNamesDict = new Dictionary<string, string[]>();
        private readonly IDictionary<string, string[]> powerMonitorCalibrationPropertyNamesDict = new Dictionary<string, string[]>();


        /// <summary>
        /// <see cref="SystemReservationViewPropertyNamesFactory"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        private SystemReservationViewPropertyNamesFactory()
        {
        }

        /// <summary>
        /// 唯一のインスタンスを返却します。
        /// </summary>
        /// <returns>インスタンス</returns>
        internal static SystemReservationViewPropertyNamesFactory GetInstance()
        {
            return instance ?? (instance = new SystemReservationViewPropertyNamesFactory());
        }

        /// <summary>
        /// laser_power_lmt プレフィックを持つプロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>laser_power_lmt プレフィックを持つプロパティ フィールド名リスト</returns>
        internal string[] GetPowerLimitPropertyNames(string modelName)
        {
            return this.powerLimitPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // RH models get only laser_power_lmt_hi; other models get both laser limits and
                // the two detach_config limits, four names in all.
                return this.IsRH(name) ? new string[] { "laser_power_lmt_hi" } : new string[] { "laser_power_lmt_hi", "laser_power_lmt_lo", "detach_config_power_lmt_hi", "detach_config_power_lmt_lo" };
            });
        }

        /// <summary>
        /// Z補正 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>Z補正 プロパティ フィールド名リスト</returns>
        internal string[] GetZModuleCorrectionPropertyNames(string modelName)
        {
            return this.zModuleCorrectionPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // RH models get null, so callers must check for null before iterating; other
                // models get ten names, the first of which is guide_config_zd rather than a zmo_
                // entry.
                return this.IsRH(name) ? null : new string[] {"guide_config_zd", "zmo_correction_za", "zmo_correction_zb", "zmo_correction_zc", "zmo_correction_zd", "zmo_correction_zs", "zmo_setting_base_zd_value", "zmo_setting_near_zd_value", "zmo_setting_far_zd_value", "zmo_setting_fare_zd_value" };
            });
        }

        /// <summary>
        /// ガルバノ補正 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>ガルバノ補正 プロパティ フィールド名リスト</returns>
        internal string[] GetGalvanoAlignPropertyNames(string modelName)
        {
            return this.galvanoAlignPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // Null for RH; other models get five names, the last being gal_version.
                return this.IsRH(name) ? null : new string[] { "gal_alignment_m_offset", "gal_alignment_n_offset", "gal_alignment_m_scale", "gal_alignment_n_scale", "gal_version" };
            });
        }

        /// <summary>
        /// エリア補正 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>エリア補正 プロパティ フィールド名リスト</returns>
        internal string[] GetAreaCorrectionPropertyNames(string modelName)
        {
            return this.areaCorrectionPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // The two lists are the same except that only the non-RH list has
                // area_correction_ito_scale, giving 10 names for RH and 11 for other models.
                return this.IsRH(name) ? new string[] {"area_correction_rect_x", "area_correction_rect_y", "area_correction_dai_x", "area_correction_dai_y", "area_correction_yumi_x", "area_correction_yumi_y", "area_correction_ito_x", "area_correction_ito_y", "area_correction_kxe_scale", "area_correction_kye_scale" } : new string[] {"area_correction_rect_x", "area_correction_rect_y", "area_correction_dai_x", "area_correction_dai_y", "area_correction_yumi_x", "area_correction_yumi_y", "area_correction_ito_x", "area_correction_ito_y", "area_correction_ito_scale", "area_correction_kxe_scale", "area_correction_kye_scale" };
            });
        }

        /// <summary>
        /// ガイド設定 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>ガイド設定 プロパティ フィールド名リスト</returns>
        internal string[] GetGuideConfigPropertyNames(string modelName)
        {
            return this.guideConfigPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // As with area correction, only the non-RH list has guide_config_ito_scale, so RH
                // gets 13 names and other models get 14.
                return this.IsRH(name) ? new string[] {"guide_config_rect_x", "guide_config_rect_y", "guide_config_dai_x", "guide_config_dai_y", "guide_config_yumi_x", "guide_config_yumi_y", "guide_config_ito_x", "guide_config_ito_y", "guide_config_kxe_scale", "guide_config_kye_scale", "guide_config_offset_x", "guide_config_offset_y", "guide_configx_init_offset" } : new string[] { "guide_config_rect_x", "guide_config_rect_y", "guide_config_dai_x", "guide_config_dai_y", "guide_config_yumi_x", "guide_config_yumi_y", "guide_config_ito_x", "guide_config_ito_y", "guide_config_ito_scale", "guide_config_kxe_scale", "guide_config_kye_scale", "guide_config_offset_x", "guide_config_offset_y", "guide_configx_init_offset" };
            });
        }

        /// <summary>
        /// マーキング設定 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>マーキング設定 プロパティ フィールド名リスト</returns>
        internal string[] GetMarkingScalePropertyNames(string modelName)
        {
            return this.markingScalePropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // Null for RH; other models get twelve names covering the base, near and far
                // settings, each with xpos, xneg, ypos and yneg.
                return this.IsRH(name) ? null : new string[] {"scale_setting_base_xpos_scale", "scale_setting_base_xneg_scale", "scale_setting_base_ypos_scale", "scale_setting_base_yneg_scale", "scale_setting_near_xpos_scale", "scale_setting_near_xneg_scale", "scale_setting_near_ypos_scale", "scale_setting_near_yneg_scale", "scale_setting_far_xpos_scale", "scale_setting_far_xneg_scale", "scale_setting_far_ypos_scale", "scale_setting_far_yneg_scale" };
            });
        }

        /// <summary>
        /// ガイド設定_位置補正 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>ガイド設定_位置補正 プロパティ フィールド名リスト</returns>
        internal string[] GetGuideScalePropertyNames(string modelName)
        {
            // The twelve names follow the marking scale list with a guide_ prefix, but unlike that
            // list they are also returned for RH models.
            return this.guideScalePropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // 機種によらず固定
                return new string[] { "guide_scale_setting_base_xpos_scale", "guide_scale_setting_base_xneg_scale", "guide_scale_setting_base_ypos_scale", "guide_scale_setting_base_yneg_scale", "guide_scale_setting_near_xpos_scale", "guide_scale_setting_near_xneg_scale", "guide_scale_setting_near_ypos_scale", "guide_scale_setting_near_yneg_scale", "guide_scale_setting_far_xpos_scale", "guide_scale_setting_far_xneg_scale", "guide_scale_setting_far_ypos_scale", "guide_scale_setting_far_yneg_scale" };
            });
        }

        /// <summary>
        /// デュアル SCAN 設定 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>デュアル SCAN 設定 プロパティ フィールド名リスト</returns>
        internal string[] GetDualConfigPropertyNames(string modelName)
        {
            return this.dualConfigPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // The lambda never calls IsRH, so every model gets the same six names: X and Y
                // offsets for base, near and far.
                return new string[] { "dual_config_base_x_offset", "dual_config_base_y_offset", "dual_config_near_x_offset", "dual_config_near_y_offset", "dual_config_far_x_offset", "dual_config_far_y_offset" };
            });
        }

        /// <summary>
        /// アライメント設定 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>アライメント設定 プロパティ フィールド名リスト</returns>
        internal string[] GetMarkingAlignPropertyNames(string modelName)
        {
            return this.markingAlignPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // Null for RH; other models get the near and far X and Y alignment offsets, four
                // names.
                return this.IsRH(name) ? null : new string[] { "align_setting_near_x_offset", "align_setting_near_y_offset", "align_setting_far_x_offset", "align_setting_far_y_offset" };
            });
        }

        /// <summary>
        /// LaserTickle プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>LaserTickle プロパティ フィールド名リスト</returns>
        internal string[] GetLaserTicklePropertyNames(string modelName)
        {
            return this.laserTicklePropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // Null for RH; other models get the hi and lo tickle names.
                return this.IsRH(name) ? null : new string[] { "laser_tickle_hi", "laser_tickle_lo" };
            });
        }

        /// <summary>
        /// ガイドアライメント プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>ガイドアライメント プロパティ フィールド名リスト</returns>
        internal string[] GetGuideAlignPropertyNames(string modelName)
        {
            return this.guideAlignPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // Null for RH; other models get the guide alignment X and Y offsets for near and
                // far, four names.
                return this.IsRH(name) ? null : new string[] { "guide_align_setting_near_x_offset", "guide_align_setting_near_y_offset", "guide_align_setting_far_x_offset", "guide_align_setting_far_y_offset" };
            });
        }

        /// <summary>
        /// 均一度補正設定 プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>均一度補正設定 プロパティ フィールド名リスト</returns>
        internal string[] GetSpotUniformPropertyNames(string modelName)
        {
            return this.spotUniformPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // Null for RH; other models get five uniform_setting names.
                return this.IsRH(name) ? null : new string[] { "uniform_setting_plane_b0", "uniform_setting_plane_bm", "uniform_setting_base_space_n", "uniform_setting_far_space_n", "uniform_setting_far_space_b" };
            });
        }

        /// <summary>
        /// パワーモニタキャリブレーション プロパティ フィールド名リストを返却します。
        /// </summary>
        /// <returns>パワーモニタキャリブレーション プロパティ フィールド名リスト</returns>
        internal string[] GetPowerMonitorCalibrationPropertyNames(string modelName)
        {
            return this.powerMonitorCalibrationPropertyNamesDict.GetOrAdd(modelName, (name) =>
            {
                // Null for RH; other models get the single name pmonx_config_power_factor.
                return this.IsRH(name) ? null : new string[] { "pmonx_config_power_factor" };
            });
        }

        /// <summary>
        /// RHシリーズであるかを示します。
        /// </summary>
        /// <returns>True の場合、RH シリーズです。それ以外は、RHシリーズではありません。</returns>
        private bool IsRH(string modelName)
        {
            // A null model name gives false and so selects the non-RH lists. The check uses the
            // culture-sensitive StartsWith overload against SeriesNameLpRh from
            // LmData.Properties.Constants.Default.
            return modelName?.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpRh) ?? false;
        }
    }
}
