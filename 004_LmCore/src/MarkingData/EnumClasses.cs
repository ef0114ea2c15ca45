using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
#pragma warning disable 1591
    /// <summary>
    /// ASCIIコードの5C問題の対応を定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ASCIICode5C
    {
        /// <summary>
        /// The values are implicit, ReverseSolidus 0 and YenSign 1, so reordering the members
        /// changes the stored number of each choice. The byte 0x5C is reverse solidus in ASCII and
        /// yen sign in JIS X 0201, and this choice picks which of the two is meant.
        /// </summary>
        [LocalizedEnumDisplayName("RES_ReverseSolidusName")]
        ReverseSolidus, //0030-5C

        /// <summary>
        /// U+00A5 is the Unicode yen sign.
        /// </summary>
        [LocalizedEnumDisplayName("RES_YenSignName")]
        YenSign, // 00A5
    }

    /// <summary>
    /// ASCIIコードの60問題の対応を定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ASCIICode60
    {
        /// <summary>
        /// Implicit values 0 and 1, as in ASCIICode5C. The byte 0x60 is grave accent in ASCII; the
        /// second member maps it to U+2018 instead.
        /// </summary>
        [LocalizedEnumDisplayName("RES_GraveAccentName")]
        GraveAccent, // 300-60

        [LocalizedEnumDisplayName("RES_LeftSingleQuotationMarkName")]
        LeftSingleQuatationMark, // 2018

        /// <summary>At mark.</summary>
        UseAtmark,
    }

    /// <summary>
    /// ASCIIコードの7E問題の対応を定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ASCIICode7E
    {
        /// <summary>
        /// Implicit values 0 and 1. The byte 0x7E is tilde in ASCII and overline in JIS X 0201,
        /// which is U+203E.
        /// </summary>
        [LocalizedEnumDisplayName("RES_TildeName")]
        Tilde, // 300-7E

        [LocalizedEnumDisplayName("RES_OverlineName")]
        Overline, // 203E
    }

    /// <summary>
    /// アスペクト比を定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum AspectRatioType
    {
        /// <summary>フリー</summary>
        [LocalizedEnumDisplayName("AspectRatioFreeName")]
        FREE,

        /// <summary>横幅固定</summary>
        [LocalizedEnumDisplayName("AspectRatioWidthName")]
        WIDTH,

        /// <summary>縦幅固定</summary>
        [LocalizedEnumDisplayName("AspectRatioHeightName")]
        HEIGHT,

        /// <summary>
        /// Default takes the implicit value 3, after FREE 0, WIDTH 1 and HEIGHT 2.
        /// </summary>
        [LocalizedEnumDisplayName("AspectRatioDefalutName")]
        Default,

        /// <summary>None.</summary>
        None,
    };

    /// <summary>
    /// 自動露光オプションを定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum AutoExposureOptions
    {
        /// <summary>OFF</summary>
        [LocalizedEnumDisplayName("RES_AutoFpsOffName")]
        AutoExposureOff = 0,

        /// <summary>ON</summary>
        [LocalizedEnumDisplayName("RES_AutoFpsOnName")]
        AutoExposureOn = 1,
    }

    /// <summary>
    /// オートフォーカスを定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum AutoFocusType
    {
        /// <summary>無効</summary>
        [LocalizedEnumDisplayName("RES_Unused")]
        Unused,

        /// <summary>自己ピン</summary>
        [LocalizedEnumDisplayName("RES_InternalSensor")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_INTERNAL_AUTOFOCUS)]
        InternalSensor,

        /// <summary>他社ピン</summary>
        [LocalizedEnumDisplayName("RES_ExternalSensor")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_EXTERNAL_AUTOFOCUS)]
        ExternalSensor,

        /// <summary>Tool focus.</summary>
        ToolFocus,

        /// <summary>Focus adjusting.</summary>
        FocusAdjusting,

        /// <summary>Power ratio.</summary>
        PowerRatio,

        /// <summary>Contrast auto focus for all jobs.</summary>
        ContrastAutoAllJobs,

        /// <summary>Contrast auto focus for each marking data.</summary>
        ContrastAutoEachMarkingData,

        /// <summary>Location, used to get the displacement.</summary>
        Location,
    }

    /// <summary>
    /// 軸転送を定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum AxisTransformType
    {
        /// <summary>無し</summary>
        [LocalizedEnumDisplayName("AxisTransformDegree0")]
        Degree_0,

        /// <summary>左回り90°</summary>
        [LocalizedEnumDisplayName("AxisTransformDegree90")]
        Degree_90,

        /// <summary>左回り180°</summary>
        [LocalizedEnumDisplayName("AxisTransformDegree180")]
        Degree_180,

        /// <summary>右回り90°</summary>
        [LocalizedEnumDisplayName("AxisTransformDegreem90")]
        Degree_m90,

        /// <summary>X axis transform.</summary>
        X,

        /// <summary>X and Y axis transform.</summary>
        XY,

        /// <summary>Y axis transform.</summary>
        Y,

        /// <summary>Coordinate transform in the X and Y directions.</summary>
        XYDirectionCoordinateTransform,

        /// <summary>Coordinate transform in the Z direction.</summary>
        ZDirectionCoordinateTransform,

        /// <summary>Rotation transform.</summary>
        RotationTransform,

        /// <summary>X axis reversed.</summary>
        XAxisReversed,

        /// <summary>Y axis reversed.</summary>
        YAxisReversed,

        /// <summary>X and Y axes reversed.</summary>
        XAxisAndYAxisReversed,
    }

    /// <summary>
    /// バックライト自動OFF間隔分を定義する列挙型
    /// </summary>
    [TypeConverter(typeof(SortedEnumDisplayNameConverter))]
    public enum BacklightAutoOffType
    {
        /// <summary>Off</summary>
        [LocalizedEnumDisplayName("RES_BacklightAutoOffTypeOffName", 0)]
        Off = 0,

        /// <summary>On</summary>
        [LocalizedEnumDisplayName("RES_BacklightAutoOffTypeOnName", 1)]
        On = 1,
    }
    /// <summary>
    /// バーコードデータ一括採点OFFON用
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BarcodeDataBatchCheckSettingType
    {
        /// <summary>Enable</summary>
        [LocalizedEnumDisplayName("EnabledName")]
        Enable = 0,

        /// <summary>Disable</summary>
        [LocalizedEnumDisplayName("DisabledName")]
        Disable = 1
    }
    /// <summary>
    /// バーコードデータ採点OFFON用
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BarcodeDataCheckSettingType
    {
        /// <summary>Enable</summary>
        [LocalizedEnumDisplayName("EnabledName")]
        Enable = 0,

        /// <summary>Disable</summary>
        [LocalizedEnumDisplayName("DisabledName")]
        Disable = 1
    }

    /// <summary>
    /// 1D/2D 種別を定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BarcodeKind
    {
        /// <summary>Code 3 of 9</summary>
        [LocalizedEnumDisplayName("BarcodeKindCode39Name")]
        Code39 = 0x00,

        /// <summary>ITF</summary>
        [LocalizedEnumDisplayName("BarcodeKindItfName")]
        Itf = 0x01,

        /// <summary>NW-7</summary>
        [LocalizedEnumDisplayName("BarcodeKindNW7Name")]
        NW7 = 0x02,

        /// <summary>JAN/UPC</summary>
        [LocalizedEnumDisplayName("BarcodeKindJanUpcName")]
        Jan = 0x03,

        /// <summary>Code 128</summary>
        [LocalizedEnumDisplayName("BarcodeKindCode128Name")]
        Code128 = 0x04,

        /// <summary>Code 93</summary>
        [LocalizedEnumDisplayName("RES_BarcodeKindCode93Name")]
        Code93 = 0x05,

        /// <summary>QRコード</summary>
        [LocalizedEnumDisplayName("BarcodeKindQRName")]
        QR = 0x10,

        /// <summary>Micro QR コード</summary>
        [LocalizedEnumDisplayName("BarcodeKindMicroQRName")]
        MicroQRCode = 0x11,

        /// <summary>iQRコード</summary>
        [LocalizedEnumDisplayName("BarcodeKindIQRName")]
        IQR = 0x12,

        /// <summary>セキュリティQRコード</summary>
        [LocalizedEnumDisplayName("BarcodeKindSecurityQRName")]
        SecurityQR = 0x13,

        /// <summary>Datamatrix(旧名称) ※DataMatrixからスペース無しに変更</summary>
        [LocalizedEnumDisplayName("BarcodeKindDataMatrixName")]
        DataMatrix = 0x20,

        /// <summary>GS1-128 Datamatrix ※GS1 DataMatrixからスペース入りに変更</summary>
        [LocalizedEnumDisplayName("BarcodeKindGS1DataMatrixName")]
        GS1DataMatrix = 0x21,

        /// <summary>GS1 DataBar</summary>
        [LocalizedEnumDisplayName("RES_BarcodeKindGS1DataBarName")]
        GS1DataBar = 0x30,

        /// <summary>PDF417</summary>
        [LocalizedEnumDisplayName("RES_BarcodeKindPDF417Name")]
        PDF417 = 0x70,
        /// <summary>GS1-128</summary>
        [LocalizedEnumDisplayName("RES_BarcodeKindGS1128")]
        GS1128 = 0x07,
        /// <summary>ITF with check character (legacy NLM barcode model 1)</summary>
        [LocalizedEnumDisplayName("BarcodeKindItfCheckName")]
        ITFCheck = 0x08,
        /// <summary>NW-7 with check character (legacy NLM barcode model 2)</summary>
        [LocalizedEnumDisplayName("BarcodeKindNW7CheckName")]
        NW7Check = 0x09
    }

    /// <summary>
    /// 基点位置[Light3の基準は左下]
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BasePosition
    {
        /// <summary>中心</summary>
        [LocalizedEnumDisplayName("BasePosCenterName")]
        Center = 0x00,

        /// <summary>左下</summary>
        [LocalizedEnumDisplayName("BasePosBotLefName")]
        BottomLeft = 0x01,

        /// <summary>右下</summary>
        [LocalizedEnumDisplayName("BasePosBotRigName")]
        BottomRight = 0x02,

        /// <summary>左上</summary>
        [LocalizedEnumDisplayName("BasePosTopLefName")]
        TopLeft = 0x03,

        /// <summary>右上</summary>
        [LocalizedEnumDisplayName("BasePosTopRigName")]
        TopRight = 0x04,

        /// <summary>初期値</summary>
        [LocalizedEnumDisplayName("BasePosDefName")]
        Default = 0x05,
    }

    /// <summary>
    /// ボーレート種別を定義した列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BaudRateType
    {
        /// <summary>1200[Bps]</summary>
        [FixedEnumDisplayName("1200", false)]
        Rate1200 = 0,

        /// <summary>2400[Bps]</summary>
        [FixedEnumDisplayName("2400", false)]
        Rate2400,

        /// <summary>4800[Bps]</summary>
        [FixedEnumDisplayName("4800", false)]
        Rate4800,

        /// <summary>9600[Bps]</summary>
        [FixedEnumDisplayName("9600", false)]
        Rate9600,

        /// <summary>19200[Bps]</summary>
        [FixedEnumDisplayName("19200", false)]
        Rate19200,

        /// <summary>38400[Bps]</summary>
        [FixedEnumDisplayName("38400", false)]
        Rate38400,

        /// <summary>57600[Bps]</summary>
        [FixedEnumDisplayName("57600", false)]
        Rate57600,

        /// <summary>115200[Bps]</summary>
        [FixedEnumDisplayName("115200", false)]
        Rate115200,

        /// <summary>230400 bps.</summary>
        Rate230400,

        /// <summary>460800 bps.</summary>
        Rate460800,

        /// <summary>921600 bps.</summary>
        Rate921600,
    }

    /// <summary>
    /// Bluetooth入/切オプションを定義する列挙型
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum BluetoothEnableType
    {
        /// <summary>ON</summary>
        [LocalizedEnumDisplayName("BluetoothOn")]
        ON,

        /// <summary>OFF</summary>
        [LocalizedEnumDisplayName("BluetoothOff")]
        OFF,
    };

    /// <summary>
    /// 文字の進行方向「回転角度」or「移動距離」
    /// </summary>
    public enum CharIntervalType
    {
        /// <summary>回転角度</summary>
        Angle,

        /// <summary>移動距離</summary>
        Length,

        /// <summary>Character step.</summary>
        CharStep,
    }
#pragma warning restore 1591
}
