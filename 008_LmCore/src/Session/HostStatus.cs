using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Exceptions;
using LmCore.LoggingData;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// ホスト ステータスを表します。
    /// </summary>
    [Serializable]
    public class HostStatus : ICloneable
    {
        #region Properties

        /// <summary>
        /// マーキング可能な状態であるかどうかを示す値を取得します。
        /// </summary>
        public Boolean IsReadyStatus { get; internal set; }

        /// <summary>
        /// コンソールが接続されているか示す値を取得します。
        /// </summary>
        public Boolean IsConnectedConsole { get; internal set; }

        /// <summary>
        /// マーキング時間計測フラグ状態であるか示す値を取得します。
        /// </summary>
        public Boolean IsMeasureMarkingTime { get; internal set; }

        /// <summary>
        /// ガイド ポインタ照射中であるかどうかを示す値を取得します。
        /// </summary>
        public Boolean IsGuidePointing { get; internal set; }

        /// <summary>
        /// レーザー ポインタ チェック中であるか（<see cref="RemoteStatus.LaserPointerCheck"/> が設定されているか）を示す値を取得します。
        /// </summary>
        public Boolean IsInLaserCheck { get; internal set; }

        /// <summary>
        /// マーキング状態を取得します。
        /// </summary>
        public MarkingStatus MarkingStatus { get; internal set; } = Session.MarkingStatus.Unknown;

        /// <summary>
        /// エラー値を取得します。
        /// </summary>
        public Int32 ErrorValue { get; internal set; }

        /// <summary>
        /// エラー種別を取得します。
        /// </summary>
        public LaserMarkerException.ErrorType ErrorType { get; internal set; }

        /// <summary>
        /// 筐体レーザー パワー ステータスを取得します。
        /// </summary>
        public LaserPumpStatus LaserPumpStatus { get; internal set; } = new LaserPumpStatus();

        /// <summary>
        /// 選択中のEBDファイル番号を取得します。EBDファイルが選択されていない場合は-1になります。
        /// </summary>
        public Int32 SelectedFileNo { get; internal set; } = -1;

        /// <summary>
        /// ファイルが変更された回数を取得します。
        /// </summary>
        public Int32 FileModified { get; internal set; }

        /// <summary>
        /// エラー ログが変更された回数を取得します。エラー ログが変更されると、
        /// <see cref="E:ErrorChanged"/> イベントが発生します。
        /// </summary>
        public Int32 ErrorLogModified { get; internal set; }

        /// <summary>
        /// シリアル データ（シリアル オフセット データ転送で送られるデータ）の状態を取得します。
        /// 状態により <see cref="SerialData"/> が取得出来ないことがあります。
        /// </summary>
        public Int32 SerialDataStatus { get; internal set; }

        /// <summary>
        /// 変更された回数を取得します。
        /// </summary>
        public Int32 RefreshedSerialData { get; internal set; }

        /// <summary>
        /// シリアル オフセット データ転送で送られた文字列を取得します。
        /// </summary>
        public String[] SerialData { get; internal set; }

        /// <summary>
        /// シリアル オフセットの文字列情報を取得します。
        /// </summary>
        public SerialOffsetData SerialOffsetData { get; internal set; } = new SerialOffsetData();

        /// <summary>
        /// ターミナル出力の状態を取得します。
        /// </summary>
        public TerminalOutput TerminalOutput { get; internal set; } = new TerminalOutput();

        /// <summary>
        /// マーキング動作の状態を取得します。
        /// </summary>
        public MarkerUnitOperationalStatus OperationalStatus { get; internal set; } = new MarkerUnitOperationalStatus();

        /// <summary>
        /// テストファイルが選択されているかどうかを示す値を取得します。
        /// </summary>
        public Boolean IsTestFile { get; internal set; }

        /// <summary>
        /// 接続状態を取得します。
        /// </summary>
        public ConnectionStatus ConnectionStatus { get; internal set; }

        /// <summary>
        /// リモート情報を取得します。
        /// </summary>
        public RemoteStatus RemoteStatus { get; internal set; }

        // エラー処理で非同期接続解除すると、変数の値が書き換わってしまう。
        // ステータス情報で通信中に接続解除エラーが返ってきた場合は、
        // 通信スレッドの停止の際に、別スレッドから停止したい。
        // その場合に、IsAbortStatusが取得されると、返ってきた状態でDispearedSetterに設定されてしまい、
        // 無限ループが発生する。
        // そのため、通信正常終了でIsAbortStatusフラグをクリアするか、
        // ステータス取得でDispearedSetterを設定して、
        // その後の通信でIsAbortStatusフラグをクリアすればよい。
        /// <summary>
        /// 中止状態であるかどうかを示す値を取得します。
        /// </summary>
        public Boolean IsAbortStatus { get; internal set; }

        /// <summary>
        /// アラーム状態であるかどうかを示す値を取得します。
        /// </summary>
        public Boolean IsAlarmStatus { get; internal set; }

        /// <summary>
        /// 停止処理中の状態であるかどうかを示す値を取得します。
        /// </summary>
        public Boolean IsKadoStatus { get; internal set; }

        /// <summary>
        /// リモート スープレス状態であるかどうかを取得します。
        /// </summary>
        public Boolean IsRemoteSurpless { get; internal set; }

        /// <summary>
        /// EBDファイル書き出し時刻を取得します。
        /// </summary>
        public DateTime HoldDateTime { get; internal set; }

        /// <summary>
        /// 通常モード共通設定ファイルの書き出し回数の変更回数を取得します。
        /// </summary>
        public Int32 CommonFileModified { get; internal set; }

        /// <summary>
        /// 環境設定（フライング設定、スタンドオフ、PRテーブル）が変更された回数を取得します。
        /// </summary>
        public Int32 EnvironmentModified { get; internal set; }

        /// <summary>
        /// 状態通知変更を取得します。
        ///  <see cref="FlyingSettingChangeNotice"/> 
        /// </summary>
        public FlyingSettingChangeNotice FlyingSettingChangeNotice { get; internal set; } = new FlyingSettingChangeNotice();

        /// <summary>
        /// 台紙ダミカウンタの値を取得します。
        /// </summary>
        public Int64 DockedNumber { get; internal set; }

        /// <summary>
        /// 復元データ用の入力信号を取得します。
        /// </summary>
        public Int32 OscillatorSignals { get; internal set; }

        /// <summary>
        /// マーキング エネルギー値を取得します。
        /// </summary>
        public Int32 MarkingEnergy { get; internal set; }

        /// <summary>
        /// マーキング エネルギーの判定結果を示す値を取得します。
        /// </summary>
        public MarkingEnergyJudgmentType EnergyJudgement { get; internal set; }

        /// <summary>
        /// 桁ステータスの値を取得します。
        /// </summary>
        public Int32 DigitStatus { get; internal set; }

        /// <summary>
        /// 使用する並列値を取得します。
        /// </summary>
        public Int32 CurrentUsingParallelValue { get; internal set; }

        /// <summary>
        /// カウンターの現在値を取得します。
        /// </summary>
        public List<Int32> CurrentCounterValue { get; internal set; }

        /// <summary>
        /// オートフォーカス機器にフォーカスの取得中であるかどうかを示す値を取得します。
        /// </summary>
        public Boolean IsUsingAutoFocus { get; internal set; }

        /// <summary>
        /// オートフォーカス機器から取得したフォーカス位置の値を取得します。
        /// </summary>
        public Int32 Displacement { get; internal set; }

        /// <summary>
        /// 自動測定時の基準距離測定動作の状態を取得します。
        /// </summary>
        public AutoEncoderStatus AutoEncoderStatus { get; internal set; } = new AutoEncoderStatus();

        /// <summary>
        /// メンテナンス フラグの値を取得します。
        /// </summary>
        public MaintenanceFlags MaintFlags { get; internal set; }

        #endregion

        #region Clone

        /// <summary>
        /// Gives a copy that shares none of the mutable members listed below. Value-type and string
        /// members are copied by MemberwiseClone itself.
        /// </summary>
        public Object Clone()
        {
            // A shallow copy first; after this step the clone still shares every reference member
            // with this instance.
            Object obj = this.MemberwiseClone();

            // Always matches, since MemberwiseClone returns an object of this instance's own type.
            if (obj is HostStatus instance)
            {
                // ToList makes a separate list, so changing the counters of one copy leaves the
                // other alone. Null stays null.
                instance.CurrentCounterValue = this.CurrentCounterValue?.ToList();
                // Each of these members is replaced with its own clone so the two copies can
                // change independently. A null member stays null.
                instance.LaserPumpStatus = this.LaserPumpStatus?.CreateClone<LaserPumpStatus>();
                instance.TerminalOutput = this.TerminalOutput?.CreateClone<TerminalOutput>();
                instance.OperationalStatus = this.OperationalStatus?.CreateClone<MarkerUnitOperationalStatus>();
                instance.SerialOffsetData = this.SerialOffsetData?.CreateClone<SerialOffsetData>();
                // Sharing the string elements is harmless because strings cannot be changed.
                instance.SerialData = this.SerialData?.CreateClone<String[]>();
                instance.AutoEncoderStatus = this.AutoEncoderStatus?.CreateClone<AutoEncoderStatus>();
                instance.FlyingSettingChangeNotice = this.FlyingSettingChangeNotice?.CreateClone<FlyingSettingChangeNotice>();
            }

            // Members not replaced above, such as RemoteStatus and MaintFlags, are carried over by
            // MemberwiseClone as they are.
            return obj;
        }

        #endregion
    }
}
