namespace LmCore.Utility
{
    using System.ComponentModel;

    /// <summary>
    /// シャッタースピード種別を表す列挙体です。
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ShutterSpeedType
    {
        /// <summary>
        /// 1/60 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on60")]
        Type1on60 = 0,

        /// <summary>
        /// 1/125 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on125")]
        Type1on125,

        /// <summary>
        /// 1/250 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on250")]
        Type1on250,

        /// <summary>
        /// 1/500 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on500")]
        Type1on500,

        /// <summary>
        /// 1/1000 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on1000")]
        Type1on1000,

        /// <summary>
        /// 1/2000 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on2000")]
        Type1on2000,

        /// <summary>
        /// 1/4000 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on4000")]
        Type1on4000,

        /// <summary>
        /// 1/6000 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on6000")]
        Type1on6000,

        /// <summary>
        /// 1/8000 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on8000")]
        Type1on8000,

        /// <summary>
        /// 1/10000 秒
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RES_LPABR30ShutterSpeedType1on10000")]
        Type1on10000,
    }
}
