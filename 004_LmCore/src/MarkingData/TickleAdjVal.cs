using System;
using LmCore.Utility;
using LmData.Properties;
using LmCore.MarkingData;
using System.Runtime.CompilerServices;

namespace LmCore.MarkingData
{
    /// <summary>
    /// くすぐり調整値.
    /// </summary>
    [Serializable]
    public class TickleAdjVal : SettingBase
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public TickleAdjVal() : base(null, SettingType.TickleADJ)
        {
        }

        /// <summary>
        /// Pwmデューティ比.
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public int Pwm { get; set; }

        /// <summary>
        /// パルス幅.
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public int PulseWidth { get; set; }

        /// <summary>
        /// 現在のPwmデューティ比.
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public int CurrentPwm { get; set; }
        /// <summary>
        /// 現在のPWM幅.
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public int CurrentWidth { get; set; }
    }
}
