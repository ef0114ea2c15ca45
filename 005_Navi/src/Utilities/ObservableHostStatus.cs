/*
 * Mirrors one host's state as properties for data binding. FetchHostStatus is the refresh point:
 * it records the host and sets its connection type, alias, model name and serial number. When the
 * host is a control host with a status snapshot available, it also copies the status flags and
 * derives the display error fields and the operation mode from them. A null host, a host that is
 * not a control host, or a control host whose status is null resets the status properties to idle
 * defaults, so values from a previous host are cleared. Every property stores its value through
 * the base class SetPropertyValue.
 */
using LmCore;
using LmCore.Exceptions;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;

namespace Navi.Utilities
{
    /// <summary>
    /// ホストの状態を保持する観測可能なオブジェクトを表します。
    /// </summary>
    public class ObservableHostStatus : ObservableObject
    {
        #region プロパティ

        /// <summary>
        /// ホストを取得または設定します。
        /// </summary>
        internal IDestinationHost RelatedHost { get; private set; }

        /// <summary>
        /// コントロールホストを取得します。
        /// </summary>
        internal IControlHost ControlHost => this.RelatedHost as IControlHost;

        /// <summary>
        /// ホストの変更中であるかどうかを取得または設定します。
        /// </summary>
        public bool IsHostChanging { get => this.isHostChanging; internal set => this.SetPropertyValue(value, ref this.isHostChanging); }
        private bool isHostChanging;

        /// <summary>
        /// ホスト結線種別を取得します。
        /// </summary>
        public HostConnectionType ConnectionType { get => this.connectionType; private set => this.SetPropertyValue(value, ref this.connectionType); }
        private HostConnectionType connectionType;

        /// <summary>
        /// 機種名を取得します。
        /// </summary>
        public string ModelName { get => this.modelName; private set => this.SetPropertyValue(value, ref this.modelName); }
        /// <summary>
        /// Starts as empty rather than null, matching what FetchHostStatus assigns when there is no
        /// host.
        /// </summary>
        private string modelName = string.Empty;

        /// <summary>
        /// シリアル番号を取得します。
        /// </summary>
        public string SerialNumber { get => this.serialNumber; private set => this.SetPropertyValue(value, ref this.serialNumber); }
        private string serialNumber = string.Empty;

        /// <summary>
        /// エイリアス名を取得します。
        /// </summary>
        public string AliasName { get => this.aliasName; private set => this.SetPropertyValue(value, ref this.aliasName); }
        private string aliasName = string.Empty;

        /// <summary>
        /// バックアップ＆リストア実行中かどうかを取得します。
        /// </summary>
        public bool IsDoingBackupRestore { get => this.isDoingBackupRestore; private set => this.SetPropertyValue(value, ref this.isDoingBackupRestore); }
        private bool isDoingBackupRestore;

        /// <summary>
        /// リモートステータスがオンであるかどうかを取得します。
        /// </summary>
        public bool IsRemote { get => this.isRemote; private set => this.SetPropertyValue(value, ref this.isRemote); }
        private bool isRemote;

        /// <summary>
        /// リモートステータスが抑止されているかどうかを取得します。
        /// </summary>
        public bool IsRemoteSuppressed { get => this.isRemoteSuppressed; private set => this.SetPropertyValue(value, ref this.isRemoteSuppressed); }
        private bool isRemoteSuppressed;

        /// <summary>
        /// アラームステータスであるかどうかを取得します。
        /// </summary>
        public bool IsAlarmStatus { get => this.isAlarmStatus; private set => this.SetPropertyValue(value, ref this.isAlarmStatus); }
        private bool isAlarmStatus;

        /// <summary>
        /// アボートステータスであるかどうかを取得します。
        /// </summary>
        public bool IsAbortStatus { get => this.isAbortStatus; private set => this.SetPropertyValue(value, ref this.isAbortStatus); }
        private bool isAbortStatus;

        /// <summary>
        /// 稼働ステータスであるかどうかを取得します。
        /// </summary>
        public bool IsKadoStatus { get => this.isKadoStatus; private set => this.SetPropertyValue(value, ref this.isKadoStatus); }
        private bool isKadoStatus;

