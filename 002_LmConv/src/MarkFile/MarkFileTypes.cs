/*
 * Names the numeric codes found in marking file elements: element kinds, parameter kinds, object
 * kinds, string kinds and data kinds, plus file versions. Several members are aliases that share a
 * value with another member. Either name therefore reads and writes the same code, and a cast from
 * the number cannot tell them apart. ELEMENT_TYPE and GET_PARAM_TYPE take their values from
 * ElementType and ParamType, so the two sets of names cannot drift apart.
 */
using System;

namespace LmConv.MarkFile
{
    /// <summary>
    /// 要素の種別です（要素エントリの type）。
    /// </summary>
    internal enum ElementType : ushort
    {
        /// <summary>オブジェクトグループ要素</summary>
        Group = 0x2001,

        /// <summary>図形要素</summary>
        Object = 0x2002,

        /// <summary>パラメータ要素</summary>
        Param = 0x2003,
        /// <summary>
        /// ParamEntry and Parameter equal Param, so a switch can hold only one case for the three.
        /// </summary>
        ParamEntry = Param,
        Parameter = Param,

        /// <summary>文字列要素</summary>
        String = 0x2004,
        StringEntry = String,

        /// <summary>データ要素</summary>
        Data = 0x2005,
    }

    /// <summary>
    /// 要素の種別を C の定数名で参照するためのクラスです。
    /// </summary>
    internal static class ELEMENT_TYPE
    {
        /// <summary>
        /// Being const, these can be used as case labels where a ushort is switched on.
        /// </summary>
        internal const ushort ELEMENT_TYPE_PARAM = (ushort)ElementType.Param;
        internal const ushort ELEMENT_TYPE_STRING = (ushort)ElementType.String;
    }

    /// <summary>
    /// パラメータ要素の種別です（<see cref="TParamElement.param_type"/>）。
    /// </summary>
    internal enum ParamType : ushort
    {
        General = 1,
        Laser = 2,
        StepRepeat = 3,
        StepRepeatAdjust = 4,
        ExpiryDate = 5,
        Counter = 6,
        CounterReset = 7,
        Lot = 8,
        LotPeriod = 9,
        Rank = 10,
        RankData = 11,
        ExtOffset = 12,
        ExtOffsetData = 13,
        BarcodePattern = 14,
        BarcodeText = 15,
        PositionCorrect = 16,
        CodeVerify = 17,
        MachineInfo = 18,
        Flying = 19,
        LookupList = 20,
        BarcodeText2 = 21,
        PointRad = 22,
        /// <summary>
        /// No member has the value 23, so a cast of 23 gives an unnamed ParamType value.
        /// </summary>
        Trigger = 24,
        CharacterVerify = 25,
        TrigerOnlyVerify = 26,
        ZukeiLine = 27,
        ZukeiCircle = 28,
        /// <summary>
        /// Zukei is the same code as ZukeiCircle, not a separate kind.
        /// </summary>
        Zukei = ZukeiCircle,
        ZukeiArc = 29,
        ThreedShapeSettings = 30,
        Finder = 31,
    }

    /// <summary>
    /// パラメータ要素の種別を C の定数名で参照するための列挙です。
    /// </summary>
    internal enum GET_PARAM_TYPE : ushort
    {
        /// <summary>
        /// Each value is converted from ParamType, so changing a ParamType value changes these too.
        /// </summary>
        STEP_REPEAT = ParamType.StepRepeat,
        STEP_REPEAT_ADJUST = ParamType.StepRepeatAdjust,
        RANK_INFO = ParamType.Rank,
        RANK_DATA = ParamType.RankData,
        POINT_RAD_INFO = ParamType.PointRad,
        LINE_INFO = ParamType.ZukeiLine,
    }

    /// <summary>
    /// 図形要素の種別です（<see cref="TObjectElement.object_type"/>）。
    /// </summary>
    internal enum ObjectType : ushort
    {
        Text = 1,
        Logo = 2,
        Barcode = 3,
        /// <summary>
        /// JanUpc is the same code as Barcode.
        /// </summary>
        JanUpc = Barcode,
        Line = 4,
        Spot = 5,
        TrueType = 6,
        LookupText = 7,
        PointRad = 8,
        CustomShape = 9,
        Pdf417 = 10,
        Gs1DataBar = 11,
        /// <summary>
        /// Both expanded forms share code 11 with Gs1DataBar, while Gs1DataBar2 has its own code.
        /// </summary>
        Gs1DataBarExpanded = Gs1DataBar,
        Gs1DataBarExpandedStacked = Gs1DataBar,
        Code93 = 12,
        Gs1DataBar2 = 13,
        GS1_128 = 14,
        EanComposite = 15,
        /// <summary>
        /// JanUpcComposite is the same code as EanComposite.
        /// </summary>
        JanUpcComposite = EanComposite,
    }

    /// <summary>
    /// 文字列要素の種別です（<see cref="TStringElement.type"/>）。
    /// </summary>
    internal enum StringType : ushort
    {
        /// <summary>
        /// MarkFileReader uses only Name among these kinds, to set a group's name.
        /// </summary>
        Name = 0,
        TextData = 1,
        TextDataAppendix = 2,
        BarcodeData = 3,
        BarcodeDataAppendix = 4,
        BarcodeData2 = 5,
        BarcodeData2Appendix = 6,
        LogoFile = 7,
        LogoFile2 = 8,
        TrueTypeText = 9,
        TrueTypeTextAppendix = 10,
        TrueTypeFile = 11,
        TrueTypeFont = 12,
        ThreedShapeName = 13,
    }

    /// <summary>
    /// データ要素の種別です（<see cref="TDataElement.type"/>）。
    /// </summary>
    internal enum DataType : ushort
    {
        /// <summary>マーキング処理開始時に実行するスクリプト</summary>
        MLSS = 1,

        /// <summary>マーキング処理終了時に実行するスクリプト</summary>
        MLSE = 2,
    }
}

namespace LmCore
{
    /// <summary>
    /// マーキングファイルの版数です。各版から読み込む項目が増えます。
    /// </summary>
    internal enum MarkFileVersion
    {
        /// <summary>
        /// The values grow with each version, so code can compare a file's version number against a
        /// member to decide which items it holds.
        /// </summary>
        V106 = 106,
        V107 = 107,
        V112 = 112,
        V118 = 118,
        V120 = 120,
        V127 = 127,
        V128 = 128,
        V1400 = 1400,
        V1500 = 1500,
        V2000 = 2000,
        V2002 = 2002,
        V3000 = 3000,
        V3004 = 3004,
        V3006 = 3006,
        V3009 = 3009,
    }
}
