namespace LmCore.Session
{
    using System;
    using System.ComponentModel;
    using LmCore.Utility;

    /// <summary>
    /// リモート状態列挙型(0:[ローカル操作]/1:[リモート操作])
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum RemoteStatus
    {
        /// <summary>
        /// ローカル制御
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("LocalControl")]
        LocalControl = 0,

        /// <summary>
        /// リモート制御
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("RemoteControl")]
        RemoteControl = 1,
    }
}
