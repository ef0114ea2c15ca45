/*
 * Gathers ReferenceZ from a FinderSetting and the camera and light values from a
 * CommonFinderSetting into one object for display and editing. The constructor copies those values
 * once into private fields. After that, the properties read and write only these fields through
 * ObservableObject's SetPropertyValue, and nothing here writes them back to either source. Both
 * source objects stay reachable through SourceCommonFinder and SourceFinder. Attributes supply
 * each property's category, order, range keys and converter, and the class as a whole uses
 * FinderSettingInfoConverter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using LmCore.Utility;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(FinderSettingInfoConverter))]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FINDER_CAMERA_VIEW)]
    public class FinderSettingInfo : ObservableObject
    {
        /// <summary>
        /// プロパティを表示する順番を定義します。
        /// </summary>
        /// <remarks>
        /// 表示順を変更する場合はL10N.pptxの"表示順裏ルール"を参照すること
        /// </remarks>
        public enum DisplayOrder
        {
            /// <summary>
            /// ReferenceZ takes slot 0, so every camera and light member sits one higher than in
            /// CommonFinderSetting's private DisplayOrder. Here Brightness is 1, Gain 8, Fps (used
            /// by Exposure) 9 and Light2Brightness 11.
            /// </summary>
            ReferenceZ = 0,
            Brightness,
            Contrast,
            Hue,
            Saturation,
            Sharpness,
            GammaCorrection,
            AutoFps,
            Gain,
            Fps,
            Light1Brightness,
            Light2Brightness
        }

        /// <summary>
        /// リファレンスZを格納する
        /// </summary>
        private int referenceZ;

        /// <summary>
        /// 明るさを格納
        /// </summary>
        private int brightness;

        /// <summary>
        /// コントラストを格納
        /// </summary>
        private int contrast;

        /// <summary>
        /// 色相を格納
        /// </summary>
        private int hue;

        /// <summary>
        /// 飽和度を格納
        /// </summary>
        private int saturation;

        /// <summary>
        /// 鮮鋭度を格納
        /// </summary>
        private int sharpness;

        /// <summary>
        /// ガンマ補正を格納
        /// </summary>
        private int gammaCorrection;

        /// <summary>
        /// 自動露出を格納
        /// </summary>
        private int autoExposure;

        /// <summary>
        /// ゲインを格納
        /// </summary>
        private int gain;

        /// <summary>
        /// 露出を格納
        /// </summary>
        private int exposure;
        
        /// <summary>
        /// 照明1の明るさを格納
        /// </summary>
        private int light1Brightness;

        /// <summary>
        /// 照明2の明るさを格納
        /// </summary>
        private int light2Brightness;

        /// <summary>
        /// プロパティの組み合わせの一部を共通設定から、一部をスキャン設定からもってくる設定情報
        /// </summary>
        private readonly CommonFinderSetting sourceCommonFinder;
        /// <summary>
        /// Both source references are readonly and set only in the constructor, so this object
        /// stays tied to the same pair of settings for its lifetime.
        /// </summary>
        private readonly FinderSetting sourceFinder;

        /// <summary>
        /// The constructor reads from both arguments before storing either reference. A null
        /// findersetting throws NullReferenceException on the first line, and a null commonfinder
        /// throws at the AutoExposure read, so no instance is returned in either case.
        /// </summary>
        public FinderSettingInfo(CommonFinderSetting commonfinder, FinderSetting findersetting)
        {
            // Only ReferenceZ comes from the FinderSetting; every value below it comes from the
            // common settings.
            this.referenceZ = findersetting.ReferenceZ;

            // AutoExposure is read through CommonFinderSetting's getter, which returns the enum,
            // so it is turned back into its number here.
            this.autoExposure = Convert.ToInt32(commonfinder.AutoExposure);
            this.brightness = commonfinder.Brightness;
            this.contrast = commonfinder.Contrast;
            this.hue = commonfinder.Hue;
            this.saturation = commonfinder.Saturation;
            this.sharpness = commonfinder.Sharpness;
            this.gammaCorrection = commonfinder.GammaCorrection;
            this.gain = commonfinder.Gain;
            this.exposure = commonfinder.Exposure;
            this.light1Brightness = commonfinder.Light1Brightness;
            this.light2Brightness = commonfinder.Light2Brightness;
            // Values are copied, not linked. Later changes to commonfinder or findersetting do not
            // show up in this object's fields, and edits made here do not reach them.
            this.sourceCommonFinder = commonfinder;
            this.sourceFinder = findersetting;

        }

        /// <summary>
        /// リファレンスZを取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange("PositionZMin", "PositionZMax",
            ErrorMessageResourceName="E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [LocalizedCategoryName("RES_FinderSettingZoff")]
        [PropertyOrder((int)DisplayOrder.ReferenceZ)]
        [LocalizedDisplayName("RES_ReferenceZName")]
        [LocalizedDescription("")]
        public int ReferenceZ
        {
            // The getter returns the copied field, not the source's current value.
            get
            {
                return this.referenceZ;
            }
            set
            {
                // SetPropertyValue gets the field by ref so it can write it directly, plus the
                // property name as an unchecked string; keep that literal equal to the property
                // name when renaming.
                SetPropertyValue<int>(value, ref this.referenceZ, "ReferenceZ");
            }
        }

        /// <summary>
        /// 明るさを取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("BrightnessMin", "BrightnessMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Brightness)]
        [LocalizedDisplayName("RES_BrightnessName")]
        [LocalizedDescription("")]
        public int Brightness
        {
            get
            {
                return this.brightness;
            }
            set
            {
                // ReferenceZ uses FixedPointConverter, while the camera values use
                // SliderFixedPointConverter. The range keys match those on CommonFinderSetting, so
                // both classes name the same bounds.
                SetPropertyValue<int>(value, ref this.brightness, "Brightness");
            }
        }

        /// <summary>
        /// コントラストを取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("ContrastMin", "ContrastMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Contrast)]
        [LocalizedDisplayName("RES_ContrastName")]
        [LocalizedDescription("")]
        public int Contrast
        {
            get
            {
                return this.contrast;
            }
            set
            {
                SetPropertyValue<int>(value, ref this.contrast, "Contrast");
            }
        }

        /// <summary>
        /// 色相を取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("HueMin", "HueMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Hue)]
        [LocalizedDisplayName("RES_HueName")]
        [LocalizedDescription("")]
        public int Hue
        {
            get
            {
                return this.hue;
            }
            set
            {
                SetPropertyValue<int>(value, ref this.hue, "Hue");
            }
        }

        /// <summary>
        /// 飽和度を取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("SaturationMin", "SaturationMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Saturation)]
        [LocalizedDisplayName("RES_SaturationName")]
        [LocalizedDescription("")]
        public int Saturation
        {
            get
            {
                return this.saturation;
            }
            set
            {
                SetPropertyValue<int>(value, ref this.saturation, "Saturation");
            }
        }

        /// <summary>
        /// 鮮鋭度を取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("SharpnessMin", "SharpnessMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Sharpness)]
        [LocalizedDisplayName("RES_SharpnessName")]
        [LocalizedDescription("")]
        public int Sharpness
        {
            get
            {
                return this.sharpness;
            }
            set
            {
                SetPropertyValue<int>(value, ref this.sharpness, "Sharpness");
            }
        }

        /// <summary>
        /// ガンマ補正を取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("GammaCorrectionMin", "GammaCorrectionMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.GammaCorrection)]
        [LocalizedDisplayName("RES_GammaCorrectionName")]
        [LocalizedDescription("")]
        public int GammaCorrection
        {
            get
            {
                return this.gammaCorrection;
            }
            set
            {
                SetPropertyValue<int>(value, ref this.gammaCorrection, "GammaCorrection");
            }
        }

        /// <summary>
        /// 自動露出の有効/無効を取得または設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.AutoFps)]
        [LocalizedDisplayName("RES_AutoExposureName")]
        [LocalizedDescription("")]
        public AutoExposureOptions AutoExposure
        {
            get
            {
                // The stored int goes through EnumHelper.ConvertToEnum with AutoExposureOff as the
                // fallback argument, the same way the common settings read theirs.
                return EnumHelper.ConvertToEnum<AutoExposureOptions>(this.autoExposure, AutoExposureOptions.AutoExposureOff);
            }
            set
            {
                // The enum is converted to its number first because the backing field is an int.
                // SetPropertyValue then handles it like the other int properties.
                int val = Convert.ToInt32(value);
                SetPropertyValue<int>(val, ref this.autoExposure, "AutoExposure");
            }
        }

        /// <summary>
        /// ゲインを取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("GainMin", "GainMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Gain)]
        [LocalizedDisplayName("RES_GainName")]
        [LocalizedDescription("")]
        public int Gain
        {
            get
            {
                return this.gain;
            }
            set
            {
                SetPropertyValue<int>(value, ref this.gain, "Gain");
            }
        }

        /// <summary>
        /// 露出を取得または、設定します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("ExposureMin", "ExposureMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Fps)]
        [LocalizedDisplayName("RES_ExposureName")]
        [LocalizedDescription("")]
        public int Exposure
        {
            get
            {
                return this.exposure;
            }
            set
            {
                // Exposure keeps DisplayOrder.Fps (9) as its position, just after Gain.
                SetPropertyValue<int>(value, ref this.exposure, "Exposure");
            }
        }

        /// <summary>
        /// プロパティの組み合わせの一部を共通設定から、一部をスキャン設定からもってくる設定情報設定情報を
        /// 取得する。
        /// </summary>
        [Browsable(false)]
        public CommonFinderSetting SourceCommonFinder
        {
            get
            {
                // This returns the CommonFinderSetting passed to the constructor, hidden from the
                // grid. Once any property here has been edited, the values held here can differ
                // from it.
                return this.sourceCommonFinder;
            }
        }

        /// <summary>
        /// プロパティの組み合わせの一部を共通設定から、一部をスキャン設定からもってくる設定情報設定情報を
        /// 取得する。
        /// </summary>
        [Browsable(false)]
        public FinderSetting SourceFinder
        {
            get
            {
                // This returns the FinderSetting whose ReferenceZ seeded this object.
                return this.sourceFinder;
            }
        }

        /// <summary>
        /// 照明1の明るさを取得します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("LightBrightnessMin", "LightBrightnessMax")]
        [LocalizedCategoryName("RES_LightName")]
        [PropertyOrder((int)DisplayOrder.Light1Brightness)]
        [LocalizedDisplayName("RES_Light1BrightnessName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FINDER_LIGHTING_CONTROL)]
        public int Light1Brightness
        {
            get
            {
                return this.light1Brightness;
            }
            set
            {
                // The light properties keep the extra FLK_FINDER_LIGHTING_CONTROL limit and the
                // RES_LightName category, as on CommonFinderSetting. They are edited through the
                // same SliderFixedPointConverter as the camera values.
                SetPropertyValue<int>(value, ref this.light1Brightness, "Light1Brightness");
            }
        }

        /// <summary>
        /// 照明2の明るさを取得します。
        /// </summary>
        [TypeConverter(typeof(SliderFixedPointConverter))]
        [ShiftableRange("LightBrightnessMin", "LightBrightnessMax")]
        [LocalizedCategoryName("RES_LightName")]
        [PropertyOrder((int)DisplayOrder.Light2Brightness)]
        [LocalizedDisplayName("RES_Light2BrightnessName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FINDER_LIGHTING_CONTROL)]
        public int Light2Brightness
        {
            get
            {
                return this.light2Brightness;
            }
            set
            {
                // This is the last property in display order (11). A property placed after it
                // needs a new DisplayOrder member beyond Light2Brightness.
                SetPropertyValue<int>(value, ref this.light2Brightness, "Light2Brightness");
            }
        }
    }
}
