/*
 * Shows one model's reservation settings as five child views (power limit, area correction, guide
 * config, guide scale and dual config) over the same reservation info object. When the base hands
 * over new info, RefreshDerivedContents rebuilds all five children. Each child is filtered by a
 * property-name list that the shared factory gives for _modelName. The apply command writes the
 * area-correction values into the guide-config fields of the current parameters and then rebuilds
 * only the guide-config child. The guide pointer start and stop commands come from the shared
 * MarkerOperationCommands instance rather than being created here.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Commands;
using Navi.Utilities;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class SystemReservationSettingViewModelType2 : SystemReservationSettingViewModelBase
    {
        /// <summary>
        /// Set once at construction; it is the key for every factory lookup, so the same info
        /// object shows different property sets for different models.
        /// </summary>
        private readonly string _modelName;
        /// <summary>
        /// Backing field passed by ref to CreateRelayCommand for ApplyAreaCorrectionCommand.
        /// </summary>
        private ICommand applyAreaCorrectionCommand;

        /// <summary>
        /// constructor
        /// </summary>
        public SystemReservationSettingViewModelType2(string modelName)
        {
            _modelName = modelName;
        }

        /// <summary>
        /// パワー制限子ビューモデル（遅延生成プロパティ）
        /// </summary>
        public NameFilteredObject CurrentPowerLimit
        {
            // Stored through the base GetChildren/SetChildren; the private setter means only
            // RefreshDerivedContents and ApplyAreaCorrectionToGuideConf replace it, and the same
            // holds for the other four children.
            get => GetChildren<NameFilteredObject>();
            private set => SetChildren(value);
        }

        /// <summary>
        /// 加工エリア補正子ビューモデル（遅延生成プロパティ）
        /// </summary>
        public NameFilteredObject CurrentAreaCorrection
        {
            get => GetChildren<NameFilteredObject>();
            private set => SetChildren(value);
        }

        /// <summary>
        /// ガイド設定子ビューモデル (遅延生成プロパティ)
        /// </summary>
        public NameFilteredObject CurrentGuideConfig
        {
            get => GetChildren<NameFilteredObject>();
            private set => SetChildren(value);
        }

        /// <summary>
        /// ガイドスケール設定子ビューモデル（遅延生成プロパティ）
        /// </summary>
        public NameFilteredObject CurrentGuideScale
        {
            get => GetChildren<NameFilteredObject>();
            private set => SetChildren(value);
        }

        /// <summary>
        /// デュアル設定子モデル（遅延生成プロパティ）
        /// </summary>
        public NameFilteredObject CurrentDualConfig
        {
            get => GetChildren<NameFilteredObject>();
            private set => SetChildren(value);
        }

        /// <summary>
        /// エリア補正適用コマンドハンドラ
        /// </summary>
        public ICommand ApplyAreaCorrectionCommand
            => CreateRelayCommand(ref applyAreaCorrectionCommand, _ => this.ApplyAreaCorrectionToGuideConf());

        /// <summary>
        /// ガイドポインタ点灯開始コマンドハンドラ
        /// </summary>
        public ICommand StartGuidePointerCommand => MarkerOperationCommands.GetInstance().GetCommand<StartGuidePointerCommand>();

        /// <summary>
        /// ガイドポインタ消灯開始コマンドハンドラ
        /// </summary>
        public ICommand StopGuidePointerCommand => MarkerOperationCommands.GetInstance().GetCommand<StopGuidePointerCommand>();

        /// <summary>
        /// 装置別個別情報セットコントロールデータを更新します。
        /// </summary>
        protected override void RefreshDerivedContents(ManufactureSystemReserveInfo info)
        {
            // With no info, all five children are cleared together, so none of them keeps showing
            // values from earlier info.
            if (info is null)
            {
                CurrentPowerLimit = null;
                CurrentAreaCorrection = null;
                CurrentGuideConfig = null;
                CurrentGuideScale = null;
                CurrentDualConfig = null;
                return;
            }

            var factory = SystemReservationViewPropertyNamesFactory.GetInstance();
            // Each child wraps the same info instance, so an edit through one wrapper changes the
            // object the others wrap; the stored child is whatever ResolveDisplayableObject
            // returns.
            CurrentPowerLimit = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetPowerLimitPropertyNames(_modelName)));
            CurrentAreaCorrection = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetAreaCorrectionPropertyNames(_modelName)));
            CurrentGuideConfig = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetGuideConfigPropertyNames(_modelName)));
            CurrentGuideScale = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetGuideScalePropertyNames(_modelName)));
            CurrentDualConfig = this.ResolveDisplayableObject(new NameFilteredObject(info, factory.GetDualConfigPropertyNames(_modelName)));
        }

        /// <summary>
        /// Runs from ApplyAreaCorrectionCommand and works on CurrentManufactureParameters, not on a
        /// copy.
        /// </summary>
        private void ApplyAreaCorrectionToGuideConf()
        {
            var info = this.CurrentManufactureParameters;
            // Without parameters only the guide-config child is cleared; the other four are left
            // as they are.
            if (info is null)
            {
                CurrentGuideConfig = null;
                return;
            }

            // Copies eleven values (x/y pairs for rect, dai, yumi and ito, plus three scales)
            // straight into the shared info, overwriting the guide-config values.
            info.guide_config_rect_x = info.area_correction_rect_x;
            info.guide_config_rect_y = info.area_correction_rect_y;
            info.guide_config_dai_x = info.area_correction_dai_x;
            info.guide_config_dai_y = info.area_correction_dai_y;
            info.guide_config_yumi_x = info.area_correction_yumi_x;
            info.guide_config_yumi_y = info.area_correction_yumi_y;
            info.guide_config_ito_x = info.area_correction_ito_x;
            info.guide_config_ito_y = info.area_correction_ito_y;
            info.guide_config_ito_scale = info.area_correction_ito_scale;
            info.guide_config_kxe_scale = info.area_correction_kxe_scale;
            info.guide_config_kye_scale = info.area_correction_kye_scale;

            var f = SystemReservationViewPropertyNamesFactory.GetInstance();
            // Only the guide-config child is replaced, with a new wrapper over the updated info,
            // because no other group's fields were written.
            CurrentGuideConfig = this.ResolveDisplayableObject(new NameFilteredObject(info, f.GetGuideConfigPropertyNames(_modelName)));
        }
    }
}
