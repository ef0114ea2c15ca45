using LmData.Properties;
using VeltaLor;
using System;

namespace LmCore.LoggingData
{
    /// <summary>
    /// メンテナンスログエントリ.
    /// </summary>
    public class MoldMaintenanceLog
    {
        // レーザーON時間.
        public uint PowerTime { get; internal set; }

        // Q-OFF時間.
        public uint PumpingTime { get; internal set; }

        // Q-ON時間.
        public uint RadiationTime { get; internal set; }

        // シャッター回数.
        public uint ShutterCount { get; internal set; }

        // ON回数.
        public uint PowerCount { get; internal set; }

        // 試し打ち回数.
        public uint TestMarkingCount { get; internal set; }

        // TRIGGER回数.
        public uint TriggerCount { get; internal set; }

        // 照準線回数.
        public uint GuideShutterCount { get; internal set; }

        // FAN8400時間.
        public uint HeadFanTime { get; internal set; }

        // FAN15000時間.
        public uint ControllerFanTime { get; internal set; }

        // 時計バッテリ状態.
        public BatteryStatus BatteryStatus { get; internal set; }

        // M軸走行距離.
        public uint GalvanoMDistance { get; internal set; }

        // N軸走行距離.
        public uint GalvanoNDistance { get; internal set; }

        // 内部部品カウンタ.
        public uint ContactorCount { get; internal set; }

        // 内部部品カウンタ(仮想)
        public uint ContactorAllCount { get; internal set; }

        // LPort 通知機能オン/オフ.
        public uint LPortNoticeEnable { get; internal set; }

        // LPort 通知機能閾値超フラグ.
        public bool LPortNotice { get; internal set; }

        // LPort 通知機能閾値超日時.
        public DateTime? LPortDateTime { get; internal set; }

        // LPort 通知機能前回メンテナンス実施日時.
        public long LPortElapsed { get; internal set; }

        // LPort 通知機能閾値.
        public uint LPortCycle { get; internal set; }

        // Filter 通知機能オン/オフ.
        public uint FilterNoticeEnable { get; internal set; }

        // Filter 通知機能閾値超フラグ.
        public bool FilterNotice { get; internal set; }

        // Filter 通知機能閾値超日時.
        public DateTime? FilterDateTime { get; internal set; }

        // Filter 通知機能前回メンテナンス実施日時.
        public long FilterElapsed { get; internal set; }

        // Filter 通知機能閾値.
        public uint FilterCycle { get; internal set; }
    }
}
