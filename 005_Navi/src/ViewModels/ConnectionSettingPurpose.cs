/*
 * Chooses which protocol a connection setting is for, Profinet or EtherNet/IP. Text conversion
 * goes through EnumDisplayNameConverter, which uses each member's localized resource key.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace Navi.ViewModels
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ConnectionSettingPurpose
    {
        /// <summary>
        /// PLC etc.
        /// </summary>
        [LocalizedEnumDisplayName("RES_ProfinetName")]
        Profinet,
        /// <summary>
        /// 装置
        /// </summary>
        [LocalizedEnumDisplayName("RES_EtherNetIpName")]
        EtherNetIp,
    }
}
