using System;
using LmCore;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Bitflags used to override flying-mode settings.
    /// </summary>
    [Flags]
    public enum FlyingOverrideFlagOptions : uint
    {
        /// <summary>
        /// Zero value with no flag set, so HasFlag(ReadOnly) is always true. Flags combine by OR,
        /// e.g. Mode | Direction | Trigger = 0x000B.
        /// </summary>
        ReadOnly = 0,
        /// <summary>
        /// 選択した動作モードで上書きする。
        /// </summary>
        Mode = 0x0001,

        /// <summary>
        /// 標印方向を合わせる。
        /// </summary>
        Direction = 0x0002,

        /// <summary>
        /// エンコーダー信号を合わせる。
        /// </summary>
        EncoderSignal = 0x0004,

        /// <summary>
        /// トリガを合わせる。
        /// </summary>
        Trigger = 0x0008,

        /// <summary>
        /// ワーク検出位置から標印開始位置までの距離を合わせる。
        /// </summary>
        DelayDistance = 0x0010,

        /// <summary>
        /// マーキングを実行する間隔の距離を合わせる。
        /// </summary>
        MarkingInterval = 0x0020,

        /// <summary>
        /// コンベアのライン速度（平均値）を合わせる。
        /// </summary>
        LineSpeed = 0x0040,

        /// <summary>
        /// ラインスピードからエンコーダ回転数を逆算する。
        /// </summary>
        EncoderPulse = 0x0080,

        /// <summary>
        /// 標印開始位置を合わせる。
        /// </summary>
        MarkingStartPosition = 0x0100,

        /// <summary>
        /// エンコーダー単位移動量を合わせる。
        /// </summary>
        AutoEncoderDistance = 0x0200,

        /// <summary>
        /// 標印基準位置を合わせる。
        /// </summary>
        WorkReferencePosition = 0x0400,

        /// <summary>
        /// アルゴリズム有効を合わせる。
        /// </summary>
        Algorithm = 0x0800,

        /// <summary>
        /// 品質の向上の調節を合わせる。
        /// </summary>
        QualityAdjustment = 0x1000,
    }
}