        /// <summary>
        /// レディステータスであるかどうかを取得します。
        /// </summary>
        public bool IsReadyStatus { get => this.isReadyStatus; private set => this.SetPropertyValue(value, ref this.isReadyStatus); }
        private bool isReadyStatus;

        /// <summary>
        /// ガイド照射中であるかどうかを取得します。
        /// </summary>
        public bool IsGuidePointing { get => this.isGuidePointing; private set => this.SetPropertyValue(value, ref this.isGuidePointing); }
        private bool isGuidePointing;

        /// <summary>
        /// マーキング状態を取得します。
        /// </summary>
        public MarkingStatus MarkingStatus { get => this.markingStatus; private set => this.SetPropertyValue(value, ref this.markingStatus); }
        /// <summary>
        /// Starts as Standby, which is the same value the reset block uses and the same fallback
        /// Connect uses when a host has no status.
        /// </summary>
        private MarkingStatus markingStatus = MarkingStatus.Standby;

        /// <summary>
        /// エラー（アラームアボート）種別を取得します。
        /// </summary>
        public LaserMarkerException.ErrorType ErrorType { get => this.errorType; private set => this.SetPropertyValue(value, ref this.errorType); }
        private LaserMarkerException.ErrorType errorType;

        /// <summary>
        /// 表示用エラー（アラームアボート）種別を取得します。
        /// </summary>
        public LaserMarkerException.ErrorType DisplayErrorType { get => this.displayErrorType; private set => this.SetPropertyValue(value, ref this.displayErrorType); }
        private LaserMarkerException.ErrorType displayErrorType;

        /// <summary>
        /// レーザーポンプのスイッチの状態を取得します。
        /// </summary>
        public LaserPumpType LaserPumpStatus { get => this.laserPumpStatus; private set => this.SetPropertyValue(value, ref this.laserPumpStatus); }
        private LaserPumpType laserPumpStatus;

        /// <summary>
        /// 呼び出されたジョブ番号を取得します。
        /// </summary>
        public long DockedNumber { get => this.dockedNumber; private set => this.SetPropertyValue(value, ref this.dockedNumber); }
        private long dockedNumber;

        /// <summary>
        /// エラー（アラームアボート）コードを取得します。
        /// </summary>
        public int ErrorCode { get => this.errorCode; internal set => this.SetPropertyValue(value, ref this.errorCode); }
        private int errorCode;

        /// <summary>
        /// 表示用エラー（アラームアボート）コードを取得します。
        /// </summary>
        public string DisplayErrorCode { get => this.displayErrorCode; internal set => this.SetPropertyValue(value, ref this.displayErrorCode); }
        private string displayErrorCode = string.Empty;

        /// <summary>
        /// エラーがキャンセル不可かどうかを取得します。
        /// </summary>
        public bool UncancellableError { get => this.uncancellableError; internal set => this.SetPropertyValue(value, ref this.uncancellableError); }
        private bool uncancellableError;

        /// <summary>
        /// エラーメッセージを取得します。
        /// </summary>
        public string ErrorMessage { get => this.errorMessage; internal set => this.SetPropertyValue(value, ref this.errorMessage); }
        private string errorMessage = string.Empty;

        /// <summary>
        /// 表示用エラーメッセージを取得します。
        /// </summary>
        public string DisplayErrorMessage { get => this.displayErrorMessage; internal set => this.SetPropertyValue(value, ref this.displayErrorMessage); }
        private string displayErrorMessage = string.Empty;

        /// <summary>
        /// 動作モードを取得します。
        /// </summary>
        public OperationModeType OperationMode { get => this.operationMode; internal set => this.SetPropertyValue(value, ref this.operationMode); }
        private OperationModeType operationMode;

        /// <summary>
        /// オシレータ信号を取得します。
        /// </summary>
        public int OscillatorSignals { get => this.oscillatorSignals; internal set => this.SetPropertyValue(value, ref this.oscillatorSignals); }
        private int oscillatorSignals;

        /// <summary>
        /// メンテナンスアウト状態かどうかを取得します。
        /// </summary>
        public bool IsMaintenanceOut { get => this.isMaintenanceOut; internal set => this.SetPropertyValue(value, ref this.isMaintenanceOut); }
        private bool isMaintenanceOut;

