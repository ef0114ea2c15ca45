/*
 * Lists the selectable image filters, each with an explicit numeric value and a resource key for
 * its display name. Values fall into bands with gaps between them: 0 for none, 1 to 10 for erosion
 * and dilation variants, 20 to 27 for inversion, contrast and gamma, 40 and 41 for smoothing, and
 * 70 and 71 for downsizing. Because every number is explicit, reordering members changes nothing,
 * but renumbering one changes which member an existing integer maps to.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// The attribute makes EnumDisplayNameConverter the type converter, so binding or property-grid
    /// code that turns a member into text gets the name from its LocalizedEnumDisplayNameAttribute
    /// key instead of the member name. Because of the gaps, casting an arbitrary int such as 15
    /// gives a value that no member names, and Enum.IsDefined(typeof(ImageFilterType), 15) returns
    /// false. Erosion2 = 7 sits apart from Dilation2 = 2, so numeric order does not follow the size
    /// suffix in the names.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ImageFilterType
    {
        /// <summary>
        /// フィルタなし
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeNone")]
        None = 0,
        /// <summary>
        /// 白浸食
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeErosion")]
        Erosion = 1,
        /// <summary>
        /// 白膨張2
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeDilation2")]
        Dilation2 = 2,
        /// <summary>
        /// 白浸食3
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeErosion3")]
        Erosion3 = 3,
        /// <summary>
        /// 白膨張3
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeDilation3")]
        Dilation3 = 4,
        /// <summary>
        /// 白浸食5
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeErosion5")]
        Erosion5 = 5,
        /// <summary>
        /// 白膨張5
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeDilation5")]
        Dilation5 = 6,
        /// <summary>
        /// 白浸食2
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeErosion2")]
        Erosion2 = 7,
        /// <summary>
        /// 白膨張2w
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeDilation2w")]
        Dilation2w = 8,
        /// <summary>
        /// 白浸食1h
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeErosion1h")]
        Erosion1h = 9,
        /// <summary>
        /// 白膨張1h
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeDilation1h")]
        Dilation1h = 10,
        /// <summary>
        /// 白黒反転
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeWhiteAndBlackReverse")]
        WhiteAndBlackReverse = 20,
        /// <summary>
        /// ｺﾝﾄﾗｽﾄ挟10-90
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeWContL12cut")]
        ContL12cut = 21,
        /// <summary>
        /// ｺﾝﾄﾗｽﾄ挟25-75
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeContL25cut")]
        ContL25cut = 22,
        /// <summary>
        /// ｺﾝﾄﾗｽﾄ挟45-100
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeContH12cut")]
        ContH12cut = 23,
        /// <summary>
        /// ｺﾝﾄﾗｽﾄ挟100-200
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeContH25cut")]
        ContH25cut = 24,
        /// <summary>
        /// ｺﾝﾄﾗｽﾄ挟10-200
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeContLH12cut")]
        ContLH12cut = 25,
        /// <summary>
        /// ｺﾝﾄﾗｽﾄ挟0-255
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeContLH25cut")]
        ContLH25cut = 26,
        /// <summary>
        /// γ
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeContGamma")]
        Gamma = 27,
        /// <summary>
        /// ﾛｰ･ﾊﾟｽ
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeLowPass")]
        LowPass = 40,
        /// <summary>
        /// ﾒﾃﾞｨｱﾝ
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeMedianFilter")]
        MedianFilter = 41,
        /// <summary>
        /// 縮小(簡易)
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeDownSizeQuick")]
        DownSizeQuick = 70,
        /// <summary>
        /// 縮小(平均)
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ImageFilterTypeDownSizeAverage")]
        DownSizeAverage = 71
    }
}
