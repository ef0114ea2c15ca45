using System;
using System.Collections.Generic;
using VeltaLor;
using LmCore.LoggingData;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore
{
    /// <summary>
    /// Controlへの処理の受け渡しを行うProxyインターフェース
    /// </summary>
    public interface IControlHost
    {
        #region Properties

        /// <summary>確認項目と現在値のリストを表すプロパティ</summary>
        HostStatus Status { get; }

        /// <summary>簡易機種名を表すプロパティ</summary>
        string SeriesName { get; }

        #endregion Properties

        #region Events

        /// <summary>制御ホストのエラーが変更された時に発生するイベント</summary>
        event ErrorChangedEventHandler HostErrorChanged;

        /// <summary>制御ホスト状態の確認完了時に発生するイベント</summary>
        event HostStatusRefreshedEventHandler HostStatusRefreshed;

        /// <summary>制御装置の内部時計が変更された時に発生するイベント</summary>
        event InnerClockChangedEventHandler InnerClockChanged;

        /// <summary>内部マーカ名が変更されたときに発生するイベント</summary>
        event InnerMarkerNameChangedEventHandler InnerMarkerNameChanged;

        #endregion Events

        #region Methods

        /// <summary>指定した環境設定が制御ホストのレーザ状態で更新可能か取得する.</summary>
        /// <param name="setting">編集後の環境設定情報.</param>
        /// <param name="authFile">認証ファイル情報.</param>
        /// <param name="errorMessage">出力エラーメッセージ.</param>
        /// <returns>判定結果(true: 更新可能 false: 更新不可能).</returns>
        bool CanApplyEnvironmentSetting(EnvironmentSetting setting, AuthFile authFile, out string errorMessage);

        /// <summary>指定した環境設定を制御ホストへ反映します</summary>
        /// <param name="environment">反映対象となる環境設定</param>
        /// <returns>反映失敗項目</returns>
        IList<EnvironmentSettingFailedMessage> ApplyEnvironmentSetting(EnvironmentSetting environment);

        /// <summary>マーキングのテストを実行する</summary>
        /// <param name="target">マーキングファイル</param>
        /// <param name="isFileToMark">フライング用かどうか</param>
        /// <param name="mode">フライングモード設定</param>
        /// <param name="direction">フライング方向設定</param>
        /// <param name="delay">フライング遅延設定</param>
        /// <param name="displacement">フライング距離設定</param>
        void TestMarking(MarkingFile target,bool isFileToMark, FlyingModeOptions mode, FlyingDirectionOptions direction,
            int delay, int displacement);

        /// <summary>テスト中断</summary>
        void TestCancel();

        /// <summary>マーキング停止を実行する</summary>
        void StopMarking();

        /// <summary>非常停止を実行する</summary>
        void EmergencyStop();

        /// <summary>非常停止からの復帰を実行する</summary>
        void EmergencyReset();

        /// <summary>アラームの抑制解除を実行する</summary>
        void AlarmReset();

        /// <summary>マーキングを開始する</summary>
        void StartMarking();

        /// <summary>文字列連続の為の空信号任意強制出力を実行する</summary>
        void InputRunTrig();

        /// <summary>
        /// リモート入力
        /// </summary>
        /// <param name="pressed">リモート入力ステータス。</param>
        void RemoteLm(int pressed);

        /// <summary>
        /// サプレス入力ステータスを通知する。
        /// </summary>
        /// <param name="pressed">サプレス入力ステータス。</param>
        void RemoteSurpless(uint pressed);

        /// <summary>ガイドビューを開始する</summary>
        /// <param name="parameter">ガイドビュー開始/終了を制御するために必要なパラメータ</param>
        /// <param name="isFileToMark">フライング用かどうか</param>
        /// <param name="mode">ガイドビューのフライングモード</param>
        /// <param name="direction">ガイドビューのフライング方向</param>
        /// <param name="delay">ガイドビューのフライング遅延</param>
        /// <param name="displacement">ガイドビューのフライング距離</param>
        void GuideView(GuideViewCommandParameter parameter, bool isFileToMark, FlyingModeOptions mode, FlyingDirectionOptions direction, int delay, int displacement);

        /// <summary>ガイドビューを開始する</summary>
        /// <param name="parameter">ガイドビュー開始/終了を制御するために必要なパラメータ</param>
        void GuideViewForPointIrradiation(GuideViewCommandParameter parameter);

        /// <summary>ガイドビューを終了する</summary>
        void StopGuideView();

        /// <summary>ガイドビューの常時実行を設定する</summary>
        /// <param name="enable">ガイドビューのRun forever 有効/無効</param>
        void SetGuideConfigRunForever(int enable);

        /// <summary>ガイドビューのスキャン速度を取得する</summary>
        /// <param name="scanSpeed">ガイドビューのスキャン速度</param>
        /// <param name="z_henni">ガイドビューのZ変位</param>
        void GetGuideScanSpeed(out int scanSpeed, out int z_henni);

        /// <summary>ガイドポインタを開始する</summary>
        void GuidePointer();

        /// <summary>ガイドポインタを終了する</summary>
        void StopGuidePointer();

        /// <summary>ファイルリストを取得する</summary>
        /// <returns>取得したファイル情報</returns>
        IEnumerable<LmFileInfo> GetFileList();

        /// <summary>ファイルを選択する</summary>
        /// <param name="fileNo">選択対象のファイルNo</param>
        void SelectFile(int fileNo);

        /// <summary>MarkingFileを制御ホストに書き込む</summary>
        /// <param name="file">MarkingFile</param>
        /// <param name="isVirtFile">仮想ファイルかどうか</param>
        void WriteMarkingFile(MarkingFile file, bool isVirtFile);

        /// <summary>出力シミュレートを開始する</summary>
        void BeginOutputSimulate();

        /// <summary>出力シミュレートを終了する</summary>
        void EndOutputSimulate();

        /// <summary>出力シミュレートの値を再設定する</summary>
        /// <param name="info">出力シミュレートに使用する値</param>
        void ApplyOutputSimulateValues(OutputSimulateInfo info);

        /// <summary>マーキング情報管理の操作の開始を設定する</summary>
        void BeginSession();

        /// <summary>マーキング情報管理を操作終了状態にする</summary>
        void EndSession();

        /// <summary>エラーログを消去する</summary>
        void ClearErrorLog();

        /// <summary>通信ログを消去する</summary>
        void ClearCommunicationLog();

        /// <summary>パワーモニタログを消去する</summary>
        void ClearLaserPowerCheckLog();

        /// <summary>
        /// マーキング時間計測を実行する。
        /// その後、GetMeasuredMarkingTimeで計測結果を取得する。
        /// </summary>
        /// <param name="target">マーキングファイル</param>
        /// <param name="isFileToMark">フライング用かどうか</param>
        /// <param name="mode">フライング動作モード</param>
        /// <param name="direction">フライング動作方向</param>
        /// <param name="delay">フライング遅延</param>
        void MeasureMarkingTime(MarkingFile target, bool isFileToMark, FlyingModeOptions mode, FlyingDirectionOptions direction, int delay);

        /// <summary>
        /// マーキング時間計測中止を実行する。
        /// </summary>
        void CancelMeasureMarkingTime();

        /// <summary>
        /// LDポンプ点灯または停止を実行する。
        /// </summary>
        /// <param name="isPump">ポンプ発振を行うかどうか</param>
        void LaserPump(bool isPump);

        /// <summary>
        /// マーキング時間計測結果を取得する。
        /// 計測結果が取得できればその結果を、取得できない場合はnullを返す。
        /// </summary>
        /// <returns>TRawMarkingTimeMeasurementResult</returns>
        TRawMarkingTimeMeasurementResult GetMeasuredMarkingTime();

        /// <summary>パワー測定を開始する</summary>
        /// <param name="power">測定するパワー値</param>
        void MeasurePower(int power);

        /// <summary>パワー測定を中止する</summary>
        void CancelMeasurePower();

        /// <summary>
        /// パワー測定結果を取得する。
        /// 計測結果が取得できればその結果を、取得できない場合はnullを返す。
        /// </summary>
        /// <param name="isCanceled">キャンセルされた場合はtrue、それ以外はfalse</param>
        /// <param name="isNeedChangeOscillator">発振器交換が必要であればtrue、それ以外はfalse。</param>
        PowerMeasureResult GetMeasuredPower(out bool isCanceled, out bool isNeedChangeOscillator);

        /// <summary>
        /// パワー補正率を取得する
        /// </summary>
        int GetPowerCorrectionRatio();

        /// <summary>
        /// パワー補正率を設定する
        /// </summary>
        /// <param name="ratio">補正率</param>
        void SetPowerCorrectionRatio(int ratio);

        /// <summary>
        /// パワードロップ検知レベルを設定する
        /// </summary>
        /// <param name="level">パワードロップ検知レベル</param>
        void SetPowerDropDetectionLevel(int level);

        /// <summary>
        /// パワードロップ検知レベルを取得する
        /// </summary>
        int GetPowerDropDetectionLevel();

        /// <summary>
        /// 任意パワー補正を開始する
        /// </summary>
        /// <param name="ratio">補正率</param>
        void StartPowerCorrection(int ratio);

        /// <summary>
        /// パワー収束補正を行う。
        /// </summary>
        void StartAutoPowerCorrection();

        /// <summary>
        /// パワー補正を中止する
        /// </summary>
        void CancelCorrectPower();

        /// <summary>
        /// パワー補正進捗を取得する
        /// </summary>
        PowerCorrectionResult GetCorrectingPower();

        /// <summary>
        /// パワー補正結果を取得する
        /// </summary>
        /// <param name="isCanceled">キャンセルされた場合はtrue、それ以外はfalse</param>
        PowerCorrectionResult GetCorrectedPower(out bool isCanceled);

        /// <summary>
        /// パワーモニタ校正を行う
        /// </summary>
        void CalibratePowerMonitor();

        /// <summary>
        /// パワーモニタ校正日時を取得する
        /// </summary>
        DateTime? GetLastCalibrationDate();

        /// <summary>
        /// パワードロップ検知処理点数範囲を取得する
        /// </summary>
        void GetProcessingPointPowerRange(out int upper, out int lower);

        /// <summary>
        /// 工程で行う定期パワー校正処理を行う
        /// </summary>
        void CalibratePowerMonitorForManufacture();

        /// <summary>
        /// スポット光照射を開始する
        /// </summary>
        /// <param name="ratio">補正率</param>
        void DoPointIrradation(int ratio);

        /// <summary>
        /// テストマーキング結果を取得する
        /// </summary>
        TestMarkingResult GetTestMarkingResult();

        /// <summary>
        /// テストマーキング結果取得/RAW値
        /// </summary>
        bool GetRawTestMarkingResult(out RawMarkingEnergyResult energyResult);

        /// <summary>
        /// スポット光照射を開始する
        /// </summary>
        /// <param name="laserPower">レーザーパワー</param>
        /// <param name="laserPulse">レーザーパルス</param>
        /// <param name="seconds">レーザー照射の継続時間</param>
        /// <param name="applySystemOffsetPower">システムオフセットパワー補正を適用するかどうか</param>
        /// <param name="laserPulseWidth">レーザーパルス幅</param>
        void DoPointIrradation(int laserPower, int laserPulse, int seconds, bool applySystemOffsetPower, int laserPulseWidth);

        /// <summary>
        /// スポット光照射設定を取得する
        /// </summary>
        /// <param name="laserPower">レーザーパワー[W]</param>
        /// <param name="laserPulse">レーザーパルス[Hz]</param>
        /// <param name="seconds">レーザー照射の継続時間[秒]</param>
        /// <param name="applySystemOffsetPower">システムオフセットパワー補正を適用するかどうか</param>
        /// <param name="pulseWidth">パルス幅[ns]</param>
        void GetSpotParam(out int laserPower, out int laserPulse, out int seconds, out bool applySystemOffsetPower, out int pulseWidth);

        /// <summary>
        /// スポット光照射を停止する
        /// </summary>
        void StopPointIrradation();

        /// <summary>
        /// メンテナンス情報のログを消去する
        /// </summary>
        /// <param name="type">メトリックの種別</param>
        void ClearMaintenanceLog(MetricTypeEx type);

        /// <summary>
        /// メンテナンス完了
        /// </summary>
        /// <param name="type">メトリックの種別</param>
        void CompleteMaintenance(MetricTypeEx type);

        /// <summary>
        /// メンテナンスログのメンテナンス間隔設定情報を制御ボードに送信
        /// </summary>
        /// <param name="type">メトリックの種別</param>
        /// <param name="interval">メンテナンス期間</param>
        void ApplyMaintenanceInterval(MetricTypeEx type, uint interval);

        /// <summary>
        /// 通知ログのメンテナンス通知有効/無効情報を制御ボードに送信
        /// </summary>
        /// <param name="type">メトリックの種別</param>
        /// <param name="enabled">メンテナンス通知有効/無効</param>
        void ApplyMaintenanceNoticeEnabled(MetricTypeEx type, bool enabled);

        /// <summary>
        /// 設定した補正値を制御ボードへ送信する
        /// </summary>
        /// <param name="setting">補正値</param>
        /// <param name="isApplyDefault">初期値の補正を適用するかどうか</param>
        void ApplyPowerCorrectionValues(PowerCorrectionSetting setting, bool isApplyDefault);

        /// <summary>
        /// 設定した補正値を制御ボードへ送信する
        /// </summary>
        /// <param name="sysdata">補正値</param>
        void ApplyCoordinateCorrectionValues(SystemReserveSetting sysdata);

        /// <summary>
        /// 設定した軸変換値を制御ボードへ送信する
        /// </summary>
        /// <param name="setting">軸変換設定</param>
        void ApplyAxisTransformValues(AxisTransformSetting setting);

        /// <summary>
        /// 設定したファイバユニット補正値を制御ボードへ送信する
        /// </summary>
        /// <param name="item">ファイバユニット補正項目</param>
        /// <param name="target">環境設定値</param>
        void WriteFaybUnitCalibrationItem(FaybUnitCalibrationItem item, EnvironmentSetting target);

        /// <summary>
        /// IO通信チェックを開始する
        /// </summary>
        void StartIOCheckTest();

        /// <summary>
        /// IO通信チェックを終了する
        /// </summary>
        void StopIOCheckTest();

        /// <summary>
        /// 組み合わせ設定を消去する
        /// </summary>
        /// <param name="addr">組み合わせ配置アドレス</param>
        void EraseConfig(ConfigAddr addr);

        /// <summary>
        /// ステータス情報から改版(Docked)番号を取得
        /// </summary>
        /// <returns>改版番号</returns>
        long? GetHostStatusDockedNumber();

        /// <summary>
        /// 制御盤からALTPファイルを取得する。
        /// </summary>
        /// <param name="workingDir">取得先の作業ディレクトリ。</param>
        /// <returns>レソースファイルオブジェクト</returns>
        ResourceFile GetAltpFile(string workingDir);

        /// <summary>
        /// Displacement値取得
        /// </summary>
        /// <param name="type">オートフォーカス種別</param>
        /// <param name="result">Displacement値</param>
        /// <returns>取得結果</returns>
        bool TryGetDisplacement(AutoFocusType type, out int result);

        /// <summary>
        /// 最新のオートフォーカス校正データから未校正値を算出する。
        /// </summary>
        /// <param name="ad">オートフォーカス測定値</param>
        /// <param name="result">オートフォーカス未校正値</param>
        /// <returns>算出結果</returns>
        bool TryGetNoCalibratedDisplacement(out uint ad, out int result);

        /// <summary>オートフォーカスの校正を実行する.</summary>
        /// <param name="workDistance">ワークディスタンス</param>
        void CaribrateAutoFocus(int workDistance);

        /// <summary>エネルギー係数を指定し、エネルギー係数,周波数毎のエネルギー最大比率をメイン制御盤に適用する.</summary>
        /// <param name="energyFactor">エネルギー係数値.</param>
        void ApplyEnergyFactorValue(uint energyFactor);

        /// <summary>Light Adjust DIALOG ON-OFF-ON 時の初期化を行う.</summary>
        /// <param name="lightId">対象ライト番号.</param>
        void PrepareForLightOnOffOnLightAdjustment(LightId lightId);

        /// <summary>該当ライトに対する明るさ補正値を設定する.</summary>
        /// <param name="lightId">対象ライト番号.</param>
        /// <param name="value">明るさ補正値.</param>
        void SetLightAdjustment(LightId lightId, uint value);

        /// <summary>Finder系の設定値を送信する.</summary>
        /// <param name="setting">Finder設定値.</param>
        void ApplyFinderSettingValues(CommonFinderSetting setting);

        /// <summary>Finder系の設定値を個別送信する.</summary>
        /// <param name="kind">Finder設定項目.</param>
        /// <param name="value">設定値.</param>
        void ApplySingleFinderSetting(FinderSettingKind kind, int value);

        /// <summary>ライト消灯.</summary>
        void TurnOffLight();

        /// <summary>ライト点灯.</summary>
        void TurnOnLight();

        /// <summary>Finderキャリブレーション設定を送信する.</summary>
        /// <param name="setting">Finderキャリブレーション設定.</param>
        void ApplyFinderCameraCalibrationSettingValues(FinderCameraCalibrationSetting setting);

        /// <summary>Finderマーキング領域マッピング設定を送信する.</summary>
        /// <param name="setting">キャリブレーション設定.</param>
        void ApplyFinderMarkingAreaMappingSettingValues(FinderMarkingAreaMappingSetting setting);

        /// <summary>内蔵変位センサ設定値を送信する.</summary>
        /// <param name="setting">内蔵変位センサ設定値.</param>
        void ApplyInternalDisplacementSensorSettingValues(InternalDisplacementSensorSetting setting);
        #endregion Methods
    }

    /// <summary>
    /// 従属するサーバ/クライアントへの処理の受け渡しを行うProxyインターフェース
    /// </summary>
    public interface IDestinationHost
    {
        #region Properties

        /// <summary>機種文字列を取得する</summary>
        string ModelName { get; }

        /// <summary>接続先情報からシリアル番号を取得する</summary>
        string SerialNumber { get; }

        /// <summary>ユーザ環境情報を取得する</summary>
        EnvironmentSetting UserEnvironment { get; }

        #endregion Properties

        #region Methods

        /// <summary>LmFileInfoを基にキャッシュからMarkingFileを作成する</summary>
        /// <param name="lmFileInfo">キャッシュの合成方法の情報</param>
        /// <param name="refRootFile">合成時の参照におけるRootFileの情報</param>
        /// <returns>合成したMarkingFile</returns>
        MarkingFile ConvertToMarkingFile(LmFileInfo lmFileInfo, RootFile refRootFile);

        /// <summary>LmFileInfoを基にファイルからMarkingFileを作成する</summary>
        /// <param name="lmFileInfo">ファイルの合成方法の情報</param>
        /// <param name="filePath">読み出し対象のファイルパス</param>
        /// <param name="refRootFile">合成時の参照におけるRootFileの情報</param>
        /// <returns>合成したMarkingFile</returns>
        MarkingFile ConvertToMarkingFile(LmFileInfo lmFileInfo, string filePath, RootFile refRootFile);

        /// <summary>カレントファイルのカウンタ値をインポート先のカレントファイルのカウンタ値に反映する。</summary>
        /// <param name="syncMode">同期モード。</param>
        /// <param name="rootFile">カレントRootFile。</param>
        /// <param name="markingFile">カレントファイル。</param>
        /// <param name="useDisabledValue">カウンタが無効状態の場合の値を使用するかどうか。</param>
        void SyncCounterCurrentValues(CounterCurrentValueSyncMode syncMode, RootFile rootFile, MarkingFile markingFile, bool useDisabledValue);

        /// <summary>取得元組み合わせ情報からキャッシュ連携情報を取得する</summary>
        /// <returns>取得元組み合わせ情報から「キャッシュ連携情報」のインスタンス</returns>
        CachedResourceInfo GetReferenceResourceList();

        /// <summary>取得元組み合わせ情報から別名情報を取得する</summary>
        /// <returns>別名情報</returns>
        string GetAliasName();

        /// <summary>LmFileInfoを基にキャッシュのFileInfoを取得する</summary>
        /// <param name="lmFileInfo">キャッシュのファイルの合成方法の情報</param>
        /// <returns>キャッシュファイルのFileInfo。</returns>
        System.IO.FileInfo ConvertToCachedFileInfo(LmFileInfo lmFileInfo);

        /// <summary>ファイルリストの情報を取得する</summary>
        /// <returns>LmFileInfoの列挙。</returns>
        IEnumerable<LmFileInfo> GetFileList();

        /// <summary>文字情報リストの情報を取得する</summary>
        IList<KeyValuePair<int, LmFileInfo>> GetFontList();

        /// <summary>制御ホストから環境設定情報を取得し、キャッシュを更新する</summary>
        /// <returns>反映失敗項目</returns>
        IList<EnvironmentSettingFailedMessage> RefreshEnvironmentSetting();

        /// <summary>
        /// 編集領域のRef値を元にして環境設定情報を生成する
        /// </summary>
        /// <returns>生成した環境設定情報</returns>
        EnvironmentSetting CreateEditingEnvironmentSetting();

        /// <summary>
        /// 編集領域にある環境設定情報を返す
        /// </summary>
        /// <returns>編集領域にある環境設定情報</returns>
        EnvironmentSetting GetEditingEnvironmentSetting();

        /// <summary>
        /// ALTPファイル情報を取得する
        /// </summary>
        /// <returns>ALTPファイル情報</returns>
        LmAltpInfo GetAltpFileInfo();

        /// <summary>マーキングファイル名を変更する</summary>
        /// <param name="targetFileNo">対象ファイル番号</param>
        /// <param name="newName">編集後ファイル名</param>
        /// <returns>リネームしたマーキングファイル情報</returns>
        LmFileInfo RenameMarkingFile(int targetFileNo, string newName);

        /// <summary>マーキングファイルを削除する</summary>
        /// <param name="removingInfoList">削除対象リスト</param>
        void RemoveMarkingFiles(IEnumerable<LmFileInfo> removingInfoList);

        /// <summary>リソースファイルを削除する</summary>
        /// <param name="removingInfoList">削除対象リスト</param>
        void RemoveResourceFiles(IEnumerable<LmFileInfo> removingInfoList);

        /// <summary>マーキングファイルを追加する</summary>
        /// <param name="sourceItem">追加対象マーキングファイル</param>
        /// <returns>追加したマーキングファイル情報</returns>
        LmFileInfo AddFile(MarkingFile sourceItem);

        /// <summary>リソースファイルを追加する</summary>
        /// <param name="sourceItem">追加対象リソースファイル</param>
        /// <returns>追加したリソースファイル情報</returns>
        LmFileInfo AddFile(ResourceFile sourceItem);

        /// <summary>登録済みファイルから有効なマーキングファイルの一覧を取得する</summary>
        /// <returns>有効なマーキングファイルの一覧</returns>
        IEnumerable<LmFileInfo> GetAllMarkingFileList();

        /// <summary>
        /// 編集内容において使用可能なカウンタ数を取得します。
        /// </summary>
        /// <returns>使用可能なカウンタ数</returns>
        uint GetAvailableCountNum();

        /// <summary>
        /// 編集内容において、指定したファイルが使用しているカウンタ数を取得します。
        /// </summary>
        /// <param name="fileNo">対象マーキングファイルのファイル番号。負数の場合は、有効なマーキングファイルの使用カウンタ数の総計値。</param>
        /// <returns>使用しているカウンタ数</returns>
        uint GetUsedCountNum(int fileNo);

        #endregion Methods
    }

    /// <summary>
    /// 内部時計の時刻が変更されたとき発生するイベントのデリゲート
    /// </summary>
    /// <param name="sender">イベントの発生源</param>
    /// <param name="e">イベントデータ</param>
    public delegate void InnerClockChangedEventHandler(object sender, InnerClockChangedEventArgs e);

    /// <summary>
    /// 内部マーカ名が変更された時に発生するイベントのイベントハンドラを表します。
    /// </summary>
    /// <param name="sender">イベントの発生源</param>
    /// <param name="e">イベントデータ</param>
    public delegate void InnerMarkerNameChangedEventHandler(object sender, InnerMarkerNameChangedEventArgs e);
}
