using LmCore.Utility;
using ResourceKeys = LmData.Properties.Resources;
using System;
using System.ComponentModel;

namespace LmCore.Session {

    /// <summary>
    /// ホストと本体の接続状態を定義します。
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ConnectionStatus {

        /// <summary>
        /// ホストと本体がオフライン状態で通信出来ない状態を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.Offline))]
        Offline,

        /// <summary>
        /// ホストと本体がオンライン状態で通信できる状態を表します。
        /// </summary>
        [LocalizedEnumDisplayName(nameof(ResourceKeys.Online))]
        Online,
    }
}
