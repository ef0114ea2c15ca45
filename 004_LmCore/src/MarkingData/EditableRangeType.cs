using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Classifies editable ranges specific to the LM_APP.
    /// </summary>
    public enum EditableRangeCollectionId
    {
        /// <summary>
        /// Unknown is 0, so a default value names no range; the rest count up implicitly from 1, so
        /// inserting a member shifts later values.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// マーキングオブジェクト(バーコードやシリアル含む)を最大値まで全部。
        /// </summary>
        [LocalizedEnumDisplayName("MarkingObject")]
        MarkingObject,

        /// <summary>
        /// 共通カウンタ設定。
        /// </summary>
        [LocalizedEnumDisplayName("CommonFunctionCounterSetting")]
        CommonCounter,

        /// <summary>
        /// カウンタのみ限定。
        /// </summary>
        [LocalizedEnumDisplayName("FuncCntSetName")]
        Counter,

        /// <summary>
        /// 共通Limit Date設定。
        /// </summary>
        [LocalizedEnumDisplayName("CommonFunctionLimitDateSetting")]
        CommonLimitDate,

        /// <summary>
        /// Limit Dateのみ限定。
        /// </summary>
        [LocalizedEnumDisplayName("FuncDateSetName")]
        LimitDate,

        /// <summary>
        /// 共通ロット番号設定。
        /// </summary>
        [LocalizedEnumDisplayName("CommonFunctionLotSetting")]
        CommonLot,

        /// <summary>
        /// ロット番号のみ限定。
        /// </summary>
        [LocalizedEnumDisplayName("FuncLotSetName")]
        Lot,

        /// <summary>
        /// Ic管理テーブル。
        /// </summary>
        [LocalizedEnumDisplayName("RES_CommonLookupList")]
        CommonLookupList,

        /// <summary>
        /// The last member, implicitly 9.
        /// </summary>
        [LocalizedEnumDisplayName("RES_LookupList")]
        LookupList,

        /// <summary>Resource data.</summary>
        ResData,

        /// <summary>Login user data.</summary>
        LoginUserData,
    }

    /// <summary>
    /// Whether a range may be edited or only viewed; Unknown is 0 and the default.
    /// </summary>
    public enum EditableRangeType
    {
        Unknown = 0,
        ForEdit,
        ForBrowse,
    }
}
