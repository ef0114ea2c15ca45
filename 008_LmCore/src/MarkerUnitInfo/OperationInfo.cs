using System;
using System.Runtime.Serialization;

namespace LmCore.MarkerUnitInfo
{
    /// <summary>
    /// LMDライブラリのマーカー情報を扱うクラス
    /// </summary>
    [Serializable]
    public class OperationInfo
    {
        /// <summary>
        /// インターロック解除回数
        /// </summary>
        [OptionalField]
        private int interLockInCount;

        /// <summary>
        /// シャッタ開閉回数
        /// </summary>
        [OptionalField]
        private int shutterSwitchCount;

        /// <summary>
        /// インターロック解除総回数
        /// </summary>
        [OptionalField]
        private int totalInterLockInCount;

        /// <summary>
        /// 指定された値を持つ LmCore.MarkerUnitInfo.OperationInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <remarks>
        /// GUIでは必要無いメソッド
        /// </remarks>
        [Obsolete("新たに生成不可")]
        public OperationInfo()
        {
        }

        /// <summary>
        /// 上書き用にクロック電池状態を取得、設定します。
        /// </summary>
        internal ClockBatteryStatus ClockBatteryStatus { get; set; }

        /// <summary>
        /// 上書き用に稼動時間を取得、設定します。
        /// </summary>
        internal int TotalRunnningTime { get; set; }

        /// <summary>
        /// 上書き用にレーザ励起時間を取得、設定します。
        /// </summary>
        internal int TotalLaserExcitedTime { get; set; }

        /// <summary>
        /// 上書き用にレーザ照射時間を取得、設定します。
        /// </summary>
        internal int TotalLaserRadiatedTime { get; set; }

        /// <summary>
        /// 上書き用にシャッタ開閉回数を取得、設定します。
        /// </summary>
        internal int TotalShutterSwitchCount { get; set; }

        /// <summary>
        /// 上書き用に電源オン回数を取得、設定します。
        /// </summary>
        internal int TotalTurnOnCount { get; set; }

        /// <summary>
        /// 上書き用にヘッドファン動作時間を取得、設定します。
        /// </summary>
        internal int TotalHeadFanOperationTime { get; set; }

        /// <summary>
        /// 上書き用に装置ファン動作時間を取得、設定します。
        /// </summary>
        internal int TotalFanOperationTime { get; set; }

        /// <summary>
        /// 上書き用に加工時間での回転数を取得、設定します。
        /// </summary>
        internal int NumOfMarkingTime { get; set; }

        /// <summary>
        /// 上書き用に温度を取得、設定します。
        /// </summary>
        internal int TempSystem { get; set; }

        /// <summary>
        /// 上書き用にファンの回転数を取得、設定します。
        /// </summary>
        internal int RotationNumOfFun { get; set; }

        /// <summary>
        /// 上書き用にLMコントローラ最終バックアップ日時を取得、設定します。
        /// </summary>
        internal DateTime FinalBackUpTime { get; set; }

        /// <summary>
        /// 上書き用に装置ターンON日時を取得、設定します。
        /// </summary>
        internal DateTime FinalTurnUpTime { get; set; }
    }
}
