/*
 * Carries one laser error log entry as public properties that only this assembly can set. Status
 * fields stay raw uint values, and temperature and voltages are doubles.
 */
using System;

namespace LmCore.LoggingData
{
    public class MoldLaserErrorLogRecord
    {
        // バージョン情報.
        public byte RecordVer { get; internal set; }

        // 機成情報.
        public byte UnitCombi { get; internal set; }

        // 日時情報.
        public DateTime Timestamp { get; internal set;}

        // デバイスステータス.
        public uint DeviceStatus { get; internal set; }

        // デバイス温度.
        public double DeviceTemp { get; internal set; }

        // デジタルI/Oインターフェース.
        public uint DigitalInterface { get; internal set; }

        // 拡張ステータス.
        public uint ExtendStatus { get; internal set; }

        // メイン電源電圧.
        public double MainVoltage { get; internal set; }

        // HK電源電圧.
        public double HKVoltage { get; internal set; }
    }
}
