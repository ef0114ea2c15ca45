/*
 * Network option states with explicit codes 0 to 7. The first six carry localized display names,
 * and None and NotConnected carry none.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum NetworkOptionState
    {
        /// <summary>
        /// UnknownState is 0, so it is the value of any unset field.
        /// </summary>
        [LocalizedEnumDisplayName("RES_NtwkOpUnknownState")]
        UnknownState = 0x00,
        [LocalizedEnumDisplayName("RES_NtwkOpNotAvailable")]
        NotAvailable = 0x01,
        [LocalizedEnumDisplayName("RES_NtwkOpNotInstalled")]
        NotInstalled = 0x02,
        [LocalizedEnumDisplayName("RES_NtwkOpUnknown")]
        UnknownNetwork = 0x03,
        /// <summary>
        /// Codes 4 and 5 name the PROFINET and EtherNet/IP protocols.
        /// </summary>
        [LocalizedEnumDisplayName("RES_NtwkOpProfinet")]
        Profinet = 0x04,
        [LocalizedEnumDisplayName("RES_NtwkOpEtherNetIp")]
        EtherNetIP = 0x05,
        /// <summary>No network option.</summary>
        None = 0x6,
        /// <summary>Network option not connected.</summary>
        NotConnected = 0x7,
    }
}
