/*
 * Holds the settings for converting a logo source file (DXF, HPGL, BMP, JPG and others) into
 * vector data, and shows the user-editable ones in a property grid through attributes. Callers
 * build it with a function-limit checker, which fixes the size-limit flag once. They then call one
 * of the Initialize overloads. Each overload sets the file type and file paths, loads
 * machine-dependent defaults from services found through ServiceLocator, and finally resolves the
 * font file paths from the related root file. Later, SetTo pushes the file type and layer list
 * onto a LogoObject, ReduceLogoSize fits Height and Width into WorkAreaSize, and CnvBehavior
 * combines the save-as-VEC flags with the resolved fixed flag into one behavior value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using LmCore;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// ICloneable is implemented explicitly, so a caller must cast to ICloneable to clone.
    /// Grid-visible properties change through SetPropertyValue from ObservableObject, while the
    /// internal and non-browsable ones mostly write their fields directly.
    /// </summary>
    [TypeConverter(typeof(VecConvertParameterConverter))]
    /// <summary>
    /// 変換パラメータを格納するクラス
    /// </summary>
    public class VecConvertParameter : ObservableObject, ICloneable
    {
        #region PropertyDisplayOrder

        /// <summary>
        /// The implicit values 0 to 17 feed each property's PropertyOrder, so reordering the
        /// entries reorders the grid. The BitmapMode entry is the one used by the InputMode
        /// property.
        /// </summary>
        private enum DisplayOrder
        {
            IsFixedVecConvertParameter,
            AspectRatio,
            Height,
            Width,
            Origin,
            OffsetX,
            OffsetY,
            OffsetAngle,
            Optimize,
            BitmapMode,
            FillDirection,
            FillPitch,
            Invert,
            Antialias,
            Resolution,
            Threshold,
            DxfLayers,
            Font,
        }

        #endregion PropertyDisplayOrder

        private bool _isFixedVecConvertParameter;
        private AspectRatioType _aspectRatio;
        /// <summary>
        /// Height and Width start from the shared logo constants. Resolution, threshold, fill pitch
        /// and antialias start from the literals below.
        /// </summary>
        private int _height = LmData.Properties.Constants.Default.LogoHeightInit;
        private int _width = LmData.Properties.Constants.Default.LogoWidthInit;
        private BasePosition _origin;
        private int _offsetX;
        private int _offsetY;
        private int _offsetAngle;
        private OptimumOrderType _optimize;
        private InputModeType _inputMode;
        private FillDirectionType _fillDirection;
        /// <summary>
        /// This default of 50 only holds until an Initialize overload runs, because
        /// InitializeMachineRelatedData overwrites FillPitch with the machine's default line width.
        /// </summary>
        private int _fillPitch = 50;
        private bool _invert;
        private bool _antialias = true;
        private int _resolution = 96;
        private int _threshold = 128;
        /// <summary>
        /// Starts as an empty list rather than null, so Clone, SetTo and SetDxfLayers can read it
        /// before any layers are assigned.
        /// </summary>
        private List<DxfLayer> _dxfLayers = new List<DxfLayer>();
        private int _originalFontNo;

        private string _dataResourceKey = String.Empty;
        private string _originalFilePath = String.Empty;
        private string _convertedFilePath = String.Empty;
        private LogoFileType _fileType;
        private int _lineWidth;
        private string _originalFontFilePath = String.Empty;
        private string _jis1FontFilePath = String.Empty;
        private string _jis2FontFilePath = String.Empty;

        /// <summary>
        /// Only read by RefreshRootFileRelatedData. It is null until an Initialize overload assigns
        /// it, and while it is null all three font paths resolve to empty strings.
        /// </summary>
        private RootFile _relatedRootFile;

        private bool _isAllowedSaveAsVecFile;
        private bool _isSaveAsVecFile;

        // データ数制限の中間データ関連
        private uint _vecScale;
        private int _workAreaSize;
        private int _workAreaPixel;
        private bool _hasIntermediateData;
        private bool _isGeneratableIntermediateData;
        private string _intermediateDataGenerationErrorMsg = String.Empty;
        private string _intermediateDataGenerationErrorCode = String.Empty;
        private byte[] _intermediateData;
        /// <summary>
        /// Readonly and set only in the constructor, so it cannot change for the life of the
        /// object. MemberwiseClone carries it into clones unchanged.
        /// </summary>
        private readonly bool _hasIntermediateDataSizeLimit;

        private uint _convertWarnings;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal VecConvertParameter(IFunctionLimitChecker funcLimChecker)
        {
            // Evaluated once here. The checker is used directly without a null check, so a null
            // checker throws NullReferenceException during construction.
            _hasIntermediateDataSizeLimit = GetHasIntermediateDataSizeLimit(funcLimChecker);
        }

        #region ICloneable

        object ICloneable.Clone()
        {
            // The shallow copy shares every reference field with the original, including
            // RelatedRootFile and the IntermediateData array. Only the layer list is rebuilt
            // below.
            var cloned = (VecConvertParameter)MemberwiseClone();
            // Reads through the DxfLayers property of this instance and stores the result in the
            // clone's field. Editing the clone's layer list through that field does not go through
            // the original's list reference.
            cloned._dxfLayers = DxfLayerListExtensionMethods.CopyLayers(DxfLayers);
            return cloned;
        }

        #endregion ICloneable

        /// <summary>
        /// VecConvertParameterに固定値をセットすることを強制するかどうか
        /// </summary>
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.IsFixedVecConvertParameter)]
        [LocalizedDisplayName("RES_SetFixedVecConvertParameter")]
        [LocalizedDescription(UIDescriptions.IsFixedVecConvertParameter)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
        [EditableRelatedValues("FileType", LogoFileType.DXF)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Default, VecConvertBehavior.Fixed)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(BoolToPresetsConverter))]
        public bool IsFixedVecConvertParameter
        {
            get { return _isFixedVecConvertParameter; }
            // Its attributes list FileType DXF and CnvBehavior Default and Fixed.
            // IsFixedVecConvertParameterResolved combines this raw user value with the file type.
            set { SetPropertyValue(value, ref _isFixedVecConvertParameter); }
        }

        /// <summary>
        /// 縦横比プロパティ
        /// </summary>
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.AspectRatio)]
        [LocalizedDisplayName("LogoAspectRatioName")]
        [LocalizedDescription(UIDescriptions.LogoAspectRatioDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.HPGL, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [RefreshProperties(RefreshProperties.All)]
        public AspectRatioType AspectRatio
        {
            get { return _aspectRatio; }
            // ReduceLogoSize forces this to FREE, and the FileType setter resets it to Default for
            // types where IsVecExFileType is true.
            set { SetPropertyValue(value, ref _aspectRatio); }
        }

        /// <summary>
        /// 高さプロパティ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange(
          "MarkingAreaRangeMin",
          "MarkingAreaRangeMax",
          ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof (LmData.Properties.Resources))]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Height)]
        [LocalizedDisplayName("LogoHeightName")]
        [LocalizedDescription(UIDescriptions.LogoHeightDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.HPGL, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [EditableRelatedValues("AspectRatio", AspectRatioType.FREE, AspectRatioType.HEIGHT)]
        public int Height
        {
            get { return _height; }
            // Height is tied to AspectRatio FREE or HEIGHT, and Width to FREE or WIDTH.
            // ReduceLogoSize therefore sets FREE before it writes both.
            set { SetPropertyValue(value, ref _height); }
        }

        /// <summary>
        /// 幅プロパティ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [MachineSpecificRange(
          "MarkingAreaRangeMin",
          "MarkingAreaRangeMax",
          ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof (LmData.Properties.Resources))]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Width)]
        [LocalizedDisplayName("LogoWidthName")]
        [LocalizedDescription(UIDescriptions.LogoWidthDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.HPGL, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [EditableRelatedValues("AspectRatio", AspectRatioType.FREE, AspectRatioType.WIDTH)]
        public int Width
        {
            get { return _width; }
            set { SetPropertyValue(value, ref _width); }
        }

        /// <summary>
        /// 原点基準位置プロパティ
        /// </summary>
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Origin)]
        [LocalizedDisplayName("LogoBasePositionName")]
        [LocalizedDescription(UIDescriptions.LogoBasePositionDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.HPGL, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        public BasePosition Origin
        {
            get { return _origin; }
            set { SetPropertyValue(value, ref _origin); }
        }

        /// <summary>
        /// 原点X座標オフセットプロパティ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionXMin", "ObjPositionXMax")]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.OffsetX)]
        [LocalizedDisplayName("XOriginOffsetName")]
        [LocalizedDescription(UIDescriptions.XOriginOffsetDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.HPGL, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        public int OffsetX
        {
            get { return _offsetX; }
            set { SetPropertyValue(value, ref _offsetX); }
        }

        /// <summary>
        /// 原点Y座標オフセットプロパティ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("ObjPositionYMin", "ObjPositionYMax")]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.OffsetY)]
        [LocalizedDisplayName("YOriginOffsetName")]
        [LocalizedDescription(UIDescriptions.YOriginOffsetDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.HPGL, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        public int OffsetY
        {
            get { return _offsetY; }
            set { SetPropertyValue(value, ref _offsetY); }
        }

        /// <summary>
        /// 原点角度オフセットプロパティ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("ObjAngleMin", "ObjAngleMax")]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.OffsetAngle)]
        [LocalizedDisplayName("AngleOriginOffsetName")]
        [LocalizedDescription(UIDescriptions.AngleOriginOffsetDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.HPGL, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        public int OffsetAngle
        {
            get { return _offsetAngle; }
            set { SetPropertyValue(value, ref _offsetAngle); }
        }

        /// <summary>
        /// 最適順序プロパティ
        /// </summary>
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Optimize)]
        [LocalizedDisplayName("OptimumOrderName")]
        [LocalizedDescription(UIDescriptions.OptimumOrderDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.HPGL, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        public OptimumOrderType Optimize
        {
            get { return _optimize; }
            // Setting this to Stop also makes IsLineChain true. The FileType setter forces Stop
            // whenever the type changes to BMP or JPG.
            set { SetPropertyValue(value, ref _optimize); }
        }

        /// <summary>
        /// 入力モードプロパティ
        /// </summary>
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.BitmapMode)]
        [LocalizedDisplayName("InputModeName")]
        [LocalizedDescription(UIDescriptions.InputModeDesc)]
        [EditableRelatedValues("FileType", LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [RefreshProperties(RefreshProperties.All)]
        public InputModeType InputMode
        {
            get { return _inputMode; }
            // The fill, invert, antialias and threshold properties below each name InputMode
            // values in their attributes, alongside the file type.
            set { SetPropertyValue(value, ref _inputMode); }
        }

        /// <summary>
        /// 塗り方向プロパティ
        /// </summary>
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.FillDirection)]
        [LocalizedDisplayName("LogoFillDirectionName")]
        [LocalizedDescription(UIDescriptions.LogoFillDirectionDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [EditableRelatedValues(
          "InputMode", InputModeType.Fill, InputModeType.Dithering, InputModeType.Diffusion)]
        public FillDirectionType FillDirection
        {
            get { return _fillDirection; }
            set { SetPropertyValue(value, ref _fillDirection); }
        }

        /// <summary>
        /// 塗りピッチプロパティ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange(
          typeof(int), "LogoFillPitchMin", "LogoFillPitchMax",
          ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof (LmData.Properties.Resources))]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.FillPitch)]
        [LocalizedDisplayName("LogoFillPitchName")]
        [LocalizedDescription(UIDescriptions.LogoFillPitchDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF, LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [EditableRelatedValues(
          "InputMode", InputModeType.Fill, InputModeType.Dithering, InputModeType.Diffusion)]
        public int FillPitch
        {
            get { return _fillPitch; }
            // No range check happens in this setter. The ShiftableRange attribute names the
            // bounds, but InitializeMachineRelatedData assigns the machine line width here
            // directly.
            set { SetPropertyValue(value, ref _fillPitch); }
        }

        /// <summary>
        /// 反転プロパティ
        /// </summary>
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Invert)]
        [LocalizedDisplayName("ReverseColorName")]
        [LocalizedDescription(UIDescriptions.ReverseColorDesc)]
        [EditableRelatedValues("FileType", LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [EditableRelatedValues(
          "InputMode", InputModeType.Fill, InputModeType.Dithering, InputModeType.Diffusion)]
        public bool Invert
        {
            get { return _invert; }
            set { SetPropertyValue(value, ref _invert); }
        }

        /// <summary>
        /// アンチエイリアスプロパティ
        /// </summary>
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Antialias)]
        [LocalizedDisplayName("AntiAliasingName")]
        [LocalizedDescription(UIDescriptions.AntiAliasingDesc)]
        [EditableRelatedValues("FileType", LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [EditableRelatedValues("InputMode", InputModeType.Outline)]
        public bool Antialias
        {
            get { return _antialias; }
            set { SetPropertyValue(value, ref _antialias); }
        }

        /// <summary>
        /// 解像度プロパティ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange(
          typeof(int), "LogoResolutionMin", "LogoResolutionMax",
          ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof (LmData.Properties.Resources))]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Resolution)]
        [LocalizedDisplayName("ResolutionName")]
        [LocalizedDescription(UIDescriptions.ResolutionDesc)]
        [EditableRelatedValues("FileType", LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        public int Resolution
        {
            get { return _resolution; }
            set { SetPropertyValue(value, ref _resolution); }
        }

        /// <summary>
        /// しきい値プロパティ
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange(
          typeof(int), "LogoThresholdMin", "LogoThresholdMax",
          ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof (LmData.Properties.Resources))]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Threshold)]
        [LocalizedDisplayName("ThresholdName")]
        [LocalizedDescription(UIDescriptions.ThresholdDesc)]
        [EditableRelatedValues("FileType", LogoFileType.BMP, LogoFileType.JPG)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        [EditableRelatedValues("InputMode", InputModeType.Fill, InputModeType.Outline)]
        public int Threshold
        {
            get { return _threshold; }
            set { SetPropertyValue(value, ref _threshold); }
        }

        /// <summary>
        /// レイヤープロパティ
        /// </summary>
        [TypeConverter(typeof(DxfLayerCollectionConverter))]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.DxfLayers)]
        [LocalizedDisplayName("LayersName")]
        [LocalizedDescription(UIDescriptions.LayersDesc)]
        [EditableRelatedValues("FileType", LogoFileType.DXF)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        public List<DxfLayer> DxfLayers
        {
            get { return _dxfLayers; }
            // Assigning replaces the list reference held by this object. SetDxfLayers skips the
            // assignment when the same reference is passed.
            set { SetPropertyValue(value, ref _dxfLayers); }
        }

        /// <summary>
        /// フォント番号プロパティ
        /// </summary>
        [TypeConverter(typeof(FontNameConverter))]
        [LocalizedCategoryName("LayoutLogoCat")]
        [PropertyOrder((int)DisplayOrder.Font)]
        [LocalizedDisplayName("LogoFontName")]
        [LocalizedDescription(UIDescriptions.LogoFontName)]
        [EditableRelatedValues("FileType", LogoFileType.DXF)]
        [EditableRelatedValues("CnvBehavior", VecConvertBehavior.Fixed, VecConvertBehavior.VecOnly)]
        public int OriginalFontNo
        {
            get { return _originalFontNo; }
            // InitializeMachineRelatedData sets the default font number. After changing this
            // value, RefreshRootFileRelatedData must run again, because OriginalFontFilePath is
            // resolved from it.
            set { SetPropertyValue(value, ref _originalFontNo); }
        }

        /// <summary>
        /// VEC変換時の挙動
        /// </summary>
        [Browsable(false)]
        public VecConvertBehavior CnvBehavior
        {
            // The first match wins. VecOnly needs both save flags true and ignores the fixed flag.
            // Fixed follows from the resolved flag, and Default is the fallback. For example,
            // IsAllowedSaveAsVecFile true with IsSaveAsVecFile false falls through to the resolved
            // check.
            get
            {
                if (IsAllowedSaveAsVecFile && IsSaveAsVecFile)
                    return VecConvertBehavior.VecOnly;

                if (IsFixedVecConvertParameterResolved)
                    return VecConvertBehavior.Fixed;

                return VecConvertBehavior.Default;
            }
        }

        /// <summary>
        /// IsFixedVecConvertParameterがFixed(解決済の値)として扱われるかどうか
        /// </summary>
        internal bool IsFixedVecConvertParameterResolved
        {
            // Example: with a file type for which IsIntermediateDataSupportedType is false, this
            // returns true even when IsFixedVecConvertParameter is false. With a supported type,
            // it returns the user's value.
            get
            {
                // 中間データがサポートされるタイプであればIsFixedVecConvertParameterのユーザー値、
                // そうでなければ常にFixed
                return (FileType.IsIntermediateDataSupportedType() == false || IsFixedVecConvertParameter);
            }
        }

        /// <summary>
        /// VECファイル変換が許可されているかどうか
        /// </summary>
        [Browsable(false)]
        public bool IsAllowedSaveAsVecFile
        {
            get { return _isAllowedSaveAsVecFile; }
            // A plain field write with no SetPropertyValue call. The same holds for
            // IsSaveAsVecFile below, so changing either one does not go through the observable
            // path.
            set { _isAllowedSaveAsVecFile = value; }
        }

        /// <summary>
        /// VECファイル変換を行っているかどうか
        /// </summary>
        [Browsable(false)]
        public bool IsSaveAsVecFile
        {
            get { return _isSaveAsVecFile; }
            set { _isSaveAsVecFile = value; }
        }

        /// <summary>
        /// ファイルタイプ
        /// </summary>
        [Browsable(false)]
        public LogoFileType FileType
        {
            get { return _fileType; }
            internal set
            {
                // Returning early when the value is unchanged keeps a repeated assignment from
                // resetting AspectRatio and Optimize that the user may have edited.
                if (_fileType == value)
                    return; // 変更なし

                // The field is stored before the follow-up changes. The AspectRatio and Optimize
                // assignments go through their own setters, while the file type itself is written
                // directly.
                _fileType = value;

                if (value.IsVecExFileType())
                    AspectRatio = AspectRatioType.Default;

                // #58261 ver2.2.12相当の挙動
                // 昔のバージョンからの中途半端なロジックの名残で、互換保持のためこの形にしている。
                // ビットマップファイルタイプに変更した場合は、最適順序のデフォルト値に変更する。
                if (LogoFileType.BMP == value || LogoFileType.JPG == value)
                    Optimize = OptimumOrderType.Stop;
            }
        }

        /// <summary>
        /// 線幅
        /// </summary>
        internal int LineWidth
        {
            get { return _lineWidth; }
            private set { _lineWidth = value; }
        }

        /// <summary>
        /// ラインチェーンが有効かどうか
        /// </summary>
        internal bool IsLineChain
        {
            // True only when Optimize is Stop. Every other OptimumOrderType value gives false.
            get { return (OptimumOrderType.Stop == Optimize); }
        }

        /// <summary>
        /// リソースのキー
        /// </summary>
        [Browsable(false)]
        public string DataResourceKey
        {
            get { return _dataResourceKey; }
            private set { _dataResourceKey = value; }
        }

        /// <summary>
        /// 変換前のオリジナルファイルのパス
        /// </summary>
        [Browsable(false)]
        public string OriginalFilePath
        {
            get { return _originalFilePath; }
            internal set { _originalFilePath = value; }
        }

        /// <summary>
        /// 変換後のVecファイルのパス
        /// </summary>
        [Browsable(false)]
        public string ConvertedFilePath
        {
            get { return _convertedFilePath; }
            internal set { _convertedFilePath = value; }
        }

        /// <summary>
        /// このパラメータが設定された元のルートファイル
        /// </summary>
        internal RootFile RelatedRootFile
        {
            get { return _relatedRootFile; }
            private set { _relatedRootFile = value; }
        }

        /// <summary>
        /// 指定番号のスロットに設定されている加工データファイルのパス
        /// </summary>
        internal string OriginalFontFilePath
        {
            get { return _originalFontFilePath; }
            private set { _originalFontFilePath = value; }
        }

        /// <summary>
        /// JIS1スロットの加工データファイルのパス
        /// </summary>
        internal string Jis1FontFilePath
        {
            get { return _jis1FontFilePath; }
            private set { _jis1FontFilePath = value; }
        }

        /// <summary>
        /// JIS2スロットの加工データファイルのパス
        /// </summary>
        internal string Jis2FontFilePath
        {
            get { return _jis2FontFilePath; }
            private set { _jis2FontFilePath = value; }
        }

        /// <summary>
        /// 変換スケール
        /// </summary>
        internal uint VecScale
        {
            get { return _vecScale; }
            // VecScale and the work-area and intermediate-data members below are plain fields with
            // no validation. ReduceLogoSize reads WorkAreaSize as the limit for both Height and
            // Width.
            set { _vecScale = value; }
        }

        /// <summary>
        /// 刻印範囲サイズ
        /// </summary>
        internal int WorkAreaSize
        {
            get { return _workAreaSize; }
            set { _workAreaSize = value; }
        }

        /// <summary>
        /// 作業範囲ピクセル数
        /// </summary>
        internal int WorkAreaPixel
        {
            get { return _workAreaPixel; }
            set { _workAreaPixel = value; }
        }

        /// <summary>
        /// 中間データを保有しているかどうか
        /// </summary>
        internal bool HasIntermediateData
        {
            get { return _hasIntermediateData; }
            set { _hasIntermediateData = value; }
        }

        /// <summary>
        /// 中間データを生成可能かどうか
        /// </summary>
        internal bool IsGeneratableIntermediateData
        {
            get { return _isGeneratableIntermediateData; }
            set { _isGeneratableIntermediateData = value; }
        }

        /// <summary>
        /// 中間データ生成に失敗した場合のエラーメッセージ
        /// </summary>
        internal string IntermediateDataGenerationErrorMsg
        {
            get { return _intermediateDataGenerationErrorMsg; }
            set { _intermediateDataGenerationErrorMsg = value; }
        }

        /// <summary>
        /// 中間データ生成に失敗した場合のエラーコード
        /// </summary>
        internal string IntermediateDataGenerationErrorCode
        {
            get { return _intermediateDataGenerationErrorCode; }
            set { _intermediateDataGenerationErrorCode = value; }
        }

        /// <summary>
        /// 中間データバイナリ
        /// </summary>
        internal byte[] IntermediateData
        {
            get { return _intermediateData; }
            set { _intermediateData = value; }
        }

        /// <summary>
        /// 中間データサイズが制限されているかどうか
        /// </summary>
        [Browsable(false)]
        public bool HasIntermediateDataSizeLimit
        {
            // Fixed in the constructor from GetHasIntermediateDataSizeLimit. There is no setter.
            get { return _hasIntermediateDataSizeLimit; }
        }

        /// <summary>
        /// 変換中に発生した警告
        /// </summary>
        [Browsable(false)]
        public uint ConvertWarnings
        {
            get { return _convertWarnings; }
            set { _convertWarnings = value; }
        }

        /// <summary>
        /// 中間データサイズが制限されているかどうかを取得する。
        /// </summary>
        /// <returns>true - 中間データサイズが制限されている。</returns>
        public static bool GetHasIntermediateDataSizeLimit(IFunctionLimitChecker funcLimChecker)
        {
            // ライセンスオプションで制限される。
            return funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_LOGO_DRA_SIZE);
        }

        /// <summary>
        /// 画像付きプロパティを初期化する
        /// </summary>
        /// <param name="path">ロゴファイルパス</param>
        /// <param name="rootFile">ルートファイルへの参照</param>
        internal void Initialize(string path, RootFile rootFile)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (String.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            // The file type is derived from the path alone, and the same value also builds the
            // resource key below.
            var ft = LmFileTypeExtention.GetFileType(path);

            // Assigning through the FileType setter may reset AspectRatio and Optimize, so it
            // comes before any later property writes.
            this.FileType = ft.GetLogoFileType();
            DataResourceKey = ResourceFile.BuildKeyWithRegistrableExtension(ft, PathHelper.GetFileName(path));
            OriginalFilePath = path;
            // A fresh logo has no converted output yet. The copy overload below takes the
            // converted path from its caller instead.
            ConvertedFilePath = String.Empty;

            // マシン固有のデータで初期化
            InitializeMachineRelatedData();

            // Assigned just before the refresh, because RefreshRootFileRelatedData looks up font
            // resources through this reference.
            RelatedRootFile = rootFile;

            RefreshRootFileRelatedData();
        }

        /// <summary>
        /// 画像付きプロパティを初期化する (Copy コンストラクタ相当の動作を行う。)
        /// </summary>
        /// <param name="originalFilePath">ロゴファイルパス</param>
        /// <param name="convertedFilePath">変換ファイルパス</param>
        /// <param name="source">コピー元のリソースファイルオブジェクト。</param>
        /// <param name="rootFile">コピー元のルートファイル</param>
        internal void Initialize(
          string originalFilePath, string convertedFilePath, ResourceFile source, RootFile rootFile)
        {
            // Only source is null-checked. The two paths are stored as given, and a null rootFile
            // simply yields empty font paths.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // The file type and resource key come from the source resource rather than from
            // originalFilePath.
            this.FileType = source.FileType.GetLogoFileType();
            DataResourceKey = source.Key;
            OriginalFilePath = originalFilePath;
            ConvertedFilePath = convertedFilePath;

            // マシン固有のデータで初期化
            InitializeMachineRelatedData();

            RelatedRootFile = rootFile;

            RefreshRootFileRelatedData();
        }

        /// <summary>
        /// 現在表示されているマシンの情報を参照し、参照するマシンに依存するプロパティを初期化する.
        /// </summary>
        private void InitializeMachineRelatedData()
        {
            // Uses the machine currently in the shared editing context, so the defaults depend on
            // which machine is active when Initialize runs.
            var machineParameters = ServiceLocator.Instance
                .GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

            // LineWidth and FillPitch both receive LineWidthDefault, replacing FillPitch's initial
            // 50.
            LineWidth = machineParameters.LineWidthDefault;
            FillPitch = machineParameters.LineWidthDefault;

            var settingsProvider = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>();
            // Writing OriginalFontNo goes through SetPropertyValue. The font paths it implies are
            // only resolved later by RefreshRootFileRelatedData.
            this.OriginalFontNo = settingsProvider.GetDefaultTextFontNumber(machineParameters);
        }

        /// <summary>
        /// ルートファイルから参照する外部ファイルの値を更新する
        /// </summary>
        /// <remarks>
        /// 編集の結果として外部ファイルが差し替わることもありうるので(＝更新により
        /// パスが変動しうる)、ルートファイル本体は外部参照のための方法を提供しても参照
        /// してはならず、外部参照はすべてこのクラスに配置している。
        /// </remarks>
        internal void RefreshRootFileRelatedData()
        {
            ResourceFile originalFontResource = null;
            ResourceFile jis1FontResource = null;
            ResourceFile jis2FontResource = null;
            if (RelatedRootFile != null)
            {
                // The per-logo font slot is looked up only when OriginalFontNo is an original
                // font. Otherwise OriginalFontFilePath ends up empty while the JIS1 and JIS2 slots
                // are still queried.
                if (FontSlot.IsOriginalFont(this.OriginalFontNo))
                {
                    originalFontResource = RelatedRootFile.GetResource(FontSlot.ConvertToSlotKey(this.OriginalFontNo));
                }
                jis1FontResource = RelatedRootFile.GetResource(
                    FontSlot.ConvertToSlotKey(LmData.Properties.Constants.Default.FontSlotNoJIS1));
                jis2FontResource = RelatedRootFile.GetResource(
                    FontSlot.ConvertToSlotKey(LmData.Properties.Constants.Default.FontSlotNoJIS2));
            }

            // A missing resource and a null root file both give String.Empty, so these three paths
            // are never set to null by this method.
            OriginalFontFilePath = originalFontResource?.Filepath ?? String.Empty;
            Jis1FontFilePath = jis1FontResource?.Filepath ?? String.Empty;
            Jis2FontFilePath = jis2FontResource?.Filepath ?? String.Empty;
        }

        /// <summary>
        /// プロパティをLogoObjectに設定する。
        /// </summary>
        /// <param name="logo">プロパティのコピー先となるLogoObjectのオブジェクト</param>
        /// <param name="takeObjUsedFlags">
        /// LogoObject.DxfLayersのうち、Used フラグ、Hidden フラグをそのまま使用するかどうか。
        /// trueの場合は、LogoObjectのフラグを流用し、falseの場合はパラメータ情報から導いたフラグで
        /// パラメータ情報とLogoObjectの同期を取る。 
        /// </param>
        internal void SetTo(LogoObject logo, bool takeObjUsedFlags)
        {
            // The file type is pushed to the logo before its IsFixedVecConvertParameterResolved is
            // read on the next lines.
            logo.SetFileType(this.FileType);

            // Works on a copy so this object's own DxfLayers list is not what ends up inside the
            // logo.
            var srcLayers = DxfLayerListExtensionMethods.CopyLayers(this.DxfLayers);
            // Merging with the logo's existing layers happens only when the caller asks for it and
            // the logo's resolved fixed flag is false. In every other case the parameter's layers
            // replace the logo's outright.
            if (takeObjUsedFlags && !logo.IsFixedVecConvertParameterResolved)
            {
                srcLayers = DxfLayerListExtensionMethods.MergeLayers(srcLayers, logo.DxfLayers);
            }

            // レイヤー情報で全置き換え
            logo.DxfLayers.Clear();
            logo.DxfLayers.AddRange(srcLayers);
        }

        /// <summary>
        /// Parameterのレイヤー情報を更新する。
        /// </summary>
        /// <param name="newLayers">新しいレイヤー情報</param>
        internal void SetDxfLayers(List<DxfLayer> newLayers)
        {
            // 参照が異なる場合のみ差し替える（PropertyChangedが通知される）。
            if (!ReferenceEquals(DxfLayers, newLayers))
            {
                // Goes through the DxfLayers setter, so the object then holds the caller's list
                // itself, not a copy.
                DxfLayers = newLayers;
            }
        }

        /// <summary>
        /// 図形の大きさを“刻印範囲”を超えないように小さくする
        /// </summary>
        internal void ReduceLogoSize(Size newSize)
        {
            //縦横比を自由にして指定サイズを適用
            this.AspectRatio = AspectRatioType.FREE;
            // Size.IsEmpty is true only when both dimensions are 0. For example, a Size of width 0
            // and height 5 is still applied, and the zero width is then replaced by WorkAreaSize
            // at the end. AspectRatio becomes FREE even when the size is empty.
            if (!newSize.IsEmpty)
            {
                this.Height = newSize.Height;
                this.Width = newSize.Width;
            }

            //サイズチェック
            if (WorkAreaSize < this.Height || WorkAreaSize < this.Width)
            {
                // 率を求める
                double wRatio = (double)WorkAreaSize / (double)this.Width;
                // This is double division, so a zero side gives a ratio of positive infinity
                // rather than throwing. The other side's finite ratio is then chosen, and 0 times
                // that ratio stays 0.
                double hRatio = (double)WorkAreaSize / (double)this.Height;
                double ratio = wRatio < hRatio ? wRatio : hRatio;

                // 四捨五入
                int hhh = (int)Math.Round(this.Height * ratio, MidpointRounding.AwayFromZero);
                int www = (int)Math.Round(this.Width * ratio, MidpointRounding.AwayFromZero);

                // 高かったら範囲内に押し込む
                this.Height = Math.Min(WorkAreaSize, hhh);
                this.Width = Math.Min(WorkAreaSize, www);
            }

            // 高さまたは幅が 0 の場合はワークサイズと同じにする
            if (this.Height == 0)
            {
                this.Height = WorkAreaSize;
            }
            if (this.Width == 0)
            {
                this.Width = WorkAreaSize;
            }
        }

        /// <summary>
        /// 実行時に生成される名前とは関係ないが、プレビュー等でファイルを生成する場合に対象となるファイルにつける名前を取得する
        /// </summary>
        public string BuildConvertedVecFileName(string path)
        {
            string convertedFileName = string.Empty;
            if (!string.IsNullOrEmpty(path))
            {
                // Keeps only the file name without directory or extension. For a path ending in
                // a.dxf, the result is a followed by the VEC file extension.
                string pathWithoutExtention = PathHelper.GetFileNameWithoutExtension(path);
                convertedFileName = pathWithoutExtention + LmFileTypeExtention.GetFileExtension(LmFileType.VecFile, false);
            }
            // A null or empty path returns an empty string instead of throwing, unlike Initialize.
            return convertedFileName;
        }
    }
}
