/*
 * Holds camera image values (brightness, contrast, hue, saturation, sharpness, gamma, gain,
 * exposure, auto exposure), two light brightness levels, near/base/far Z heights with four corner
 * points each, a white balance value and fourteen distortion coefficients, each in a private field
 * behind a simple property. The camera and light properties carry range, category, order and
 * display-name attributes for a property editor, and they call RaisePropertyChanged on every set.
 * The Z, point, white balance and distortion properties are marked Browsable(false) and assign
 * their field with no notification. No property depends on another, and each setter writes only
 * its own field, so values can be set in any order.
 */
using System;
using System.ComponentModel;
using System.Linq;
using LmCore;
using LmCore.Utility;
using LmCore.MarkingData;
using System.Windows;
using LmData.Properties;

namespace LmCore.MarkingData {
    /// <summary>
    /// ファインダ設定データをストアするクラスです。
    /// </summary>
    [Serializable()]
    [LocalizedDisplayName("RES_FinderSettingName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FINDER_CAMERA_VIEW)]
    public class CommonFinderSetting : SettingBase {
        /// <summary>
        /// プロパティを表示する順番を定義します。
        /// </summary>
        /// <remarks>
        /// 表示順を変更する場合はL10N.pptxの"表示順裏ルール"を参照すること
        /// </remarks>
        private enum DisplayOrder {
            /// <summary>
            /// PropertyOrder takes the integer value of these members, so Brightness is 0 and each
            /// later member adds one. AutoFps, used by AutoExposure, is 6; Gain is 7; Fps, used by
            /// Exposure, is 8; Light2Brightness is 10. Inserting a member in the middle renumbers
            /// every member after it and moves those properties in the display.
            /// </summary>
            Brightness = 0,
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
        /// This is the only int field here with no Constants default, so white balance starts at 0.
        /// It is hidden from the editor, and its setter sends no notification.
        /// </summary>
        private int whiteBalance;

        /// <summary>
        /// ニア座標Zを格納する
        /// </summary>
        private int nearZ;

        /// <summary>
        /// ベース座標Zを格納する
        /// </summary>
        private int baseZ;

        /// <summary>
        /// ファー座標Zを格納する
        /// </summary>
        private int farZ;
		/// <summary>
		/// There are nine K values indexed row_column over 0 to 2 and five d values indexed 0 to 4,
		/// fourteen doubles in all. That is the same count as the array in
		/// FinderCameraCalibrationSetting. All of them start at zero.
		/// </summary>
		private double distortionCorrection_K_0_0 = 0;
		private double distortionCorrection_K_0_1 = 0;
		private double distortionCorrection_K_0_2 = 0;
		private double distortionCorrection_K_1_0 = 0;
		private double distortionCorrection_K_1_1 = 0;
		private double distortionCorrection_K_1_2 = 0;
		private double distortionCorrection_K_2_0 = 0;
		private double distortionCorrection_K_2_1 = 0;
		private double distortionCorrection_K_2_2 = 0;
		private double distortionCorrection_d_0 = 0;
		private double distortionCorrection_d_1 = 0;
		private double distortionCorrection_d_2 = 0;
		private double distortionCorrection_d_3 = 0;
		private double distortionCorrection_d_4 = 0;
        /// <summary>
        /// Defaults are read from the Constants settings object once per instance when the field
        /// initializers run. C# runs these initializers before the SettingBase constructor, so the
        /// values are already in place while the base constructor executes.
        /// </summary>
        private int brightness = LmData.Properties.Constants.Default.BrightnessDefault;
        private int contrast = LmData.Properties.Constants.Default.ContrastDefault;
        private int hue = LmData.Properties.Constants.Default.HueDefault;
        private int saturation = LmData.Properties.Constants.Default.SaturationDefault;
        private int sharpness = LmData.Properties.Constants.Default.SharpnessDefault;
        private int gammaCorrection = LmData.Properties.Constants.Default.GammaCorrectionDefault;
        /// <summary>
        /// Auto exposure is kept as its integer value and starts as AutoExposureOn. The
        /// AutoExposure property converts it back to the enum on each read.
        /// </summary>
        private int autoExposure = Convert.ToInt32(AutoExposureOptions.AutoExposureOn);
        private int gain = LmData.Properties.Constants.Default.GainDefault;
        private int exposure = LmData.Properties.Constants.Default.ExposureDefault;
        private int light1Brightness = LmData.Properties.Constants.Default.LightBrightnessDefault;
        private int light2Brightness = LmData.Properties.Constants.Default.LightBrightnessDefault;

        /// <summary>
        /// All twelve corner points start at the origin. By contrast, MarkingAreaCorners starts its
        /// corners at (-1, -1), and IsCornerPointSet treats a corner as set only once both
        /// coordinates are non-negative.
        /// </summary>
        private Point nearLeftTop= new Point(0,0);
        private Point nearRightTop= new Point(0,0);
        private Point nearLeftBottom= new Point(0,0);
        private Point nearRightBottom= new Point(0,0);

        private Point baseLeftTop= new Point(0,0);
        private Point baseRightTop= new Point(0,0);
        private Point baseLeftBottom= new Point(0,0);
        private Point baseRightBottom= new Point(0,0);

        private Point farLeftTop= new Point(0,0);
        private Point farRightTop= new Point(0,0);
        private Point farLeftBottom= new Point(0,0);
        private Point farRightBottom= new Point(0,0);

        /// <summary>
        /// 設定クラスのインスタンスを作成する。
        /// </summary>
        /// <param name="scope">設定クラスが属するマーキングデータへの参照。</param>
        public CommonFinderSetting(MarkingDataBase scope)
            : base(scope, SettingType.CommonFinderSetting) {
        }

        /// <summary>
        /// 明るさを取得または、設定します。
        /// </summary>
        [ShiftableRange("BrightnessMin", "BrightnessMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Brightness)]
        [LocalizedDisplayName("RES_BrightnessName")]
        [LocalizedDescription("")]
        public int Brightness {
            // Every getter returns its stored field directly; only AutoExposure converts anything
            // on the way out.
            get {
                return this.brightness;
            }
            // The value is stored as given, because ShiftableRange only names the bounds by key
            // and nothing here clamps or checks them. The change notification is raised even when
            // the new value equals the old one.
            set {

                this.brightness = value;

                // The compiler does not check this name string, so keep it equal to the property
                // name when renaming, here and in every other setter.
                RaisePropertyChanged("Brightness");

            }
        }

        /// <summary>
        /// コントラストを取得または、設定します。
        /// </summary>
        [ShiftableRange("ContrastMin", "ContrastMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Contrast)]
        [LocalizedDisplayName("RES_ContrastName")]
        [LocalizedDescription("")]
        public int Contrast {
            get {
                return this.contrast;
            }
            set {

                this.contrast = value;

                RaisePropertyChanged("Contrast");

            }
        }

        /// <summary>
        /// 色相を取得または、設定します。
        /// </summary>
        [ShiftableRange("HueMin", "HueMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Hue)]
        [LocalizedDisplayName("RES_HueName")]
        [LocalizedDescription("")]
        public int Hue {
            get {
                return this.hue;
            }
            set {

                this.hue = value;

                RaisePropertyChanged("Hue");

            }
        }

        /// <summary>
        /// 飽和度を取得または、設定します。
        /// </summary>
        [ShiftableRange("SaturationMin", "SaturationMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Saturation)]
        [LocalizedDisplayName("RES_SaturationName")]
        [LocalizedDescription("")]
        public int Saturation {
            get {
                return this.saturation;
            }
            set {

                this.saturation = value;

                RaisePropertyChanged("Saturation");

            }
        }

        /// <summary>
        /// 鮮鋭度を取得または、設定します。
        /// </summary>
        [ShiftableRange("SharpnessMin", "SharpnessMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Sharpness)]
        [LocalizedDisplayName("RES_SharpnessName")]
        [LocalizedDescription("")]
        public int Sharpness {
            get {
                return this.sharpness;
            }
            set {

                this.sharpness = value;

                RaisePropertyChanged("Sharpness");

            }
        }

        /// <summary>
        /// ガンマ補正を取得または、設定します。
        /// </summary>
        [ShiftableRange("GammaCorrectionMin", "GammaCorrectionMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.GammaCorrection)]
        [LocalizedDisplayName("RES_GammaCorrectionName")]
        [LocalizedDescription("")]
        public int GammaCorrection {
            get {
                return this.gammaCorrection;
            }
            set {

                this.gammaCorrection = value;

                RaisePropertyChanged("GammaCorrection");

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
        public AutoExposureOptions AutoExposure {
            get {
                // The int field is passed to EnumHelper.ConvertToEnum with AutoExposureOff as the
                // fallback argument, so a stored number is read back through that helper rather
                // than by a direct cast.
                return EnumHelper.ConvertToEnum<AutoExposureOptions>(this.autoExposure, AutoExposureOptions.AutoExposureOff);
            }
            set {

                // Convert.ToInt32 on the enum yields its underlying numeric value.
                // FinderSettingInfo also holds this number, reading it through the getter above.
                this.autoExposure = Convert.ToInt32(value);

                // RefreshProperties.All on this property tells a property grid to re-read every
                // property after this one changes.
                RaisePropertyChanged("AutoExposure");
            }
        }

        /// <summary>
        /// ゲインを取得または、設定します。
        /// </summary>
        [ShiftableRange("GainMin", "GainMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Gain)]
        [LocalizedDisplayName("RES_GainName")]
        [LocalizedDescription("")]
        public int Gain {
            get {
                return this.gain;
            }
            set {

                this.gain = value;

                RaisePropertyChanged("Gain");

            }
        }

        /// <summary>
        /// 露出を取得または、設定します。
        /// </summary>
        [ShiftableRange("ExposureMin", "ExposureMax")]
        [LocalizedCategoryName("RES_CameraCategoryName")]
        [PropertyOrder((int)DisplayOrder.Fps)]
        [LocalizedDisplayName("RES_ExposureName")]
        [LocalizedDescription("")]
        public int Exposure {
            get {
                return this.exposure;
            }
            set {

                // Exposure sits at the Fps slot of DisplayOrder (8), directly after Gain.
                this.exposure = value;

                RaisePropertyChanged("Exposure");

            }
        }

        /// <summary>
        /// 照明1の明るさを取得または、設定します。
        /// </summary>
        [ShiftableRange("LightBrightnessMin", "LightBrightnessMax")]
        [LocalizedCategoryName("RES_LightName")]
        [PropertyOrder((int)DisplayOrder.Light1Brightness)]
        [LocalizedDisplayName("RES_Light1BrightnessName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FINDER_LIGHTING_CONTROL)]
        public int Light1Brightness {
            get {
                return this.light1Brightness;
            }
            set {

                // Besides the class-wide FLK_FINDER_CAMERA_VIEW limit, both light properties also
                // carry FLK_FINDER_LIGHTING_CONTROL. They sit in the RES_LightName category rather
                // than the camera one.
                this.light1Brightness = value;

                RaisePropertyChanged("Light1Brightness");

            }
        }

        /// <summary>
        /// 照明2の明るさを取得または、設定します。
        /// </summary>
        [ShiftableRange("LightBrightnessMin", "LightBrightnessMax")]
        [LocalizedCategoryName("RES_LightName")]
        [PropertyOrder((int)DisplayOrder.Light2Brightness)]
        [LocalizedDisplayName("RES_Light2BrightnessName")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FINDER_LIGHTING_CONTROL)]
        public int Light2Brightness {
            get {
                return this.light2Brightness;
            }
            set {

                // Light 2 shares the LightBrightnessMin and LightBrightnessMax range keys and the
                // same starting default as light 1.
                this.light2Brightness = value;

                RaisePropertyChanged("Light2Brightness");

            }
        }

        /// <summary>
        /// ニア座標Zを取得設定します
        /// </summary>
        [Browsable(false)]
        public int NearZ {
            get {
                return this.nearZ;
            }
            set {
                // The Z values and every property below are Browsable(false) and assign without
                // RaisePropertyChanged. A bound view is not told when they change; the new value
                // only shows up on the next read.
                this.nearZ = value;
            }
        }

        /// <summary>
        /// ベース座標Zを取得設定します
        /// </summary>
        [Browsable(false)]
        public int BaseZ {
            get {
                return this.baseZ;
            }
            set {
                this.baseZ = value;
            }
        }

        /// <summary>
        /// ファー座標Zを取得設定します
        /// </summary>
        [Browsable(false)]
        public int FarZ {
            get {
                return this.farZ;
            }
            set {
                // Near, base and far Z are independent ints, and nothing in this class keeps them
                // in any order.
                this.farZ = value;
            }
        }

        /// <summary>
        /// NearLeftTopを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point NearLeftTop {
            get {
                return this.nearLeftTop;
            }
            set {
                // System.Windows.Point is a struct, so the getter returns a copy. To move one
                // coordinate, read the point, change the copy and assign it back through this
                // setter.
                this.nearLeftTop = value;
            }
        }
        /// <summary>
        /// NearRightTopを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point NearRightTop {
            get {
                return this.nearRightTop;
            }
            set {
                this.nearRightTop = value;
            }
        }
        /// <summary>
        /// NearLeftBottomを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point NearLeftBottom {
            get {
                return this.nearLeftBottom;
            }
            set {
                this.nearLeftBottom = value;
            }
        }
        /// <summary>
        /// NearRightBottomを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point NearRightBottom {
            get {
                return this.nearRightBottom;
            }
            set {
                this.nearRightBottom = value;
            }
        }

        /// <summary>
        /// BaseLeftTopを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point BaseLeftTop {
            get {
                return this.baseLeftTop;
            }
            set {
                this.baseLeftTop = value;
            }
        }
        /// <summary>
        /// BaseRightTopを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point BaseRightTop {
            get {
                return this.baseRightTop;
            }
            set {
                this.baseRightTop = value;
            }
        }
        /// <summary>
        /// BaseLeftBottomを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point BaseLeftBottom {
            get {
                return this.baseLeftBottom;
            }
            set {
                this.baseLeftBottom = value;
            }
        }
        /// <summary>
        /// BaseRightBottomを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point BaseRightBottom {
            get {
                return this.baseRightBottom;
            }
            set {
                this.baseRightBottom = value;
            }
        }

        /// <summary>
        /// FarLeftTopを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point FarLeftTop {
            get {
                return this.farLeftTop;
            }
            set {
                this.farLeftTop = value;
            }
        }
        /// <summary>
        /// FarRightTopを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point FarRightTop {
            get {
                return this.farRightTop;
            }
            set {
                this.farRightTop = value;
            }
        }
        /// <summary>
        /// FarLeftBottomを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point FarLeftBottom {
            get {
                return this.farLeftBottom;
            }
            set {
                this.farLeftBottom = value;
            }
        }
        /// <summary>
        /// FarRightBottomを取得設定します
        /// </summary>
        [Browsable(false)]
        public System.Windows.Point FarRightBottom {
            get {
                return this.farRightBottom;
            }
            set {
                this.farRightBottom = value;
            }
        }

        /// <summary>
        /// WhiteBalanceを取得設定します
        /// </summary>
        [Browsable(false)]
        public int WhiteBalance {
            get {
                return this.whiteBalance;
            }
            set {
                // White balance has no range attribute, so any int is stored.
                this.whiteBalance = value;
            }
        }

		/// <summary>
		/// DistortionCorrection_K_0_0()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_0_0 {
			get {
				return this.distortionCorrection_K_0_0;
			}
			set {
				// Any double, including NaN or infinity, is stored unchanged. The coefficients
				// have no range attribute and send no notification.
				this.distortionCorrection_K_0_0 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_K_0_1()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_0_1 {
			get {
				return this.distortionCorrection_K_0_1;
			}
			set {
				this.distortionCorrection_K_0_1 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_K_0_2()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_0_2 {
			get {
				return this.distortionCorrection_K_0_2;
			}
			set {
				this.distortionCorrection_K_0_2 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_K_1_0()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_1_0 {
			get {
				return this.distortionCorrection_K_1_0;
			}
			set {
				this.distortionCorrection_K_1_0 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_K_1_1()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_1_1 {
			get {
				return this.distortionCorrection_K_1_1;
			}
			set {
				this.distortionCorrection_K_1_1 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_K_1_2()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_1_2 {
			get {
				return this.distortionCorrection_K_1_2;
			}
			set {
				this.distortionCorrection_K_1_2 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_K_2_0()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_2_0 {
			get {
				return this.distortionCorrection_K_2_0;
			}
			set {
				// Each coefficient is a separate property, and the class keeps no array form. Code
				// that copies the full set must read or write all fourteen one by one.
				this.distortionCorrection_K_2_0 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_K_2_1()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_2_1 {
			get {
				return this.distortionCorrection_K_2_1;
			}
			set {
				this.distortionCorrection_K_2_1 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_K_2_2()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_K_2_2 {
			get {
				return this.distortionCorrection_K_2_2;
			}
			set {
				this.distortionCorrection_K_2_2 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_d_0()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_d_0 {
			get {
				return this.distortionCorrection_d_0;
			}
			set {
				this.distortionCorrection_d_0 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_d_1()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_d_1 {
			get {
				return this.distortionCorrection_d_1;
			}
			set {
				this.distortionCorrection_d_1 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_d_2()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_d_2 {
			get {
				return this.distortionCorrection_d_2;
			}
			set {
				this.distortionCorrection_d_2 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_d_3()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_d_3 {
			get {
				return this.distortionCorrection_d_3;
			}
			set {
				this.distortionCorrection_d_3 = value;
			}
		}
		/// <summary>
		/// DistortionCorrection_d_4()を取得設定します
		/// </summary>
		[Browsable(false)]
		public double DistortionCorrection_d_4 {
			get {
				return this.distortionCorrection_d_4;
			}
			set {
				this.distortionCorrection_d_4 = value;
			}
		}


    }
    
}