        #endregion プロパティ

        /// <summary>
        /// 現在のホストの状態を取得します。
        /// </summary>
        /// <param name="host">ホスト。</param>
        /// <param name="status">ホストの状態(既に取得済みの場合は指定して下さい)。</param>
        public void FetchHostStatus(IDestinationHost host, HostStatus status = null)
        {
            // RelatedHost is replaced first, so ControlHost reflects the new host for every later
            // step.
            this.RelatedHost = host;
            // Connection type and alias are computed for every host, including null, which gives
            // Disconnected and an empty alias.
            this.ConnectionType = BuildConnectionType(host);
            this.AliasName = this.BuildAliasName(host);

            if (host != null)
            {
                this.ModelName = host.ModelName;
                this.SerialNumber = host.SerialNumber;
            }
            else
            {
                this.ModelName = string.Empty;
                this.SerialNumber = string.Empty;
            }

            // Stays true unless a status snapshot is applied. It therefore covers a null host, a
            // host that is not a control host, and a control host whose Status is null.
            bool needToReset = true;

            if (host is IControlHost)
            {
                // The backup/restore flag is read from the global CommonFeatures only for control
                // hosts; for any other host it is set to false further down.
                this.IsDoingBackupRestore = CommonFeatures.IsDoingBackupRestore;

                // A status passed in by the caller takes priority. The host's own Status is read
                // only when none was passed.
                status = status ?? (host as IControlHost).Status;

                if (status != null)
                {
                    needToReset = false;

                    this.IsRemote = RemoteStatus.RemoteControl == status.RemoteStatus;
                    this.IsRemoteSuppressed = status.IsRemoteSurpless;
                    this.IsAlarmStatus = status.IsAlarmStatus;
                    this.IsAbortStatus = status.IsAbortStatus;
                    this.IsKadoStatus = status.IsKadoStatus;
                    this.IsReadyStatus = status.IsReadyStatus;
                    this.IsGuidePointing = status.IsGuidePointing;
                    this.MarkingStatus = status.MarkingStatus;
                    this.LaserPumpStatus = status.GetLaserPumpType();
                    this.DockedNumber = status.DockedNumber;

                    this.ErrorType = status.ErrorType;
                    this.ErrorCode = status.ErrorValue;
                    this.OscillatorSignals = status.OscillatorSignals;
                    // The maintenance-out flag depends on both the status and
                    // FunctionLimitChecker.Current, not on the status alone.
                    this.IsMaintenanceOut = status.GetMaintenanceOut(FunctionLimitChecker.Current);

                    var errorType = this.ErrorType;

                    // アラーム／アボート
                    if (errorType == LaserMarkerException.ErrorType.Error ||
                        errorType == LaserMarkerException.ErrorType.Critical ||
                        errorType == LaserMarkerException.ErrorType.Fatal ||
                        errorType == LaserMarkerException.ErrorType.Fatal)
                    {
                        int mainErrorCode;
                        uint subErrorCode;
                        LaserMarkerException.ConvertToMainSubError((uint)this.ErrorCode, out mainErrorCode, out subErrorCode);
                        string mainCode = StringHelper.GetMainErrorCode(mainErrorCode);
                        this.DisplayErrorCode = StringHelper.GetDisplayErrorCode(mainCode, subErrorCode);
                        this.DisplayErrorMessage = StringHelper.GetErrorMessage(mainCode, subErrorCode);
                        this.DisplayErrorType = this.ErrorType;
                        // Only Fatal marks the error as uncancellable. Error and Critical stay
                        // cancellable.
                        if (this.ErrorType == LaserMarkerException.ErrorType.Fatal ||
                            this.ErrorType == LaserMarkerException.ErrorType.Fatal)
                        {
                            this.UncancellableError = true;
                        }
                        else
                        {
                            this.UncancellableError = false;
                        }
                    }
                    // その他
                    else
                    {
                        // Even without an alarm, DigitStatus can carry an error. If any bit of
                        // 0x60000 is set, its low 16 bits become the display code in uppercase
                        // hex, shown as Critical. For example, 0x2012A masks to 0x20000, which is
                        // non-zero, and gives the code "12A".
                        int digitStatus = status.DigitStatus;
                        if ((digitStatus & 0x60000) != 0)
                        {
                            this.DisplayErrorCode = (digitStatus & 0xFFFF).ToString("X");
                            this.DisplayErrorMessage = StringHelper.GetErrorMessage(this.DisplayErrorCode, 0u);
                            this.DisplayErrorType = LaserMarkerException.ErrorType.Critical;
                        }
                        else
                        {
                            this.DisplayErrorCode = string.Empty;
                            this.DisplayErrorMessage = string.Empty;
                            this.DisplayErrorType = LaserMarkerException.ErrorType.None;
                        }
                        this.UncancellableError = false;
                    }

                    // Remote takes priority over Kado. For example, IsRemote true with
                    // IsKadoStatus true gives Remote, and both false gives Setting.
                    if (this.IsRemote)
                    {
                        this.OperationMode = OperationModeType.Remote;
                    }
                    else if (this.IsKadoStatus)
                    {
                        this.OperationMode = OperationModeType.Operating;
                    }
                    else
                    {
                        this.OperationMode = OperationModeType.Setting;
                    }
                }
            }
            else
            {
                this.IsDoingBackupRestore = false;
            }

            // The reset values mark the host as idle: Standby, no error, no pump state and
            // OperationMode None. Model, serial and alias are not touched here because they were
            // already set from the host above.
            if (needToReset)
            {
                this.IsRemote = false;
                this.IsRemoteSuppressed = false;
                this.IsAlarmStatus = false;
                this.IsAbortStatus = false;
                this.IsKadoStatus = false;
                this.IsReadyStatus = false;
                this.IsGuidePointing = false;
                this.MarkingStatus = MarkingStatus.Standby;
                this.ErrorType = LaserMarkerException.ErrorType.None;
                this.LaserPumpStatus = LaserPumpType.None;
                this.DockedNumber = 0;

                this.OperationMode = OperationModeType.None;
                this.ErrorCode = 0;
                this.DisplayErrorCode = string.Empty;
                this.DisplayErrorMessage = string.Empty;
                this.DisplayErrorType = LaserMarkerException.ErrorType.None;
                this.UncancellableError = false;
                this.IsMaintenanceOut = false;
            }
        }

