/*
 * Switches the application's selected host between a laser marker, an archived file editing
 * context and nothing, and announces each switch through HostConnectionEventNotifier. Both public
 * Connect overloads require that no host is selected, raise the starting event and reach
 * ConnectCore. Under a lock, ConnectCore resolves machine parameters by model name, loads the
 * host's environment, authorization and marking data through ChangeSelectedHost, and then stores
 * the host in SelectedHostHolder. For a control host, TryConnectUntilSuccessful wraps this in at
 * most two passes with handling per error code. Disconnect and its silent variants clear the
 * selection, the caches and the working directories. A disconnect requested while ConnectCore is
 * still running is recorded as pending, and ConnectCore carries it out after selecting the host.
 */
using System;

using static LmCore.CommonFeatures;
using LmCore.Exceptions;
using LmCore.MarkingData;

namespace LmCore.Utility {
    /// <summary>
    /// 加工機への接続を制御します。（Singleton）
    /// </summary>
    /// <remarks>
    /// 本クラスのメソッドは、排他制御を意識しなくていいように、
    /// 常に別スレッドからの実行を許可しています（呼出側で意識しないように）。
    /// </remarks>
    public class HostConnectionController
    {
        #region constructor etc

        /// <summary>
        /// Created on the first GetInstance call and shared by every caller afterwards.
        /// </summary>
        private static HostConnectionController _instance = null;
        /// <summary>
        /// The flags are stored as long so that Interlocked.Read and Exchange can be used; 0 means
        /// false and any other value means true.
        /// </summary>
        private long _isDoingDisconnect = 0;
        private long _isDoingConnect = 0;
        /// <summary>
        /// Set by SilentDisconnect when a connect is in progress. ConnectCore checks it after
        /// selecting the new host and disconnects at once, and its finally clears it.
        /// </summary>
        private long _isPenndingDisconnect = 0;
        /// <summary>
        /// Taken by ConnectCore and SilentDisconnect. Monitor locks are reentrant and ConnectCore
        /// keeps IsDoingConnect true only while it holds this lock. So another thread always waits
        /// here, and only the connecting thread itself can see IsDoingConnect as true.
        /// </summary>
        private readonly object _connectSection = new object();

        private HostConnectionController()
        {
        }

        /// <summary>
        /// Singleton実装
        /// </summary>
        public static HostConnectionController GetInstance()
        {
            // Creates the controller on first use and returns the same object afterwards.
            return _instance ?? (_instance = new HostConnectionController());
        }

        /// <summary>
        /// Set only by Disconnect, for the span between its starting and completed events.
        /// </summary>
        public bool IsDoingDisconnect {
            get { return (System.Threading.Interlocked.Read(ref _isDoingDisconnect) != 0); }
            private set { System.Threading.Interlocked.Exchange(ref _isDoingDisconnect, (value ? 1 : 0)); }
        }

        private bool IsDoingConnect {
            get { return (System.Threading.Interlocked.Read(ref _isDoingConnect) != 0); }
            set { System.Threading.Interlocked.Exchange(ref _isDoingConnect, (value ? 1 : 0)); }
        }
        private bool IsPenndingDisconnect {
            get { return (System.Threading.Interlocked.Read(ref _isPenndingDisconnect) != 0); }
            set { System.Threading.Interlocked.Exchange(ref _isPenndingDisconnect, (value ? 1 : 0)); }
        }

        #endregion

        #region 接続（Connect）

        /// <summary>
        /// 指定されたレーザマーカを新しい接続先に（新しい加工機を現在選択されている加工機に）します。
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// 現在選択されている加工機が（切断されずに）存在する場合。
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="newHost"/> が <c>null</c> の場合。
        /// </exception>
        public void Connect(IControlHost newHost, Action<string> showSystemFileReadFailed, Func<string, bool> confirmReqVersion)
        {
            ThrowIf.Null(newHost, "newHost");

            // Switching hosts needs an explicit Disconnect first; the exception comes before any
            // event is raised.
            if (SelectedHostHolder.SelectedHost != null) {
                throw new InvalidOperationException("先にDisconnectしてください。");
            }

            try
            {
                HostConnectionEventNotifier.GetInstance().RaiseConnectionStartingEvent();

                // Can return normally with no host selected, for example after a cancelled login
                // or a declined version warning. The finally below tells success from failure by
                // comparing with SelectedHost.
                TryConnectUntilSuccessful(newHost, showSystemFileReadFailed, confirmReqVersion);
            }
            finally
            {
                // Connected is raised only when this host really became the selection, while
                // ConnectionCompleted is raised after a failed or skipped attempt too.
                if (newHost == SelectedHostHolder.SelectedHost)
                {
                    HostConnectionEventNotifier.GetInstance().RaiseConnectedEvent(newHost);
                }
                HostConnectionEventNotifier.GetInstance().RaiseConnectionCompletedEvent();
            }
        }

