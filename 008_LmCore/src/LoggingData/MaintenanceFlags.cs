/*
 * Bit flags for maintenance items, combinable in one value; four items use the lowest bits, while
 * the air filter and emission port cleaning use bits 16 and 17.
 */
using System;

namespace LmCore.LoggingData
{
    /// <summary>メンテナンスフラグを表します。</summary>
    [Flags]
    public enum MaintenanceFlags
    {
        None = 0x00,

        /// <summary>LD</summary>
        Laser = 0x01,

        /// <summary>シャッター</summary>
        Shutter = 0x02,

        /// <summary>異常放電検出器</summary>
        Contactor = 0x04,

        /// <summary>励起LD</summary>
        Excitation = 0x08,

        /// <summary>エアフィルター</summary>
        AirFilter = 0x10000,

        /// <summary>射出口クリーニング</summary>
        EmissionPortCleaning = 0x20000,
    }
}