        /// <summary>
        /// ホストの結線種別を構築します。
        /// </summary>
        /// <param name="host">ホスト。</param>
        /// <returns>構築したホストの結線種別データ。</returns>
        internal static HostConnectionType BuildConnectionType(IDestinationHost host)
        {
            // Disconnected is the fallback for a null host, for unrecognised host types, and for
            // archived contexts whose edit mode is neither OfflineEdit nor BackupEdit.
            var currentConnectionType = HostConnectionType.Disconnected;

            if (host is IControlHost)
            {
                currentConnectionType = HostConnectionType.Online;
            }
            else if (host is ArchivedFileEditingContext)
            {
                var editMode = (host as ArchivedFileEditingContext).GetTargetEditMode();
                switch (editMode)
                {
                    case EditMode.OfflineEdit:
                        currentConnectionType = HostConnectionType.Offline;
                        break;
                    case EditMode.BackupEdit:
                        currentConnectionType = HostConnectionType.Backup;
                        break;
                }
            }

            return currentConnectionType;
        }

        /// <summary>
        /// エイリアス名を構築します。
        /// </summary>
        /// <param name="host">ホスト。</param>
        /// <returns>構築したエイリアス名。</returns>
        private string BuildAliasName(IDestinationHost host)
        {
            // A null host, or a host that returns a null alias, gives an empty string, so
            // AliasName never becomes null through this method.
            return (host != null) ? (host.GetAliasName() ?? string.Empty) : string.Empty;
        }

        /// <summary>
        /// エイリアス名を更新します。
        /// </summary>
        /// <param name="host">対象ホスト。</param>
        internal void UpdateAliasName(IDestinationHost host)
        {
            // Refreshes only the alias, for example after a rename, without reading the host
            // status again.
            this.AliasName = BuildAliasName(host);
        }
    }
}