        /// <summary>
        /// 指定されたアーカイブファイル編集コンテキストを新しい接続先に（新しい加工機を現在選択されている加工機に）します。
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// 現在選択されている加工機が（切断されずに）存在する場合。
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="newContext"/> が <c>null</c> の場合。
        /// </exception>
        public void Connect(ArchivedFileEditingContext newContext)
        {
            ThrowIf.Null(newContext, "newContext");

            if (SelectedHostHolder.SelectedHost != null) {
                throw new InvalidOperationException("先にDisconnectしてください。");
            }

            try
            {
                HostConnectionEventNotifier.GetInstance().RaiseConnectionStartingEvent();

                // The context prepares itself before ConnectCore reads its environment. This path
                // has no retry, so any exception goes straight to the caller.
                newContext.PrepareToStartEditing();
                ConnectCore(newContext);
            }
            finally
            {
                if (newContext == SelectedHostHolder.SelectedHost)
                {
                    HostConnectionEventNotifier.GetInstance().RaiseConnectedEvent((IDestinationHost)newContext);
                }
                HostConnectionEventNotifier.GetInstance().RaiseConnectionCompletedEvent();
            }
        }

        /// <summary>
        /// Makes at most two passes (i = 1 and i = 2). A pass that connects ends the loop. A
        /// failing pass first disconnects silently, and then the error decides: a login failure
        /// stops quietly, E1102 and E2087 are thrown at once, E2074 may go on if the user accepts,
        /// and other LaserMarkerException codes are thrown only on a final pass. An exception with
        /// no LaserMarkerException inside leads to another pass, and after the last pass it is
        /// dropped.
        /// </summary>
        private void TryConnectUntilSuccessful(IControlHost newHost, Action<string> showSystemFileReadFailed, Func<string, bool> confirmReqVersion)
        {
            const int retryCount = 2; // 合計2回実施する
            for (int i = 1; i <= retryCount; i++)
            {
                bool isDoingRootFileCreateRetry = false;
                bool isDisconnectFailed = false;
                try
                {
                    // Returns false only when newHost is not an IDestinationHost; then neither
                    // pass does anything. An out argument is written straight into this variable,
                    // so it keeps the value set in DoRetryableConnect even when that method
                    // throws.
                    if (DoRetryableConnect(newHost, showSystemFileReadFailed, out isDoingRootFileCreateRetry)) {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Clears any half-made selection before the error is examined; a failure here
                    // makes this pass count as the last one.
                    isDisconnectFailed = !TrySilentDisconnect();

                    // ユーザIDとパスワードが一致しない場合はビジネスマジック系例外。
                    if (ex.FindException<LoginIncorrectException>() != null) {
                        break;
                    }

                    var le = ex.FindException<LaserMarkerException>();
                    if (le != null)
                    {
                        // E1102 is rethrown unchanged on either pass, with no retry.
                        if ("E1102" == le.Code) {
                            throw;
                        }
                        else if ("E2087" == le.Code)
                        {
                            // ファームが本アプリより新しいための接続エラー
                            string arg0 = LmData.Properties.Constants.Default.ApplicationName;
                            // The firmware version comes from the exception's Data under the key
                            // "version"; a missing key gives null.
                            string arg1 = (string)le.Data["version"];
                            // Rethrown as a warning-type E2087 carrying the application name and
                            // that version.
                            throw new LaserMarkerException("E2087", LaserMarkerException.ErrorType.Warning, true, arg0, arg1);
                        }
                        else if ("E2074" == le.Code)
                        {
                            // ファームが本アプリより新しいための警告（無視して接続継続できる）
                            string arg0 = LmData.Properties.Constants.Default.ApplicationName;
                            string arg1 = (string)le.Data["version"];
                            string message = StringHelper.GetErrorMessage("E2074", arg0, arg1);
                            // With no callback, or a false answer, the loop stops and Connect
                            // returns without a host.
                            if (confirmReqVersion != null && confirmReqVersion(message)) {
                                // 警告を無視したフラグを立て、通信処理を継続
                                (newHost as LaserMarker).IgnoreVersion = true;
                                // Starts the next pass after the user accepted the warning; on the
                                // second pass this simply ends the loop.
                                continue;
                            }
                            else {
                                break;
                            }
                        }
                        else
                        {
                            // Other codes are retried once. On the first pass, with both flags
                            // false, nothing is thrown and the loop goes on. Otherwise E1104 and
                            // E1101 propagate as they are, and any other code is wrapped in E2048
                            // with the original as inner exception. For example, E1101 on the
                            // first pass is retried, and on the second pass it is rethrown.
                            if (( (i == retryCount) || isDoingRootFileCreateRetry || isDisconnectFailed) ) {
                                if ("E1104" == le.Code) {
                                    throw;
                                } else if ("E1101" == le.Code) {
                                    // Socket異常切断。「ルート存在無し」の可能性が高いので当該コードを優先。
                                    // この直後のルート作成してリトライすれば接続できる可能性が高い。
                                    throw;
                                } else {
                                    throw new LaserMarkerException("E2048", LaserMarkerException.ErrorType.Error, ex, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one connect attempt. On failure it disconnects silently. If the code is E1005 and
        /// the host is a LaserMarker, it reports the message, sets RetryByRootFileCreate and
        /// connects once more from inside the catch. An exception from that second ConnectCore, and
        /// any other error, reaches the caller.
        /// </summary>
        private bool DoRetryableConnect(IControlHost newHost, Action<string> showSystemFileReadFailed, out bool isDisconnectFailed)
        {
            isDisconnectFailed = false;
            try
            {
                if (newHost is IDestinationHost destHost) {
                    ConnectCore(destHost);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Assigned before anything can be rethrown, so the caller sees the value either
                // way.
                isDisconnectFailed = !TrySilentDisconnect();

                var le = ex.FindException<LaserMarkerException>();
                if (le != null && "E1005" == le.Code)
                {
                    if (newHost is LaserMarker lm) {
                        // ルート作成してリトライ。
                        showSystemFileReadFailed?.Invoke(le.Message);
                        lm.RetryByRootFileCreate = true;
                        ConnectCore(lm);
                        return true;
                    }
                }
                throw;
            }
            return false;
        }

        /// <summary>
        /// 指定された接続先を現在選択されている加工機に設定します。
        /// </summary>
        /// <param name="newHost">指定する接続先。</param>
        /// <remarks>
        /// ・同時に複数回呼んだ場合は、処理中の指定を優先する。
        /// </remarks>
        public void ConnectCore(IDestinationHost newHost)
        {
            ThrowIf.Null(newHost, "newHost");

            // A call that comes back in on the connecting thread, or a repeat call with the host
            // that is already selected, returns without any change.
            lock (_connectSection)
            {
                if (IsDoingConnect) { return; } // 処理中なら新たな要求はスキップして処理終了。
                if (SelectedHostHolder.SelectedHost == newHost) {
                    return; // 元と同じstageなので抜ける
                }
                try
                {
                    IsDoingConnect = true;

                    // 新しい接続先とそのシステム構成にマップする機種パラメータを特定し、
                    // 新しい接続先の情報を取り込みます。
                    MachineParameters machineParameters = MachineParameterProvider.GetInstance().GetOrFailByModelName(newHost.ModelName);
                    // The loading specific to each host type runs inside a MachineParameterContext
                    // built from the resolved parameters. A host that is neither type is selected
                    // without loading anything.
                    using (new MachineParameterContext(machineParameters)) {
                        if (newHost is LaserMarker newLaserMarker)
                        {
                            ChangeSelectedHost(newLaserMarker, machineParameters);
                        }
                        else if (newHost is ArchivedFileEditingContext newEditingContext)
                        {
                            ChangeSelectedHost(newEditingContext, machineParameters);
                        }
                    }

                    // The host is selected only after loading succeeded, and then its model name
                    // is given to ISharedEditingContextProvider. A disconnect that became pending
                    // during loading runs here, still under the lock.
                    SelectedHostHolder.SetSelectedHost(newHost);
                    ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().SetCurrentMachineModelName(machineParameters.ModelName);
                    if (IsPenndingDisconnect)
                    {
                        DisconnectCore();
                    }
                }
                catch
                {
                    // On any failure the selection and model name are reset, even if another host
                    // was selected before this call, and the exception continues.
                    SelectedHostHolder.SetSelectedHost(null);
                    ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().SetCurrentMachineModelName(string.Empty);
                    throw;
                }
                finally {
                    // Both flags are cleared on every exit, so a pending request never outlives
                    // the connect that recorded it.
                    IsPenndingDisconnect = false;
                    IsDoingConnect = false;
                }
            }
        }

        #endregion

        #region 切断（Disconnect）

        /// <summary>
        /// 現在の接続を切断します。
        /// </summary>
        /// <remarks>
        /// 切断処理を行った場合は <c>true</c> を。
        /// 選択状態に何もない場合は <c>false</c> を返します。
        /// </remarks>
        public bool Disconnect()
        {
            // These early returns raise no events.
            if (SelectedHostHolder.SelectedHost == null) { return false; } // もう切断済みなので抜ける
            if (IsDoingDisconnect) { return false; } // 切断処理中なら抜ける

            try
            {
                HostConnectionEventNotifier.GetInstance().RaiseConnectionStartingEvent();

                IsDoingDisconnect = true;
                SilentDisconnect();
            }
            catch(Exception ex)
            {
                // Any failure is wrapped in E2048. If SilentDisconnect only marked the disconnect
                // as pending, the host stays selected, so Disconnected is not raised, yet true is
                // still returned.
                throw new LaserMarkerException("E2048", LaserMarkerException.ErrorType.Error, ex, true);
            }
            finally
            {
                if (SelectedHostHolder.SelectedHost == null)
                {
                    HostConnectionEventNotifier.GetInstance().RaiseDisconnectedEvent();
                }
                IsDoingDisconnect = false;
                HostConnectionEventNotifier.GetInstance().RaiseConnectionCompletedEvent();
            }

            return true;  // 切断しました
        }

        /// <summary>
        /// Used on the connect error paths so that a second exception cannot replace the first; it
        /// reports failure as false.
        /// </summary>
        private bool TrySilentDisconnect()
        {
            try {
                SilentDisconnect();
            }
            catch {
                return false;
            }
            return true;
        }

        private void SilentDisconnect()
        {
            lock (_connectSection)
            {
                // Also returns when a disconnect is already pending, leaving it to ConnectCore.
                if (SelectedHostHolder.SelectedHost == null || this.IsPenndingDisconnect) { return; } // 既に切断済みなら抜ける
                if (IsDoingConnect)
                {
                    // Only the connecting thread can get here, because ConnectCore holds the same
                    // lock; ConnectCore disconnects once it has selected the host.
                    IsPenndingDisconnect = true;
                    return;
                }
                try
                {
                    DisconnectCore();
                }
                finally {
                    IsPenndingDisconnect = false;
                }
            }
        }

        /// <summary>
        /// 現在の接続を切断します。
        /// </summary>
        private void DisconnectCore()
        {
            IDestinationHost defaultHost = SelectedHostHolder.SetSelectedHost(null);
            // Resets FunctionLimitChecker.Current, which ChangeSelectedHost sets on every connect,
            // along with the cached vector conversion parameters and the clock offset.
            FunctionLimitChecker.Current = null;
            IResourceFileProvider resProvider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
            if (resProvider != null)
            {
                resProvider.ClearAllCachedVecConvertParameters();
            }
            InnerClock.UtcOffset = null;

            // Marking data is unloaded only when SetSelectedHost returned a host.
            if (defaultHost != null) {
                MarkingDataManager.UnLoad();
            }

            // 共有データをクリアする。
            // クリアしないと切断にする → オンライン編集開く → 切断にする → 切断状態で編集開く
            // となったときひとつ前のファイルの共有データが取れてしまう（ローカルファイルでも同じ動作をする）。
            ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().SetCurrentMachineModelName(string.Empty);
            // Runs on every disconnect, whether or not a host was returned above.
            CleanupHostDirectories();
        }

        private void CleanupHostDirectories() {
            SystemDirectory.CleanupWorkingDirectories();
            OfflineFontHelper.GetInstance().CleanupOfflineDirectory();
        }

        #endregion

        #region 加工機切替え

        /// <summary>
        /// Loads a laser marker in this order: begin a session, read the system reserve setting,
        /// and build a checker with forced version and system-configuration limits. Then it fetches
        /// and filters the environment, publishes the checker, loads the auth file, asks for a
        /// login when an admin password is needed, and loads marking data. Any exception ends the
        /// session and propagates, so ConnectCore clears the selection.
        /// </summary>
        private void ChangeSelectedHost(LaserMarker newLaserMarker, LmCore.MarkingData.MachineParameters machineParameters)
        {
            try {
                // #4995条件切替調整
                newLaserMarker.BeginSession();
                // Read with a null argument before the checker exists, because the checker is
                // built from it.
                var systemReserveSetting_ForCheckOption = newLaserMarker.GetSystemReserveSetting(null);
                var limitChecker = new FunctionLimitChecker() {
                    MachineParams = machineParameters, HostVersionText = newLaserMarker.HostVersion?.ToString(),
                    // #5074:加工機接続、加工データ送信時の印字可否チェックは常時「バージョン依存チェック実施」とする。
                    // → LaserMarkerは常に true、SystemFileControllerからの呼び出しは false にしている。Enviroment.xml を取ってくる時だけLaserMarker経由のため致し方なし。
                    IsForceVersionLimit = true,
                    SysReserve = systemReserveSetting_ForCheckOption,
                    IsForceSysConfLimit = true,
                };

                var env = newLaserMarker.GetOrFailEnvironmentSetting(limitChecker, true);

                var filter = new LmCore.DataInvalidation.MarkingDataFilter(limitChecker);
                var filterResults = filter.FilterEnvironment(env);
                newLaserMarker.FilterResultsForEnv = filterResults;

                // Made current before LoadAuthFile and Load run.
                FunctionLimitChecker.Current = limitChecker;
                MarkingDataManager.LoadAuthFile(env?.AuthFile, true);
                // If DataAccessManager.Current is null, no admin password is required.
                bool isAdminPasswordRequired = (DataAccessManager.Current?.IsAdminPasswordRequired ?? false);
                if (!SelectLoginUser(newLaserMarker, isAdminPasswordRequired)) {
                    // A cancelled login becomes LoginIncorrectException, which
                    // TryConnectUntilSuccessful treats as a quiet stop.
                    throw new LoginIncorrectException();
                }
                MarkingDataManager.Load(newLaserMarker);
            }
            catch {
                // ChangeSelectedHost() で例外になったものは接続できていないので、SelectedHost=nullで切断処理へ行かせる
                newLaserMarker.EndSession();
                throw;
            }
        }

        /// <summary>
        /// For an archived file, the checker is built from the file's own environment: its main
        /// version text and system reserve setting, with both forced limits off. No session or
        /// login is involved, and this method catches nothing.
        /// </summary>
        private void ChangeSelectedHost(ArchivedFileEditingContext newEditingContext, MachineParameters machineParameters)
        {
            var env = newEditingContext.GetEnvironmentSetting();
            var version = ComponentVersion.Parse(env?.SystemInfoSetting?.MainVersion);
            // If Parse gives null, HostVersionText is null as well.
            var hostVersionText = version?.ToString();
            var sysReserve = env?.SystemReserveSetting;

            var limitChecker = new FunctionLimitChecker() {
                MachineParams = machineParameters, HostVersionText = hostVersionText,
                // #5074:加工機接続、加工データ送信時の印字可否チェックは常時「バージョン依存チェック実施」とする。
                // → LaserMarkerは常に true、SystemFileControllerからの呼び出しは false にしている。Enviroment.xml を取ってくる時だけLaserMarker経由のため致し方なし。
                IsForceVersionLimit = false,
                SysReserve = sysReserve,
                IsForceSysConfLimit = false,
            };
            FunctionLimitChecker.Current = limitChecker;
            MarkingDataManager.LoadAuthFile(env?.AuthFile, false);
            MarkingDataManager.Load(newEditingContext);
        }

        /// <summary>
        /// 指定されたマーカで使う、ユーザー認証ダイアログを表示して、認証を行います。
        /// </summary>
        /// <returns>
        /// 認証に成功した場合は <c>true</c> を、
        /// ユーザー認証ダイアログの「Cancelボタン」等でキャンセルされた場合は <c>false</c> を返します。
        /// </returns>
        private bool SelectLoginUser(LaserMarker marker, bool isAdminPasswordRequired)
        {
            // A null marker counts as success. IsClearPasswordRequested overrides the admin
            // password requirement. Without that requirement the access mode is set to ADMIN
            // directly; otherwise LoginUserSelectionRequested handlers decide, and only a Cancel
            // from them makes the result false.
            bool success = true;
            if (marker != null)
            {
                if (marker.IsClearPasswordRequested) {
                    isAdminPasswordRequired = false;
                }
                if (isAdminPasswordRequired) {
                    bool cancel = HostConnectionEventNotifier.GetInstance().RaiseLoginUserSelectionRequestedEvent();
                    if (cancel) {
                        success = false;
                    }
                } else {
                    MarkingDataManager.SetCurrentAccessMode(DataAccessMode.ADMIN);
                }
            }
            return success;
        }
        #endregion
    }
}
