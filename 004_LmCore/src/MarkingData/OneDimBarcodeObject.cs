/*
 * Holds the settings shared by one-dimensional barcodes: height, narrow element width,
 * wide-to-narrow ratio, quiet zone ratio, check character use and the NW-7 start/stop mark. Each
 * property setter stores the value and raises a change notification, while attributes supply the
 * property grid category, order, fixed-point display and the MachineParameters members that bound
 * the value. The height starts from the current machine parameters, and the width and ratios start
 * from field initializers. AdjustHumanReadable fills in zero character metrics from the narrow
 * element width and repositions the human-readable text.
 */
using LmCore.Utility;
using System;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 1次元バーコード共通オブジェクト
    /// </summary>
    [Serializable]
    public abstract class OneDimBarcodeObject : BarcodeObject
    {
        /// <summary>
        /// プロパティ表示順
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// CheckCharを使用するか
            /// </summary>
            UseCheckChar = 10,

            /// <summary>
            /// NW7スタート・ストップマーク
            /// </summary>
            NW7StartChar = 11,

            /// <summary>
            /// 高さ
            /// </summary>
            Height = 12,

            /// <summary>
            /// 単幅
            /// </summary>
            NarrowElementWidth = 13,

            /// <summary>
            /// NarrowRatioのQuietZone
            /// </summary>
            QuietNarrowRatio = 14,

            /// <summary>
            /// 太細比
            /// </summary>
            WideNarrowRatio = 15,
        }

        /// <summary>
        /// 高さ(um)
        /// </summary>
        private int height;
        /// <summary>
        /// CheckCharを使用するか
        /// </summary>
        private bool useCheckChar;
        /// <summary>
        /// NW7のスタートキャラクタ・ストッフキャラクタ
        /// </summary>
        private NW7StartCharKind nw7StartChar;

        /// <summary>
        /// 単幅
        /// </summary>
        private int narrowElementWidth = 330;
        /// <summary>
        /// 太細比(0.1%)
        /// </summary>
        private int wideNarrowRatio = 25;
        /// <summary>
        /// クワイエットゾーン(0.1%)
        /// </summary>
        private int quietRatio = 150;

        /// <summary>
        /// Needs an ISharedEditingContextProvider registered with ServiceLocator, since the initial
        /// height is read from the current machine parameters; narrowElementWidth, wideNarrowRatio
        /// and quietRatio keep their initializer values 330, 25 and 150 until set.
        /// </summary>
        protected OneDimBarcodeObject(BarcodeKind kind, IFunctionLimitChecker funcLimChecker) : base(kind, funcLimChecker)
        {
            MachineParameters parameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

            height = parameters.OneDimBarcodeHeightInitial;
        }

        /// <summary>
        /// バーコードの高さ(um)
        /// </summary>
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.Height)]
        [LocalizedDisplayName("BarcodeHeightName")]
        [LocalizedDescription("")]
        [FixedPoint(3)]
        [MachineSpecificRange(nameof(MachineParameters.OneDimBarcodeHeightMin), nameof(MachineParameters.OneDimBarcodeHeightMax), ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TrackerUpdateTarget(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        public int Height
        {
            // The setter does no range check of its own; the MachineSpecificRange attribute names
            // the minimum and maximum machine parameters and carries E2018 as its message
            // resource.
            get { return this.height; }
            set
            {
                this.height = value;
                RaisePropertyChanged(nameof(this.Height));
            }
        }

        /// <summary>
        /// 単幅(nm)
        /// </summary>
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.NarrowElementWidth)]
        [LocalizedDisplayName("BarcodeNarrowElementWidthName")]
        [LocalizedDescription("")]
        [FixedPoint(3)]
        [ShiftableRange(nameof(MachineParameters.BarcodeElementWidthMin), nameof(MachineParameters.BarcodeElementWidthMax))]
        [TrackerUpdateTarget(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        public int NarrowElementWidth
        {
            // Stored as given and notified even when unchanged; the same value drives the default
            // character width, height and interval in AdjustHumanReadable.
            get { return this.narrowElementWidth; }
            set
            {
                this.narrowElementWidth = value;
                RaisePropertyChanged(nameof(this.NarrowElementWidth));
            }
        }

        /// <summary>
        /// バーコード四隅の余白を決めるパラメータ(0.1%)
        /// </summary>
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.QuietNarrowRatio)]
        [LocalizedDisplayName("BarcodeQuietNarrowRatioName")]
        [LocalizedDescription("")]
        [FixedPoint(1)]
        [ShiftableRange(nameof(MachineParameters.BarcodeQuietNarrowRatioMin), nameof(MachineParameters.BarcodeQuietNarrowRatioMax))]
        [TypeConverter(typeof(FixedPointConverter))]
        public int QuietNarrowRatio
        {
            // Backed by quietRatio; the DisplayOrder value 14 places it between the narrow element
            // width (13) and the wide-narrow ratio (15).
            get { return this.quietRatio; }
            set
            {
                this.quietRatio = value;
                RaisePropertyChanged(nameof(this.QuietNarrowRatio));
            }
        }

        /// <summary>
        /// 太い線を描画するときの、太細比(0.1%)
        /// </summary>
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.WideNarrowRatio)]
        [LocalizedDisplayName("BarcodeWideNarrowRatioName")]
        [LocalizedDescription("")]
        [FixedPoint(1)]
        [ShiftableRange(typeof(int), nameof(MachineParameters.BarcodeWideNarrowRatioMin), nameof(MachineParameters.BarcodeWideNarrowRatioMax), ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof(LmData.Properties.Resources))]
        [TypeConverter(typeof(FixedPointConverter))]
        public virtual int WideNarrowRatio
        {
            // Virtual, as are UseCheckChar and NW7StartChar, so a derived barcode kind can
            // override it; ShiftableRange here also names int as the value type and E2018 as the
            // message.
            get { return this.wideNarrowRatio; }
            set
            {
                this.wideNarrowRatio = value;
                RaisePropertyChanged(nameof(this.WideNarrowRatio));
            }
        }

        /// <summary>
        /// CheckCharを使用するか
        /// </summary>
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.UseCheckChar)]
        [LocalizedDisplayName("BarcodeUseCheckCharName")]
        [LocalizedDescription("")]
        public virtual bool UseCheckChar
        {
            // DisplayOrder puts this first (10) among the barcode settings, followed by the NW-7
            // mark (11).
            get { return this.useCheckChar; }
            set
            {
                this.useCheckChar = value;
                RaisePropertyChanged(nameof(this.UseCheckChar));
            }
        }

        /// <summary>
        /// NW-7スタート・ストップマーク
        /// </summary>
        [LocalizedCategoryName("BarcodeSettingCat")]
        [PropertyOrder((int)DisplayOrder.NW7StartChar)]
        [LocalizedDisplayName("BarcodeStartCharName")]
        [LocalizedDescription("")]
        public virtual NW7StartCharKind NW7StartChar
        {
            // Kept for every kind of one-dimensional barcode, not only NW-7; this class only
            // stores it and notifies.
            get { return this.nw7StartChar; }
            set
            {
                this.nw7StartChar = value;
                RaisePropertyChanged(nameof(this.NW7StartChar));
            }
        }

        /// <summary>
        /// 文字列に合わせてオブジェクトを調整する
        /// </summary>
        /// <param name="humanReadable">文字列</param>
        public override void AdjustHumanReadable(string humanReadable, bool centeringOnly, bool edit2D = false)
        {
            // キャラクタサイズと間隔を設定する
            if (this.CharWidth == 0)
            {
                // Character metrics are computed only while they are zero, so values already set
                // survive repeated calls; with CharWidth 0 and NarrowElementWidth 330 the width
                // becomes CalcCharWidth(330), while a CharWidth already set is left alone.
                this.CharWidth = this.CalcCharWidth(this.NarrowElementWidth); ;
            }
            if (this.CharHeight == 0)
            {
                this.CharHeight = this.CalcCharHeight(this.NarrowElementWidth);
            }
            if (this.CharInterval == 0)
            {
                this.CharInterval = this.CalcCharInterval(this.NarrowElementWidth);
            }

            // The horizontal offset is recomputed on every call from the text itself, so it
            // follows each change of the string.
            this.TextOffsetX = this.CalcTextOffsetXFromHumanReadable(humanReadable);
            // When centeringOnly is true only the X offset moves; otherwise the Y offset is also
            // recomputed from Height, so the text follows a changed Height only on such a call.
            if (!centeringOnly)
            {
                this.TextOffsetY = this.CalcTextOffsetY(this.Height);
            }
        }
    }
}
