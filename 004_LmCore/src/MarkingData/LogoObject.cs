/*
 * Holds one logo marking object: a reference to a logo data file plus its conversion settings
 * (scale, size, aspect ratio, fill settings, DXF layers), shown as property-grid properties.
 * Whether most of these can be edited depends on FileType, AspectRatio and
 * IsFixedVecConvertParameterResolved, through EditableRelatedValues attributes. When the data
 * resource is applied through UpdateResource, RelateFile or a DataResourceKey edit, the file type
 * and the VEC or original path are worked out from the file on disk. Batched edits are split in
 * two: OnBeforeUpdateProperties turns change notifications off, and OnEndUpdateProperties rebuilds
 * the resource, raises the notifications again and re-evaluates which properties are editable.
 * Serialization hooks fill in defaults for fields missing from older streams and overwrite the
 * conversion fields when writing external data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData;

[Serializable]
[TypeConverter(typeof(LogoConverter))]
[LocalizedDisplayName("ObjTypeLogoName")]
[CompatibilitySupport]
public class LogoObject
    : ResourcedObjectBase,
        IPlatformCompatibleObject
{
    /// <summary>
    /// Marked obsolete with error set to true, so any reference to this field in code fails to
    /// compile; it is also excluded from serialization.
    /// </summary>
    [NonSerialized]
    [Obsolete("使うな", true)]
    private readonly bool isEditing;

    [NonSerialized]
    [Obsolete("使うな", true)]
    private readonly bool isChangedByOtherObject;

    [NonSerialized]
    [Obsolete("使うな", true)]
    private readonly bool isGenerateError;

    // 変換関連の項目
    private BasePosition basePosition;
    /// <summary>
    /// Changed only through SetFileType. The FileType-based editability rules,
    /// ScaleXResolved/ScaleYResolved and the VecEx branch in SetFilePath all read it.
    /// </summary>
    private LogoFileType fileType;
    /// <summary>
    /// In this class these conversion fields are assigned only in OnSerializing, which sets each of
    /// them to a fixed value for external-data serialization.
    /// </summary>
    private FillDirectionType fillDirection;
    private OptimumOrderType optimumOrder;
    private InputModeType inputMode;
    private bool reverseColor;
    private bool isLineChain;

    /// <summary>
    /// Stored as an int and cast to FillMethodType by the FillMethod property. Because it is
    /// optional, a stream without it leaves it at 0, since OnDeserializing does not preset it.
    /// </summary>
    [OptionalField] private int fillMethod;

    [NonSerialized]
    [Obsolete("使うな", true)]
    private readonly bool resouceUpdated = true;

    // NOTE: モデル下位互換性を保つため、既存プロパティの名前変更は禁止
    private int scaleX = LmData.Properties.Constants.Default.LogoScaleInit;
    private int scaleY = LmData.Properties.Constants.Default.LogoScaleInit;

    /// <summary>
    /// Not serialized, so after loading, this path and originalFilePath come back only when
    /// RelateFile or UpdateResource is called with the data resource.
    /// </summary>
    [NonSerialized]
    private string vECFilePath = string.Empty;

    [NonSerialized]
    private string originalFilePath = string.Empty;
    private int width = LmData.Properties.Constants.Default.LogoWidthInit;
    private int height = LmData.Properties.Constants.Default.LogoHeightInit;
    private AspectRatioType aspectRatio = AspectRatioType.Default;
    /// <summary>
    /// The constructor overwrites this start value with the machine's LineWidthDefault, so the 50
    /// only remains for instances created without running the constructor, such as deserialized
    /// ones whose stream lacks the value.
    /// </summary>
    private int fillPitch = 50; // 低ロジック動作時、Fillが 0 だと 1 回しか印字しないため、中途半端な値で初期化
    private bool antiAliasing = true;
    /// <summary>
    /// OnSerializing sets resolution and threshold back to these same start values when writing
    /// external data.
    /// </summary>
    private int resolution = 96;
    private int threshold = 128;

    /// <summary>
    /// Clone gives each copy its own list through CopyLayers, and the DxfLayers setter replaces it
    /// with the result of RebuildLayers.
    /// </summary>
    private List<DxfLayer> dxfLayers = new();

    /// <summary>
    /// Held as an int 0 or 1 and read back through Convert.ToBoolean. A new instance starts at 0,
    /// so UseVariableParameters is true. OnDeserializing presets 1, so a stream without this
    /// optional field loads as fixed parameters.
    /// </summary>
    [OptionalField] private int isFixedVecConvertParameter = Convert.ToInt32(false);

    /// <summary>
    /// Optional in the stream; OnDeserializing presets FillAngleInit so older streams get the same
    /// start value as new objects.
    /// </summary>
    [OptionalField] private int fillAngle = LmData.Properties.Constants.Default.FillAngleInit;

    /// <summary>
    /// Requires ISharedEditingContextProvider and IEnvironmentSettingProvider to be registered in
    /// the ServiceLocator, because both results are dereferenced without a null check. The current
    /// machine parameters supply the default font and the fill pitch.
    /// </summary>
    public LogoObject() : base(MarkingObjectType.LOGO, String.Empty)
    {
        var param = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

        this.Font = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>().GetDefaultTextFontNumber(param);

        // バーコードと同じ方針 (最小LineWidth の Dot 数でスポットを結ぶ)
        this.FillPitch = param.LineWidthDefault;
    }

    #region プロパティ

    #region 公開プロパティ

    /// <summary>
    /// Sort keys for PropertyOrder. The negative values put ID, the former object numbers and
    /// LayerId ahead of everything else. Name and DataResourceKey share 0, so their relative order
    /// is left to the grid.
    /// </summary>
    private enum DisplayOrder
    {
        ID = -4,
        FormerObjectNumber1 = -3,
        FormerObjectNumber2 = -2,
        LayerId = -1,
        Name = 0,
        DataResourceKey = 0,
        FileType = 1,
        PositionX = 2,
        PositionY = 3,
        Angle = 4,
        UseVariableParameters = 5,
        ScaleX = 6,
        ScaleY = 7,
        AspectRatio = 8,
        Height = 9,
        Width = 10,
        BasePosition = 11,
        OptimumOrder = 12,
        InputMode = 13,
        FillMethod = 14,
        FillAngle = 15,
        FillPitch = 16,
        ReverseColor = 17,
        AntiAliasing = 18,
        Resolution = 19,
        Threshold = 20,

        // Specificはここから下
        DisplayLayers = 21,
        Font = 22,
    }

    /// <summary>
    /// Overridden only to attach the grid attributes; the value lives in the base class.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [PropertyOrder((int)DisplayOrder.ID)]
    public override int ID
    {
        get { return base.ID; }
        set { base.ID = value; }
    }

    /// <summary>
    /// Read-only and worked out again from the current ID on every read. It is null when the
    /// converter gives no number for that ID.
    /// </summary>
    [TypeConverter(typeof(ReadOnlyNullableConverter))]
    [ReadOnly(true)]
    [MergableProperty(false)]
    [LocalizedCategoryName("ControlCat")]
    [PropertyOrder((int)DisplayOrder.FormerObjectNumber1)]
    [LocalizedDisplayName("RES_FormerLogoObjectNumber1")]
    [LocalizedDescription("")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
    public int? FormerObjectNumber1 => LmdauObjectNumberConverter.GetInstance()
        .TryConvertToFormerLogoObjectNumber(this.ID);

    [TypeConverter(typeof(ReadOnlyNullableConverter))]
    [ReadOnly(true)]
    [MergableProperty(false)]
    [LocalizedCategoryName("ControlCat")]
    [PropertyOrder((int)DisplayOrder.FormerObjectNumber2)]
    [LocalizedDisplayName("RES_FormerLogoObjectNumber2")]
    [LocalizedDescription("")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
    public int? FormerObjectNumber2 => LmuObjectNumberConverter.GetInstance()
        .TryConvertToFormerLogoObjectNumber(this.ID);

    /// <summary>
    /// Bool view of the int field. The setter raises PropertyChanged for UseVariableParameters, not
    /// for this property.
    /// </summary>
    internal bool IsFixedVecConvertParameter
    {
        get => Convert.ToBoolean(this.isFixedVecConvertParameter);
        set => SetIsFixedVecConvertParameter(value);
    }

    /// <summary>
    /// The inverse of IsFixedVecConvertParameter. For example, a stored field value of 1 reads as
    /// false here, and setting true stores 0.
    /// </summary>
    [VecExFileUpgradeConfirmation]
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.UseVariableParameters)]
    [LocalizedDisplayName("RES_RefFixedVecConvertParameter")]
    [LocalizedDescription("")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [TypeConverter(typeof(BoolToOnOffConverter))]
    [MergableProperty(false)]
    public bool UseVariableParameters
    {
        get => !Convert.ToBoolean(this.isFixedVecConvertParameter);
        set => SetIsFixedVecConvertParameter(!value);
    }

    /// <summary>
    /// True when the current file type has no intermediate-data support, whatever the flag says, or
    /// when parameters are fixed. When it is true, every property with the condition
    /// IsFixedVecConvertParameterResolved=false is not editable.
    /// </summary>
    [Browsable(false)]
    public bool IsFixedVecConvertParameterResolved =>
        !LogoFileTypeExtention.IsIntermediateDataSupportedType(this.FileType) ||
        this.IsFixedVecConvertParameter;

    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange("ObjPositionXMin", "ObjPositionXMax")]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.PositionX)]
    [LocalizedDisplayName("ObjPositionXName")]
    [LocalizedDescription("")]
    public override int PositionX
    {
        get { return base.PositionX; }
        set { base.PositionX = value; }
    }

    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange("ObjPositionYMin", "ObjPositionYMax")]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.PositionY)]
    [LocalizedDisplayName("ObjPositionYName")]
    [LocalizedDescription("")]
    public override int PositionY
    {
        get { return base.PositionY; }
        set { base.PositionY = value; }
    }

    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange("ObjAngleMin", "ObjAngleMax")]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.Angle)]
    [LocalizedDisplayName("ObjAngleName")]
    [LocalizedDescription("")]
    public override int Angle
    {
        get { return base.Angle; }
        // The angle is normalized by GeometryHelper.NormalizeMdegAngle before it reaches the base
        // class, so the stored value is always the normalized one.
        set { base.Angle = GeometryHelper.NormalizeMdegAngle(value); }
    }

    [Browsable(true)]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(LogoFileNameConverter))]
    [LocalizedCategoryName("FileCat")]
    [PropertyOrder((int)DisplayOrder.DataResourceKey)]
    [LocalizedDisplayName("ResourceKeyName")]
    [LocalizedDescription("")]
    [UpdatePriority(Priority = 1)]
    public override string DataResourceKey
    {
        get { return base.DataResourceKey; }
        // Delegates to the base SetDataResourceKey. Rebuilding the file type and paths for a new
        // key happens later, in OnEndUpdateProperties.
        set { SetDataResourceKey(value, false); }
    }

    /// <summary>
    /// No setter here; the value changes only through SetFileType, and RefreshProperties.All makes
    /// the grid reload all properties when it does.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedCategoryName("FileCat")]
    [PropertyOrder((int)DisplayOrder.FileType)]
    [LocalizedDisplayName("LogoFileTypeName")]
    [LocalizedDescription("")]
    public LogoFileType FileType => this.fileType;

    [Browsable(false)]
    public string VECFilePath => this.vECFilePath;

    /// <summary>
    /// Xスケール設定値を取得します。
    /// </summary>
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange(
        typeof(int),
        "LogoScaleXMin",
        "LogoScaleXMax",
        ErrorMessageResourceName = "E2018",
        ErrorMessageResourceType = typeof(LmData.Properties.Resources)
    )]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.ScaleX)]
    [LocalizedDisplayName("LogoScaleXName")]
    [LocalizedDescription("")]
    [TrackerUpdateTarget(true)]
    [EditableRelatedValues("FileType", LogoFileType.VEC)]
    public int ScaleX
    {
        get { return this.scaleX; }

        set
        {
            this.scaleX = value;
            this.RaisePropertyChanged("ScaleX");
        }
    }

    /// <summary>
    /// Yスケール設定値を取得します。
    /// </summary>
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange(
        typeof(int),
        "LogoScaleYMin",
        "LogoScaleYMax",
        ErrorMessageResourceName = "E2018",
        ErrorMessageResourceType = typeof(LmData.Properties.Resources)
    )]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.ScaleY)]
    [LocalizedDisplayName("LogoScaleYName")]
    [LocalizedDescription("")]
    [TrackerUpdateTarget(true)]
    [EditableRelatedValues("FileType", LogoFileType.VEC)]
    public int ScaleY
    {
        get { return this.scaleY; }

        set
        {
            this.scaleY = value;
            this.RaisePropertyChanged("ScaleY");
        }
    }

    /// <summary>
    /// Only VEC files use the user scale. Any other type reports LogoScaleInit, whatever is stored
    /// in scaleX.
    /// </summary>
    internal int ScaleXResolved =>
        this.FileType switch
        {
            LogoFileType.VEC => this.ScaleX,
            _ => LmData.Properties.Constants.Default.LogoScaleInit,
        };

    internal int ScaleYResolved =>
        this.FileType switch
        {
            LogoFileType.VEC => this.ScaleY,
            _ => LmData.Properties.Constants.Default.LogoScaleInit,
        };

    [Browsable(false)]
    public string OriginalFilePath => this.originalFilePath;

    /// <summary>
    /// Editable only for DXF files whose conversion parameters are not fixed, which the two
    /// EditableRelatedValues conditions express.
    /// </summary>
    [TypeConverter(typeof(FontNameConverter))]
    [ShiftableRange("FontSlotNoOrigMin", "FontSlotNoOrigMax")]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.Font)]
    [LocalizedDisplayName("LogoFontName")]
    [LocalizedDescription("")]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    public override int Font
    {
        get { return base.Font; }
        set { base.Font = value; }
    }

    /// <summary>
    /// レイヤを設定します。
    /// </summary>
    [MergableProperty(false)]
    [TypeConverter(typeof(DxfLayerCollectionConverter))]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.DisplayLayers)]
    [LocalizedDisplayName("LayersName")]
    [LocalizedDescription("")]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    public List<DxfLayer> DxfLayers
    {
        get { return this.dxfLayers; }

        set
        {
            // The field becomes whatever RebuildLayers returns when given the current list and the
            // incoming one, not necessarily the incoming list itself.
            this.dxfLayers = this.dxfLayers.RebuildLayers(value);
            this.RaisePropertyChanged("DxfLayers");
        }
    }

    /// <summary>
    /// ロゴ客体の基準位置を設定します。
    /// </summary>
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.BasePosition)]
    [LocalizedDisplayName("LogoBasePositionName")]
    [LocalizedDescription("")]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    public BasePosition BasePosition
    {
        get { return this.basePosition; }

        set
        {
            this.basePosition = value;
            this.RaisePropertyChanged("BasePosition");
        }
    }

    // NOTE: モデル下位互換性を保つため、既存プロパティの名前変更は禁止

    /// <summary>
    /// アスペクト比を設定します。
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.AspectRatio)]
    [LocalizedDisplayName("LogoAspectRatioName")]
    [LocalizedDescription("")]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    public AspectRatioType AspectRatio
    {
        // When this changes as part of a batch, OnBeforeUpdateProperties suppresses notifications
        // and OnEndUpdateProperties re-evaluates Height and Width, whose editability depends on
        // this value.
        get { return this.aspectRatio; }

        set
        {
            this.aspectRatio = value;
            this.RaisePropertyChanged("AspectRatio");
        }
    }

    /// <summary>
    /// 高さを設定します。
    /// </summary>
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange("LogoHeightMin", "LogoHeightMax")]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.Height)]
    [LocalizedDisplayName("LogoHeightName")]
    [LocalizedDescription("")]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    [EditableRelatedValues("AspectRatio", AspectRatioType.FREE, AspectRatioType.HEIGHT)]
    [TrackerUpdateTarget(true)]
    public int Height
    {
        // Editable only when AspectRatio is FREE or HEIGHT, in addition to the DXF and not-fixed
        // conditions.
        get { return this.height; }

        set
        {
            this.height = value;
            this.RaisePropertyChanged("Height");
        }
    }

    /// <summary>
    /// 幅を設定します。
    /// </summary>
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange("LogoWidthMin", "LogoWidthMax")]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.Width)]
    [LocalizedDisplayName("LogoWidthName")]
    [LocalizedDescription("")]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    [EditableRelatedValues("AspectRatio", AspectRatioType.FREE, AspectRatioType.WIDTH)]
    [TrackerUpdateTarget(true)]
    public int Width
    {
        // Editable only when AspectRatio is FREE or WIDTH, in addition to the DXF and not-fixed
        // conditions.
        get { return this.width; }

        set
        {
            this.width = value;
            this.RaisePropertyChanged("Width");
        }
    }

    // NOTE: モデル下位互換性を保つため、既存プロパティの名前変更は禁止

    /// <summary>
    /// 印字アルゴリズム：塗りつぶし方法を設定します。
    /// </summary>
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.FillMethod)]
    [LocalizedDisplayName("RES_FillMethod")]
    [LocalizedDescription("")]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    public FillMethodType FillMethod
    {
        // Cast from the stored int, so a stream without fillMethod yields (FillMethodType)0.
        get { return (FillMethodType)this.fillMethod; }

        set
        {
            this.fillMethod = (int)value;
            this.RaisePropertyChanged("FillMethod");
        }
    }

    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange("FillAngleMin", "FillAngleMax")]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.FillAngle)]
    [LocalizedDisplayName("RES_LogoFillAngleName")]
    [LocalizedDescription("")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    public int FillAngle
    {
        get { return this.fillAngle; }

        set
        {
            this.fillAngle = value;
            this.RaisePropertyChanged("FillAngle");
        }
    }

    // NOTE: モデル下位互換性を保つため、既存プロパティの名前変更は禁止

    /// <summary>
    /// 印字アルゴリズム：間隙を設定します。
    /// </summary>
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange(
        typeof(int),
        "LogoFillPitchMin",
        "LogoFillPitchMax",
        ErrorMessageResourceName = "E2018",
        ErrorMessageResourceType = typeof(LmData.Properties.Resources)
    )]
    [LocalizedCategoryName("LayoutLogoCat")]
    [PropertyOrder((int)DisplayOrder.FillPitch)]
    [LocalizedDisplayName("LogoFillPitchName")]
    [LocalizedDescription("")]
    [EditableRelatedValues("FileType", LogoFileType.DXF)]
    [EditableRelatedValues("IsFixedVecConvertParameterResolved", false)]
    public int FillPitch
    {
        get { return this.fillPitch; }

        set
        {
            this.fillPitch = value;
            this.RaisePropertyChanged("FillPitch");
        }
    }

    #endregion

    #endregion

    #region メソッド

    #region PublicMethod

    public override object Clone()
    {
        // After the base clone, the layer list is replaced by a copy from CopyLayers, so the clone
        // and the source do not hold the same list instance.
        var obj = (LogoObject)base.Clone();

        // Layerは独立させておく
        obj.dxfLayers = this.DxfLayers.CopyLayers();

        return obj;
    }

    public void SetDxfLayers(List<DxfLayer> newLayers)
    {
        // Reference comparison only: passing the same list instance skips the setter, so no
        // rebuild and no PropertyChanged happen. A different instance with equal contents still
        // goes through the setter.
        if (this.DxfLayers != newLayers)
        {
            this.DxfLayers = newLayers;
        }
    }

    #endregion

    #endregion PublicMethod

    #region プロテクトメソッド

    protected override void UpdateResource(ResourceType type, ResourceFile resource)
    {
        base.UpdateResource(type, resource);

        // Only Data resources change the file information. SetFileType runs first because
        // SetFilePath checks the updated fileType in its VecEx branch.
        if (type == ResourceType.Data && resource is not null)
        {
            SetFileType(resource.Filepath);
            SetFilePath(resource.Filepath, resource.InnerFilepath);
        }
    }

    protected override bool CompareForUpdate(Type type, object oldValue, object newValue)
    {
        // For generic collections of DxfLayer, the two lists are compared element-wise with
        // IsEqual instead of using the base comparison.
        if (
            PropertyNameHelper.IsGenericCollectionType(type)
            && type.GetGenericArguments().FirstOrDefault() == typeof(DxfLayer)
        )
        {
            var oldList = oldValue as List<DxfLayer>;
            var newList = newValue as List<DxfLayer>;
            return oldList.IsEqual(newList);
        }

        return base.CompareForUpdate(type, oldValue, newValue);
    }

    protected override void DoValidateInstance(object changedObject, string propertyName)
    {
        base.DoValidateInstance(changedObject, propertyName);

        // Checks only the "Vector" property. It picks OriginalFilePath, or VECFilePath when the
        // file type is VEC, and SetInstanceError is called with the E2031 id in every case, with
        // an empty message when neither condition applies.
        if ("Vector" == propertyName)
        {
            const string errorId = "E2031";
            var errorMessage = String.Empty;
            string filePath = this.OriginalFilePath;

            if (this.FileType == LogoFileType.VEC)
            {
                filePath = this.VECFilePath;
            }

            if (string.IsNullOrEmpty(this.DataResourceKey))
            {
                // If no IEnvironmentSettingProvider is registered, the null result falls back to
                // true, so the warning is shown.
                var enableWarning = ServiceLocator
                    .Instance.GetService<IEnvironmentSettingProvider>()
                    ?.GetUnspecifiedLogoFileWarning() ?? true;

                if (enableWarning)
                {
                    errorMessage = StringHelper.GetErrorMessage(errorId, this.DataResourceKey);
                }
            }
            else if (false == File.Exists(filePath))
            {
                errorMessage = StringHelper.GetErrorMessage(errorId, this.DataResourceKey);
            }

            SetInstanceError(errorId, errorMessage);
        }
    }

    /// <summary>
    /// Applies only the Data resource through UpdateResource, which sets the file type and paths
    /// again.
    /// </summary>
    public void RelateFile(ResourceFile resourceFile)
    {
        // IntermediateFileに必要なData以外はデシリアライズで取得しているはずなので、Dataのみ再構築する
        UpdateResource(ResourceType.Data, resourceFile);
    }

    #endregion プロテクトメソッド

    #region プライベートメソッド

    /// <summary>
    /// A VEC file found on disk becomes the VEC path. Any other existing file becomes the original
    /// path only when the current fileType is a VecEx type. A nonexistent path changes nothing.
    /// </summary>
    private void SetFilePath(string filePath, string innerFilePath = "")
    {
        if (File.Exists(filePath))
        {
            var fileType = LmFileTypeExtention.GetFileType(filePath);

            if (LmFileType.VecFile == fileType)
            {
                SetVecFilePath(filePath);
            }
            else if (LogoFileTypeExtention.IsVecExFileType(this.fileType))
            {
                // VecExのとき既存の動作を重視
                SetOriginalFilePath(filePath);
            }
        }

        // The inner path is used only when it exists and differs from filePath ignoring case. For
        // example, "a.vec" and "A.VEC" compare as 0, so the inner path is skipped.
        if (!string.IsNullOrEmpty(innerFilePath) && File.Exists(innerFilePath))
        {
            if (string.Compare(filePath, innerFilePath, true) != 0)
            {
                SetVecFilePath(innerFilePath);
            }
        }
    }

    /// <summary>
    /// Only VEC files and VecEx file types change fileType. A missing file or any other type leaves
    /// the previous FileType as it was.
    /// </summary>
    private void SetFileType(string filePath)
    {
        if (File.Exists(filePath))
        {
            var fileType = LmFileTypeExtention.GetFileType(filePath);

            if (LmFileType.VecFile == fileType)
            {
                LogoFileType ft = LogoFileTypeExtention.GetLogoFileType(fileType);
                SetFileType(ft);
            }
            else if (LmFileTypeExtention.IsVecExFileType(fileType))
            {
                // 拡張はロゴFileTypeへ変換
                LogoFileType ft = LogoFileTypeExtention.GetLogoFileType(fileType);
                SetFileType(ft);
            }
        }
    }

    /// <summary>
    /// Raises PropertyChanged for FileType, unlike the two path setters below, which store
    /// silently.
    /// </summary>
    public void SetFileType(LogoFileType type)
    {
        this.fileType = type;
        this.RaisePropertyChanged("FileType");
    }

    public void SetVecFilePath(string path)
    {
        this.vECFilePath = path;
    }

    public void SetOriginalFilePath(string path)
    {
        this.originalFilePath = path;
    }

    /// <summary>
    /// The vertical band is exclusive at both ends. For example, 90000 and -100000 give Vertical,
    /// 45000 and 135000 give Horizontal, and values outside ±135000 such as 270000 also give
    /// Horizontal because nothing wraps them.
    /// </summary>
    internal static FillDirectionType ConvertToFillDirection(int value)
    {
        bool isFillAngleOfVertical =
            (45000 < value && value < 135000) || (-135000 < value && value < -45000);

        if (!isFillAngleOfVertical)
        {
            return FillDirectionType.Horizontal;
        }

        return FillDirectionType.Vertical;
    }

    /// <summary>
    /// Vertical maps to 90000 and everything else to 0. Both results convert back to the same
    /// direction through ConvertToFillDirection.
    /// </summary>
    internal static int ConvertToFillAngle(FillDirectionType value)
    {
        if (FillDirectionType.Vertical != value)
        {
            return 0;
        }

        return 90000;
    }

    #endregion プライベートメソッド

    /// <summary>
    /// Acts only when the context maps to SerializationUsage.ExternalData. The fields of this live
    /// instance are overwritten, so after the write the object itself keeps these values. For
    /// example, a DXF logo with scaleX 2000 ends up with LogoScaleInit.
    /// </summary>
    [OnSerializing]
    protected void OnSerializing(StreamingContext context)
    {
        // 外部データ用の硬化シリアライズの場合、値をデフォルト値で上書きする
        if (
            SerializationUsage.ExternalData
            == SerializationContextHelper.ConvertToUsage(context)
        )
        {
            this.scaleX = ScaleXResolved;
            this.scaleY = ScaleYResolved;
            this.fillDirection = FillDirectionType.Horizontal;
            this.optimumOrder = OptimumOrderType.None;
            this.inputMode = InputModeType.Fill;
            this.reverseColor = false;
            this.antiAliasing = true;
            this.resolution = 96;
            this.threshold = 128;
            this.isLineChain = false;
        }
    }

    /// <summary>
    /// Runs before any field is read from the stream. Values present in the stream overwrite these
    /// presets, and optional fields that are absent keep them, so older streams load with fixed
    /// conversion parameters.
    /// </summary>
    [OnDeserializing]
    private void OnDeserializing(StreamingContext context)
    {
        this.isFixedVecConvertParameter = Convert.ToInt32(true);
        this.fillAngle = LmData.Properties.Constants.Default.FillAngleInit;
        this.width = LmData.Properties.Constants.Default.LogoWidthInit;
        this.height = LmData.Properties.Constants.Default.LogoHeightInit;
    }

    /// <summary>
    /// Runs after fileType has been restored, so ScaleXResolved can reset the scales of non-VEC
    /// logos to LogoScaleInit while VEC logos keep their stored scale.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        // 可変のパラメータを引き継がせる
        this.scaleX = ScaleXResolved;
        this.scaleY = ScaleYResolved;
    }

    /// <summary>
    /// Used by both IsFixedVecConvertParameter and UseVariableParameters, and always notifies under
    /// the UseVariableParameters name, which is the one shown in the grid.
    /// </summary>
    internal void SetIsFixedVecConvertParameter(bool newValue)
    {
        this.isFixedVecConvertParameter = Convert.ToInt32(newValue);
        RaisePropertyChanged(nameof(this.UseVariableParameters));
    }

    /// <summary>
    /// If the batch contains the resource key, the variable-parameter flag or the aspect ratio,
    /// notifications are suppressed until OnEndUpdateProperties clears the flag.
    /// </summary>
    protected override void OnBeforeUpdateProperties(
        IEnumerable<Tuple<string, object, object>> args // 変更のあったプロパティの (プロパティ名/新しい値/古い値)
    )
    {
        base.OnBeforeUpdateProperties(args);

        var fileIdItem = args.FirstOrDefault(i => "DataResourceKey" == i.Item1);
        var fixVecConvItem = args.FirstOrDefault(i => "UseVariableParameters" == i.Item1);
        var aspectRatioItem = args.FirstOrDefault(i => "AspectRatio" == i.Item1);

        if (fileIdItem is not null || fixVecConvItem is not null || aspectRatioItem is not null)
        {
            this.ignoreRaisePropertyChanged = true;
        }
    }

    protected override void OnEndUpdateProperties(
        IEnumerable<Tuple<string, object, object>> args // 変更のあったプロパティの (プロパティ名/新しい値/古い値)
    )
    {
        // The finally block makes sure the suppression flag set in OnBeforeUpdateProperties is
        // cleared even when the base call or the resource lookup throws.
        try
        {
            base.OnEndUpdateProperties(args);

            var fileIdItem = args.FirstOrDefault(i => "DataResourceKey" == i.Item1);

            if (fileIdItem is not null)
            {
                // 同一 ID のロゴが存在するかは、ここでは確認しない。

                // 再構築
                var filePath = (fileIdItem.Item3 as string) ?? string.Empty;
                ResourceFile resource = ServiceLocator
                    .Instance.GetService<IResourceFileProvider>()
                    ?.GetLogoResource(filePath);

                // With no resource, or no IResourceFileProvider, both paths are cleared so
                // validation no longer finds an old file.
                if (resource is not null)
                {
                    UpdateResource(ResourceType.Data, resource);
                }
                else
                {
                    this.SetVecFilePath(string.Empty);
                    this.SetOriginalFilePath(string.Empty);
                }

                // 再通知
                this.ignoreRaisePropertyChanged = false;
                this.RaisePropertyChanged("DataResourceKey");
                this.RaisePropertyChanged("FileType");
                this.RevalidateFileTypeRelatedEditableProperties();
            }
            else
            {
                // 可変パラメータ・アスペクト変更時RevalidateFileTypeRelatedEditableProperties
                var fixVecConvItem = args.FirstOrDefault(i =>
                    "UseVariableParameters" == i.Item1
                );
                var aspectRatioItem = args.FirstOrDefault(i => "AspectRatio" == i.Item1);

                // Without a key change, only a change to the variable-parameter flag or the aspect
                // ratio needs the editable set re-evaluated, because those feed
                // IsFixedVecConvertParameterResolved and the Height/Width conditions.
                if (fixVecConvItem is not null || aspectRatioItem is not null)
                {
                    this.ignoreRaisePropertyChanged = false;
                    this.RevalidateFileTypeRelatedEditableProperties();
                }
            }
        }
        finally
        {
            this.ignoreRaisePropertyChanged = false;
        }
    }

    // FileTypeの種類に応じて、プロパティのValidation/通知の再評価を行う
    private void RevalidateFileTypeRelatedEditableProperties()
    {
        var descriptors = PropertyNameHelper.GetPropertyDescriptors(GetType());
        IEnumerable<PropertyDescriptor> fileTypeRelatedDescriptors =
            FindFileTypeRelatedAttributeDefinedProperties(descriptors);

        // すべてエラーを削除しておく。
        foreach (var d in fileTypeRelatedDescriptors)
        {
            SetPropertyError(d.Name, string.Empty);
        }

        IEnumerable<string> fileTypeEditablePropertyNames =
            FindCurrentFileTypeRelatedEditablePropertyNames(fileTypeRelatedDescriptors);

        foreach (var editableName in fileTypeEditablePropertyNames)
        {
            RaisePropertyChanged(editableName);
        }
    }

    /// <summary>
    /// Collects every descriptor that has an EditableRelatedValues attribute keyed on "FileType",
    /// editable or not, so the caller can clear their errors.
    /// </summary>
    private IEnumerable<PropertyDescriptor> FindFileTypeRelatedAttributeDefinedProperties(
        IEnumerable<PropertyDescriptor> descriptors
    )
    {
        List<PropertyDescriptor> relatedFileTypeProps = new List<PropertyDescriptor>();

        foreach (var d in descriptors)
        {
            var att = EditableRelatedValuesAttribute.GetAttributeFrom(d, "FileType"); // "FileType"で指定されているすべてのプロパティ

            if (att is not null)
            {
                relatedFileTypeProps.Add(d);
            }
        }

        return relatedFileTypeProps;
    }

    /// <summary>
    /// A property counts as editable only when every condition it declares among these three keys
    /// accepts the current value; keys it does not declare are ignored. For example, Height with
    /// FileType DXF, Resolved false and AspectRatio WIDTH fails the AspectRatio check and is left
    /// out.
    /// </summary>
    private IEnumerable<string> FindCurrentFileTypeRelatedEditablePropertyNames(
        IEnumerable<PropertyDescriptor> fileTypeRelatedDescriptors
    )
    {
        var relatedFileTypeAttNames = new Dictionary<string, object>()
        {
            { "FileType", this.FileType },
            { "IsFixedVecConvertParameterResolved", this.IsFixedVecConvertParameterResolved },
            { "AspectRatio", this.AspectRatio },
        };

        var editables = new List<string>();

        foreach (var desc in fileTypeRelatedDescriptors)
        {
            bool isAllEditable = true;

            foreach (var thisObj in relatedFileTypeAttNames)
            {
                var att = EditableRelatedValuesAttribute.GetAttributeFrom(desc, thisObj.Key);

                // この attribute に該当審査条件の定義がない場合は、無視する。
                if (att is not null)
                {
                    if (false == att.IsEditable(thisObj.Value))
                    {
                        isAllEditable = false;
                    }
                }
            }

            if (isAllEditable)
            {
                editables.Add(desc.Name);
            }
        }

        return editables;
    }
}
