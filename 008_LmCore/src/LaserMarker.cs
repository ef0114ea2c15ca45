/*
 * Wraps one session with a marking device. BeginSession builds a single command channel
 * (_commands) and creates every session helper from it: connection, file, operation, environment,
 * IO check, camera and flying settings. EndSession clears those helpers and disposes the channel.
 * Most public methods forward to one helper and do nothing, or return a default, when that helper
 * is null because no session is open; a false reply from the device becomes a warning exception
 * through ThrowNotRespondingWarning. Files are sent through temporary files in a per-call working
 * directory that a finally block removes, and successful adds or removals are mirrored into a
 * local cache directory that workgroup sync and GetMarkingFile read back. Status polling feeds
 * HostStatusPolling_OnHostStatusRefreshed, which updates InnerClock, re-raises HostStatusRefreshed
 * and tracks device errors for HostErrorChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VeltaLor;
using LmConv.MarkFile;
using LmConv.RootFile;
using LmCore.Backup;
using LmCore.Conversion;
using LmCore.Exceptions;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Threading;
using LmCore.LoggingData;
using LmData.Properties;

namespace LmCore
{
    /// <summary>
    /// Represents laser marker.
    /// </summary>
    public class LaserMarker : IDestinationHost, IControlHost
                             , ICancellableInsideAsyncOperation, IReportableInsideAsyncOperation
                             , IAsyncBackupServiceProvider
                             , ILoggingDataService
    {
        #region IAsyncFullBackupServiceProvider

        /// <summary>
        /// Builds a backup service from the current session helpers. Before BeginSession or after
        /// EndSession the file operator, file manager and environment manager passed in are null,
        /// and CreateLoggingDataProvider returns null. The reference resource list passed in is the
        /// same cached instance this object keeps and updates, not a copy.
        /// </summary>
        public IAsyncFullBackupService CreateBackupService()
        {
            return new FullBackupService(
                fileOperator: FOperator
              , fileManager: FileManager
              , envManager: EnvironmentManager
              , loggingDataProvider: CreateLoggingDataProvider()
              , funcLimChecker: FunctionLimitChecker.Current
              , refResourceList: GetReferenceResourceList()
            );
        }

        /// <summary>
        /// The restore service gets two callbacks so that its results flow back into this object: a
        /// restored environment updates MarkerName, and a resolved resource list is copied into the
        /// cached list.
        /// </summary>
        public IAsyncFullRestoreService CreateRestoreService()
        {
            void updateEnvAction(EnvironmentSetting restoredEnv)
            {
                // Passes false so a restore updates MarkerName without raising
                // InnerMarkerNameChanged.
                SyncMarkerName(restoredEnv, false);
            }
            void updateResourceAction(CachedResourceInfo refResourceList)
            {
                var cache = GetReferenceResourceList();
                // The cached list is the readonly field created in the constructor. CopyTo is
                // skipped when the restore supplies no list, so the existing cache is kept as it
                // is.
                if (cache != null)
                {
                    refResourceList?.CopyTo(cache);
                }
            }
            return new FullRestoreService(
                fileManager: FileManager
              , envManager: EnvironmentManager
              , commands: _commands
              , opeManager: OperationManager
              , commDir: GetCommunicateTempDirPath()
              , onEnvSettingRestored: updateEnvAction
              , onRefResourceListResolved: updateResourceAction
            );
        }

        #endregion

        #region ILoggingDataService

        /// <summary>
        /// This member and GetRefinedLoggingDataProvider both return a new LoggingDataProvider, so
        /// the mold and refined views come from the same type. Both return null when no session is
        /// open.
        /// </summary>
        ILoggingDataProvider ILoggingDataService.GetMoldLoggingDataProvider()
        {
            return CreateLoggingDataProvider();
        }

        IRefinedLoggingDataProvider ILoggingDataService.GetRefinedLoggingDataProvider()
        {
            return CreateLoggingDataProvider();
        }

        /// <summary>
        /// Returns null unless both managers exist, which holds only between a successful
        /// BeginSession and EndSession. The two managers are read into locals first, so the check
        /// and the constructor call see the same pair.
        /// </summary>
        private LoggingDataProvider CreateLoggingDataProvider()
        {
            var opeMgr = OperationManager;
            var envMgr = EnvironmentManager;
            if (opeMgr == null || envMgr == null)
            {
                return null;
            }
            return new LoggingDataProvider(opeMgr, envMgr);
        }
        #endregion

        #region CacheFile
        /// <summary>
        /// Backing field of FOperator. A non-null value is what BeginSession takes as proof that a
        /// session is already open.
        /// </summary>
        private FileOperator fOperator;
        /// <summary>
        /// Created once in the constructor and never replaced. It is shared with the backup and
        /// restore services, filled by AddFile and trimmed by RemoveMarkingFiles.
        /// </summary>
        private readonly CachedResourceInfo cachedResourceInfo;
        /// <summary>
        /// Created in BeginSession and passed to the EnvironmentSettingManager. It is initialized
        /// only after the FileManager exists, and it is dropped in EndSession.
        /// </summary>
        private AuthFileManager _authFileManager = null;
        /// <summary>
        ///  Event of error occurrence in the marking device.
        /// </summary>
        public event ErrorChangedEventHandler HostErrorChanged;

        /// <summary>
        ///  Event that notifies we have received a status polling.
        /// </summary>
        public event HostStatusRefreshedEventHandler HostStatusRefreshed;

        /// <summary>
        ///  Event that notifies the clock of the marking device has been changed.
        /// </summary>
        public event InnerClockChangedEventHandler InnerClockChanged;

        /// <summary>
        ///  Event that notifies the marker name has been changed.
        /// </summary>
        public event InnerMarkerNameChangedEventHandler InnerMarkerNameChanged;
        #endregion
        /// <summary>
        /// Kept non-null by the MarkerName setter, so readers can compare it without a null check.
        /// </summary>
        private string _markerName = string.Empty;

        /// <summary>
        /// 0 means events may be raised and 1 means they are suppressed. Because of this inverted
        /// encoding, the default field value allows events. The field is only touched through
        /// Interlocked calls in CanRaiseEvents.
        /// </summary>
        private long canRaiseEvents = 0L;

        /// <summary>
        /// Create laser marker with specified information.
        /// </summary>
        public LaserMarker(string fullName, string markerName)
        {
            FullName = fullName;
            // The MarkerName setter turns a null argument into an empty string.
            MarkerName = markerName;
            // Gives Status a value to return before any session exists.
            UnconnectedStatus = new HostStatus();
            cachedResourceInfo = new CachedResourceInfo();
        }

        /// <summary>
        /// Null until BeginSession creates the ConnectionManager, and null again after EndSession.
        /// </summary>
        public ComponentVersion HostVersion
        {
            get { return ConnectionManager?.MainVersion; }
        }

        /// <summary>
        /// Gets status of laser marker.
        /// </summary>
        /// <value>
        /// <c>null</c> if not connected to the marking device. Otherwise, status object.
        /// </value>
        public HostStatus Status
        {
            // When no polling object exists (before BeginSession or after EndSession), this
            // returns whatever was last assigned to UnconnectedStatus. TryTakeMarkerInfo fills
            // that value from a preview of the device.
            get { return _statusPolling?.CurrentStatus ?? UnconnectedStatus; }
        }

        /// <summary>
        /// Sets(internal or Unconnected linked) status of laser marker.
        /// </summary>
        /// <value>
        /// <c>HostStatus</c> if not connected to the marking device.
        /// </value>
        public HostStatus UnconnectedStatus { private get; set; }

        string IDestinationHost.GetAliasName()
        {
            // The alias is the marker name only when the function limit allows a connection target
            // destination; otherwise callers get an empty string.
            bool supported = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.M_ConnectionTargetDestination);
            return supported ? MarkerName : string.Empty;
        }

        /// <summary>
        /// Gets the environment setting.
        /// </summary>
        /// <value>
        /// <c>null</c> if not connected to the marking device. Otherwise, status object.
        /// </value>
        public EnvironmentSetting UserEnvironment
        {
            // Null when no session is open, because EnvironmentManager is cleared by EndSession.
            get { return EnvironmentManager?.UserEnvironment; }
        }

        /// <summary>
        /// Gets full name of laser marker.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Gets marker name of laser marker.
        /// </summary>
        public string MarkerName
        {
            // The coalescing in both accessors means MarkerName is never null, even if null is
            // assigned. SyncMarkerName relies on this when it does an ordinal compare.
            get { return _markerName ?? string.Empty; }
            set { _markerName = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets series name of laser marker.
        /// </summary>
        public string SeriesName
        {
            // Series, model and serial number are parsed from FullName on every read. They change
            // whenever BeginSession or TryTakeMarkerInfo replaces FullName with the name the
            // device reports.
            get { return LmpdName.ToSeriesName(FullName); }
        }

        /// <summary>
        /// Gets model name of laser marker.
        /// </summary>
        public string ModelName
        {
            get { return LmpdName.ToModelName(FullName); }
        }
        public string SerialNumber
        {
            get { return LmpdName.ToSerialNumber(FullName); }
        }

        /// <summary>
        /// Gets value representing cached resource information.
        /// </summary>
        public CachedResourceInfo GetReferenceResourceList()
        {
            // Returns the single instance created in the constructor, so callers that modify it
            // change the cache this object uses.
            return cachedResourceInfo;
        }
        /// <summary>
        /// Laser marker connection medium.
        /// </summary>
        public ConnectionMethod ConnectionMethod { get; set; }

        /// <summary>
        /// Gets main error value of the marking device. 
        /// </summary>
        public int DetectedErrorValue { get; set; }

        /// <summary>
        /// Gets error type of the marking device.
        /// </summary>
        public LaserMarkerException.ErrorType DetectedErrorType { get; set; }

        /// <summary>
        /// Property to set the value to be used when rebuilding file.rt4 if the Error in the connection process is other than E1030, E1031.
        /// </summary>
        public bool RetryByRootFileCreate { private get; set; }
        /// <summary>
        /// Passed to ConnectionManager.Connect in BeginSession.
        /// </summary>
        public bool IgnoreVersion { get; set; }
        /// <summary>
        /// Assigned only after a successful connect in BeginSession, and disposed and nulled in
        /// EndSession. Many methods treat a null value as "no session" and return a default.
        /// </summary>
        internal FileManager FileManager { get; private set; }

        /// <summary>
        /// Non-null from BeginSession until EndSession. BeginSession returns early when it is
        /// already set.
        /// </summary>
        internal FileOperator FOperator
        {
            get
            {
                return fOperator;
            }
            set
            {
                fOperator = value;
            }
        }

        internal MarkingDataFilterResults FilterResultsForEnv { get; set; }

        /// <summary>
        /// Created in BeginSession. EndSession calls EndSession(true) on it before clearing it.
        /// </summary>
        public CameraManager CameraManager { get; internal set; }

        /// <summary>
        /// OperationManager, EnvironmentManager, ConnectionManager and IOChenkTestManager are all
        /// built in BeginSession around the same command channel, and EndSession sets them back to
        /// null.
        /// </summary>
        private MarkingOperationManager OperationManager { get; set; }
        private EnvironmentSettingManager EnvironmentManager { get; set; }
        /// <summary>
        /// SynChronizer and SynchronizationPair carry state from StartSyncToLocal to
        /// CommitSyncToLocal. SynChronizer is set to null after a commit, so a second
        /// CommitSyncToLocal call does nothing.
        /// </summary>
        private WorkgroupSynchronizer SynChronizer { get; set; }
        private LocalArchiver SynchronizationPair { get; set; }
        /// <summary>
        /// Recomputed from GetCommunicateTempDirPath by the cache methods. ConvertToRootFile reads
        /// whatever value was set last.
        /// </summary>
        private string SyncDirPath { get; set; }
        private ConnectionManager ConnectionManager { get; set; }
        private IOCheckTestManager IOChenkTestManager { get; set; }

        private CommonFlyingSettingReader CommonFlyingSettingReader { get; set; }
        /// <summary>
        /// The writer also receives OperationManager. Both are created in BeginSession and cleared
        /// in EndSession.
        /// </summary>
        private CommonFlyingSettingWriter CommonFlyingSettingWriter { get; set; }

        /// <summary>
        /// Return base model name of the machine.
        /// </summary>
        public string BaseModelName
        {
            get
            {
                var name   = ModelName;
                // Looks up the model name in the machine parameter table. When no entry matches,
                // the raw ModelName is returned unchanged.
                var model  = LmCore.Utility.MachineParameterProvider.GetInstance().FindByModelName(name);
                return model?.ModelName ?? name;
            }
        }

        /// <summary>
        /// Create a communicator for Tunneling(by remoting).
        /// </summary>
        /// <returns>Communicator</returns>
        public ICommunicator CreateLaserMarkerTunnelingCommunicator()
        {
            // Requires an open session, because ConnectionManager is only set by BeginSession and
            // is cleared by EndSession.
            return ConnectionManager.CreateLaserMarkerTunnelingCommunicator();
        }

        /// <summary>
        /// Sends an ASCII broadcast and gathers replies into a map from IP address text to reply
        /// text. A failure while sending or while reading the reply count yields the dictionary as
        /// it stands, which is empty at those points. Only the first reply from each address is
        /// kept.
        /// </summary>
        internal Dictionary<string, string> BroadCast(string data, ushort sendPort, int timeout)
        {
            var encode = new System.Text.ASCIIEncoding();
            var result = new Dictionary<string, string>();

            // ASCIIEncoding replaces characters outside the ASCII range with '?', so the data
            // should be plain ASCII.
            byte[] sendData = encode.GetBytes(data);
            Response response;
            try
            {
                response = ConnectionManager.ExecBroadcast(sendPort, sendData, sendData.Length, timeout);
            }
            catch
            {
                // Any exception from the broadcast call is swallowed and an empty dictionary is
                // returned.
                return result;
            }
            
            if (response == Response.Requiring)
            {
                // With a Requiring response, the thread blocks for the full timeout (Thread.Sleep
                // takes milliseconds) before asking how many replies arrived.
                Thread.Sleep(timeout);
            }

            int count;
            try
            {
                // An exception while reading the count also ends the call with an empty
                // dictionary.
                ConnectionManager.ExecBroadcastResultCount(out count);
            }
            catch
            {
                return result;
            }
            for(var i = 0; i < count; i++)
            {
                // Each reply is read into a fresh 256-byte buffer; len says how many of those
                // bytes are valid and are decoded.
                byte[] recDataBytes = new byte[256];
                byte[] ipBytes;
                uint ip;
                ushort port;
                
                int len; 
                // Unlike the two calls above, an exception here is not caught and propagates to
                // the caller.
                ConnectionManager.ExecBroadcastResultData(i, out ip, out port, recDataBytes, out len);

                // BitConverter follows host byte order. On a little-endian host, 0xC0A80001
                // becomes bytes 01 00 A8 C0, and the reversal gives C0 A8 00 01, which is
                // 192.168.0.1.
                ipBytes = BitConverter.GetBytes(ip);
                Array.Reverse(ipBytes);
                var ipString = AddressHelper.ParseIPAddress(ipBytes).ToString();
                var data_rec = encode.GetString(recDataBytes, 0, len);
                // When an address answers more than once, the first reply is kept and later ones
                // are dropped.
                if (!result.ContainsKey(ipString))
                {
                    result.Add(ipString, data_rec);
                }
            }
            return result;
        }

        internal bool CanRaiseEvents
        {
            // CompareExchange with 0 and 0 never changes the field and serves as an atomic read.
            // The getter is private, and only the polling handler reads it.
            private get { return 0L == Interlocked.CompareExchange(ref canRaiseEvents, 0L, 0L); }
            // Assigning false stores 1, which makes HostStatusPolling_OnHostStatusRefreshed return
            // before doing anything.
            set { Interlocked.Exchange(ref canRaiseEvents, (!value) ? 1L : 0L); }
        }

        #region ICancellableInsideAsyncOperation

        Func<bool> ICancellableInsideAsyncOperation.CurrentCancelFunc { get; set; }

        #endregion

        #region IReportableInsideAsyncOperation

        /// <summary>
        /// ConvertToLmRootFile reports its progress through this interface at 10, 90 and 100.
        /// </summary>
        Action<ProgressChangedEventArgs> IReportableInsideAsyncOperation.CurrentReportProgressAction { get; set; }

        #endregion

        /// <summary>
        /// Overridden ToString().
        /// </summary>
        public override string ToString()
        {
            // Returns FullName as it currently stands, which BeginSession may have replaced with
            // the device-reported name.
            return FullName;
        }

        /// <summary>
        ///  Begin session with marking device.
        /// </summary>
        /// @exception Need to set LmComm's session directory by LmWin.Authentication.(refer SessionDirectoryRegistry class.)
        /// @exception LmComm Connection error.
        public void BeginSession()
        {
            LogWriter.Write();
            // A non-null FOperator marks an open session, so calling BeginSession a second time is
            // a no-op.
            if (FOperator != null)
            {
                // already began
                return;
            }

            // CreateNaviCommands disposes any earlier channel. Every helper created below shares
            // this one instance.
            var commands = CreateNaviCommands();

            _statusPolling = new HostStatusPolling(commands, UnconnectedStatus);
            // The same handler is removed in EndSession using an equal delegate (same target and
            // method), so unsubscribing works even though a new delegate object is created there.
            _statusPolling.HostStatusRefreshed += new HostStatusRefreshedEventHandler(HostStatusPolling_OnHostStatusRefreshed);
            ConnectionManager = new ConnectionManager(commands);

            FOperator = new FileOperatorImpl(commands);
            OperationManager = new MarkingOperationManager(commands);
            IOChenkTestManager = new IOCheckTestManager(commands);

            _authFileManager = new AuthFileManager();
            EnvironmentManager = new EnvironmentSettingManager(commands, _authFileManager);

            CameraManager = new CameraManager();
            CommonFlyingSettingReader = new CommonFlyingSettingReader(commands);
            CommonFlyingSettingWriter = new CommonFlyingSettingWriter(commands, OperationManager);

            // Only connecting, starting polling and reading the name are guarded. On failure,
            // EndSession clears every helper and disposes the channel before the exception is
            // rethrown, which leaves FOperator null so a later BeginSession can try again.
            try
            {
                ConnectionManager.Connect(ConnectionMethod, IgnoreVersion);
                _statusPolling.Enter();

                // When the device reports its full name, that name replaces the one given to the
                // constructor.
                if (commands.LmpdName(out var lmpdName))
                {
                    FullName = lmpdName;
                }
            }
            catch
            {
                EndSession();
                throw;
            }

            // The FileManager is created only after the connection succeeds. Exceptions from this
            // point on are not caught here, so FOperator stays set and a later BeginSession
            // returns early.
            FileManager = new FileManager(FOperator);

            // The auth file manager is initialized with the new FileManager before the file
            // manager enters.
            _authFileManager.Initialize(FileManager);
            // RetryByRootFileCreate is used once: it is passed to Enter and then cleared, so the
            // next session does not rebuild the root file unless the flag is set again.
            FileManager.Enter(this.RetryByRootFileCreate, null);
            this.RetryByRootFileCreate = false;

            var provider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();
            // When no provider is registered, each flag becomes false through GetValueOrDefault.
            var isMfgMode = (provider?.IsManufactureMode).GetValueOrDefault();
            var isSvcMode = (provider?.IsServiceMode).GetValueOrDefault();
            var isDevMode = (provider?.IsDevelopmentMode).GetValueOrDefault();
            if (isMfgMode || isSvcMode || isDevMode)
            {
                // Power monitor checking is switched on only in manufacture, service or
                // development mode; otherwise the device setting is left as it is.
                OperationManager.SetPowerMonitorCheckEnabled(true);
            }
        }

        internal SystemReserveSetting GetSystemReserveSetting(EnvironmentSetting parent)
        {
            // Throws instead of returning null, so callers can tell "no session" apart from an
            // empty setting.
            if (EnvironmentManager == null)
            {
                throw new InvalidOperationException("EnvironmentManager is NULL.");
            }

            return EnvironmentManager.GetSystemReserveSetting(parent);
        }

        internal EnvironmentSetting GetOrFailEnvironmentSetting(IFunctionLimitChecker funcLimChecker, bool replaceCheckerSysReserve)
        {
            // Refreshes the setting from the device before reading it. EnvironmentManager is used
            // without a null check, so an open session is required.
            EnvironmentManager.RefreshEnvironmentSetting(funcLimChecker, replaceCheckerSysReserve); // Free set.

            var setting = EnvironmentManager.UserEnvironment;
            if (setting == null)
            {
                // A missing setting after the refresh is reported as a not-responding warning.
                ThrowNotRespondingWarning();
            }

            // Syncs the name without raising InnerMarkerNameChanged.
            SyncMarkerName(setting, false); // for new connection
            return setting;
        }

        /// <summary>
        /// End session with the marking device.
        /// </summary>
        /// @exception LmComm Connection error.
        public void EndSession()
        {
            // Also called from BeginSession's catch, so it has to cope with a partly built
            // session. Each helper is either null-checked or simply cleared.
            LogWriter.Write();

            if (_statusPolling != null)
            {
                // The handler is detached before Exit, so refreshes raised while polling stops no
                // longer reach this object.
                _statusPolling.HostStatusRefreshed -= new HostStatusRefreshedEventHandler(HostStatusPolling_OnHostStatusRefreshed);
                _statusPolling.Exit();
                _statusPolling = null;
            }

            ConnectionManager = null;
            OperationManager = null;
            IOChenkTestManager = null;

            if (FileManager != null)
            {
                FileManager.Dispose();
                FileManager = null;
            }

            if (EnvironmentManager != null)
            {
                EnvironmentManager.Dispose();
                EnvironmentManager = null;
            }

            _authFileManager = null;
            CommonFlyingSettingReader = null;
            CommonFlyingSettingWriter = null;

            if (CameraManager != null)
            {
                CameraManager.EndSession(true);
                CameraManager = null;
            }

            FOperator = null;

            // Once no device is attached, InnerClock goes back to the computer's date.
            InnerClock.ToUseComputerDate();

            // The shared channel is disposed last, after every helper that used it has been
            // dropped.
            AbandonNaviCommands();
        }

        private INaviCommands CreateNaviCommands()
        {
            // Any earlier channel is disposed before it is replaced, so this object owns at most
            // one live channel.
            if (_commands != null)
            {
                _commands.Dispose();
            }
            _commands = new NaviCommands(new Commands());
            return _commands;
        }

        private void AbandonNaviCommands()
        {
            if (_commands != null)
            {
                _commands.Dispose();
            }

            // Clearing the field after disposal keeps a later AbandonNaviCommands or
            // CreateNaviCommands from disposing the same channel again.
            _commands = null;
        }

        /// <summary>
        /// Null outside a session. Status and GetHostStatusDockedNumber fall back to other values
        /// when it is null.
        /// </summary>
        private HostStatusPolling _statusPolling = null;
        /// <summary>
        /// Owned by this object and disposed whenever it is replaced or abandoned.
        /// </summary>
        private INaviCommands _commands = null;

        #region Connection process

        /// <summary>
        /// Try to take marker information from this connection object.
        /// </summary>
        public bool TryTakeMarkerInfo()
        {
            // Returns false while a session is open, so no preview runs next to a live connection.
            if (ConnectionManager != null)
            {
                return false;
            }

            // The preview uses its own short-lived channel, which the using block disposes.
            using (var commands = new NaviCommands(new Commands()))
            {
                return TryTakeMarkerInfoCore(commands);
            }
        }

        private bool TryTakeMarkerInfoCore(INaviCommands commands)
        {
            var method = this.ConnectionMethod;
            // With no ConnectionMethod, or when Peek returns null, the method returns false and
            // leaves every property unchanged.
            var peekedInfo = method?.Peek(commands);
            if (peekedInfo == null)
            {
                return false;
            }
            
            // On success FullName, MarkerName and UnconnectedStatus are overwritten, so Status
            // shows the preview status until a session starts.
            this.FullName = peekedInfo.Value.lmpdName;
            this.MarkerName = peekedInfo.Value.markerName;
            this.UnconnectedStatus = HostStatusInterpreter.InterpretPreviewStatus(peekedInfo.Value.linkStatus, peekedInfo.Value.args, peekedInfo.Value.exSupported, peekedInfo.Value.cxLink);
            return true;
        }

        #endregion

        #region workgroup

        /// <summary>
        /// Convert LmFileInfo to FileInfo.
        /// </summary>
        /// <param name="lmFileInfo">Target LmFileInfo.</param>
        /// <returns>Converted FileInfo(if not having information,return null).</returns>
        public FileInfo ConvertToCachedFileInfo(LmFileInfo lmFileInfo)
        {
            // Looks for the cached copy of a device file in the communicate directory. Returns
            // null when the argument is null or no cached file exists. As a side effect,
            // SyncDirPath is refreshed.
            FileInfo fileInfo = null;
            if (lmFileInfo == null)
            {
                return fileInfo;
            }

            SyncDirPath = GetCommunicateTempDirPath();
            var fileName = WorkgroupSynchronizer.GetWinFileName(lmFileInfo);
            var path = Path.Combine(SyncDirPath, fileName);
            if (File.Exists(path))
            {
                fileInfo = new FileInfo(path);
            }

            return fileInfo;
        }

        #endregion

        #region print file

        private string GetCommunicateTempDirPath()
        {
            // The directory is keyed by the main serial from the loaded environment. When no
            // environment is loaded, an empty string is passed instead.
            var env = UserEnvironment;
            var isMainSerial = string.Empty;
            if (env?.SystemInfoSetting != null)
            {
                isMainSerial = env.SystemInfoSetting.MainSerial;
            }

            return SystemDirectory.PrepareCommDirectory(isMainSerial);
        }

        /// <summary>
        /// Gets list of LmFileInfo for file location.
        /// </summary>
        public IEnumerable<LmFileInfo> GetFileList()
        {
            LogWriter.Write();
            // Returns the file manager's copied list, or an empty sequence when no session is
            // open, so callers never receive null.
            var allFiles = FileManager?.CopyFiles();
            return allFiles ?? Enumerable.Empty<LmFileInfo>();
        }

        /// <summary>
        /// Gets list of LmFileInfo for font location.
        /// </summary>
        /// <returns>list of font slot numbers and font file information (empty if not available)</returns>
        public IList<KeyValuePair<int, LmFileInfo>> GetFontList()
        {
            LogWriter.Write();
            // Flattens the device root's font dictionary into slot and file pairs. When there is
            // no root or no font information, an empty list is returned instead of null.
            var root = GetRootFile();
            IList<KeyValuePair<int, LmFileInfo>> result;
            if (root == null)
            {
                result = null;
            }
            else
            {
                var dic = root.GetAllFontFileInfo();
                result = dic?.ToList();
            }

            if (result == null)
            {
                result = new List<KeyValuePair<int, LmFileInfo>>();
            }

            return result;
        }

        /// <summary>
        /// Gets enumerable of LmFileInfo to mark.
        /// </summary>
        /// <returns>enumerable of LmFileInfo to mark</returns>
        public IEnumerable<LmFileInfo> GetAllMarkingFileList()
        {
            LogWriter.Write();
            // Filters down to marking files and materializes the result with ToArray, so the
            // returned sequence does not query the file manager again.
            return GetFileList().FindAllMarkFileInfo().ToArray();
        }

        /// <summary>
        /// Gets LmFileInfo of saved AltpFileInfo.
        /// 
        /// ※Tips：AltpFileInfo is%GUI only light shuters open setting file.
        /// </summary>
        /// <returns>LmFileInfo of AltpFileInfo</returns>
        public LmAltpInfo GetAltpFileInfo()
        {
            LogWriter.Write();
            if (EnvironmentManager != null)
            {
                var funcLimChecker = FunctionLimitChecker.Current;
                // Returns null when no session is open.
                return EnvironmentManager.RetrieveAltpFileInfo(funcLimChecker);
            }

            return null;
        }

        /// <summary>
        /// Gets saved AltpFile.
        /// 
        /// ※Tips：AltpFileInfo is%GUI only light shuters open setting file.
        /// </summary>
        /// <returns>Acquired AltpFile</returns>
        public ResourceFile GetAltpFile(string workingDir)
        {
            LogWriter.Write();
            if (EnvironmentManager != null)
            {
                var funcLimChecker = FunctionLimitChecker.Current;
                // Returns null at the first step that fails: no info, or a failed download. The
                // downloaded file stays in workingDir for the caller to use and remove.
                var altpInfo = EnvironmentManager.RetrieveAltpFileInfo(funcLimChecker);
                
                if (altpInfo == null)
                {
                    return null;
                }

                var altpFilePath = Path.Combine(workingDir, altpInfo.Filename);
                
                if (!EnvironmentManager.RetrieveAltpFile(altpFilePath, altpInfo, funcLimChecker))
                {
                    return null;
                }

                var type = LmFileType.AlSettingFile.ToString();
                
                // The file is wrapped as a resource of type AlSettingFile with no parent root.
                return new ResourceFile(altpFilePath, (RootFile)null, type, string.Empty);
            }

            return null;
        }

        #endregion

        #region write calibration item

        public void WriteFaybUnitCalibrationItem(FaybUnitCalibrationItem item, EnvironmentSetting target)
        {
            LogWriter.Write();

            // Does nothing when target is null. Without a session, only the in-memory target is
            // changed and nothing is sent.
            var sysRes = target?.SystemReserveSetting;
            if (target != null)
            {
                item.SetToSystemReserveSetting(sysRes);    // Free set.

                if (EnvironmentManager != null)
                {
                    // Only these eight addresses are passed to WriteSpecificSystemReserveSetting
                    // together with the updated setting.
                    var changeAddrs = new ConfigAddr[]
                    {
                         ConfigAddr.l_henni_info_y_offset_unit_at_led_width_320
                       , ConfigAddr.l_henni_info_x_offset_unit_at_led_width_400
                       , ConfigAddr.l_henni_info_x_max_limit_unit_at_led_width_400
                       , ConfigAddr.l_henni_info_x_min_limit_unit_at_led_width_400
                       , ConfigAddr.l_accuracy_adjust_info_unit_shift_0
                       , ConfigAddr.l_accuracy_adjust_info_unit_smoothing_lower
                       , ConfigAddr.l_accuracy_adjust_info_unit_teach_ga_lim
                       , ConfigAddr.l_accuracy_adjust_info_unit_end_ga_lim
                    };
                    EnvironmentManager.WriteSpecificSystemReserveSetting(sysRes, changeAddrs);
                }
            }
        }

        #endregion

        #region file operations

        /// <summary>
        /// Rename fileinfo and file.
        /// </summary>
        /// <param name="targetFileNo">File no which you want to rename.</param>
        /// <param name="newName">A new name.</param>
        public LmFileInfo RenameMarkingFile(int targetFileNo, string newName)
        {
            LogWriter.Write();
            // Returns null when no session is open.
            return FileManager?.RenameMarkingFile(targetFileNo, newName);
        }
        void IDestinationHost.RemoveMarkingFiles(IEnumerable<LmFileInfo> removingInfoList)
        {
            LogWriter.Write();

            // Only marking-file entries are removed; when none are present, the method returns
            // before taking the lock.
            var fileList = removingInfoList.FindAllMarkFileInfo().ToArray();

            var cnt = fileList.Count();

            if (0 >= cnt)
            {
                return;
            }

            if (FileManager != null)
            {
                // The lock is held across all deletes, the commit and the cache update, so other
                // holders of the same lock never see a half-applied removal.
                using (FileManager.ReadWriteLock.Wait())
                {
                    var removeList = new List<LmFileInfo>();
                    foreach (var pair in fileList)
                    {
                        var fileNo = pair.Fileno;

                        // Each file's entry is removed from the reference list before the device
                        // delete. If DeleteFile throws, that entry is already gone and Commit is
                        // never reached.
                        GetReferenceResourceList().Remove(fileNo);
                        {
                            FileManager.DeleteFile(fileNo);
                        }

                        removeList.Add(pair);
                    }

                    // All deletions are committed at once, and then the cached copies and the
                    // cached root file are updated.
                    FileManager.Commit();
                    DeleteCache(removeList.ToArray());
                }
            }
        }

        /// <summary>
        /// Delete alt file specified file number.
        /// </summary>
        /// <param name="removingInfoList">removing infomation list.</param>
        void IDestinationHost.RemoveResourceFiles(IEnumerable<LmFileInfo> removingInfoList)
        {
            LogWriter.Write();
            // A null list is ignored here, so the Any call below never sees null.
            if (removingInfoList == null)
            {
                return;
            }

            // The AL setting file is removed through the environment manager rather than the file
            // manager, and its file number is not used.
            bool exsist = removingInfoList.Any(i => (i.FileType == LmFileType.AlSettingFile));
            if (exsist && EnvironmentManager != null && EnvironmentManager != null)
            {
                var funcLimChecker = FunctionLimitChecker.Current;
                EnvironmentManager.DeleteAltpFile(funcLimChecker);

                if (_statusPolling != null)
                {
                    // Once the AL setting file is deleted, the locally tracked marking status is
                    // reset to Idle.
                    _statusPolling.SetMarkingStatus(MarkingStatus.Idle);
                }
            }

            if (FileManager != null)
            {
                using (FileManager.ReadWriteLock.Wait())
                {
                    var deletedFiles = new List<LmFileInfo>();
                    foreach (var info in removingInfoList)
                    {
                        var file_type = info.FileType;
                        // Only the five binary types listed below are deleted here; entries of any
                        // other type are skipped.
                        switch (file_type)
                        {
                            case LmFileType.TYPE_BIN_FINDER_PARAM:
                            case LmFileType.TYPE_BIN_FINDER_CAMERA_CALIB_DATA:
                            case LmFileType.TYPE_BIN_UNIT_CALIB_DATA:
                            case LmFileType.TYPE_BIN_AUTO_FOCUS_SIGNAL_DETECTION_LEVEL:
                            case LmFileType.TYPE_BIN_THREE_DIMENSIONAL_CARIB_SETTING:
                                {
                                    FileManager.DeleteFile(info.Fileno);
                                    deletedFiles.Add(info);
                                    break;
                                }
                        }
                    }

                    // Commit and cache update run only when at least one file was deleted.
                    if (0 < deletedFiles.Count())
                    {
                        FileManager.Commit();
                        DeleteCache(deletedFiles.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Adds marking file to file location.
        /// </summary>
        /// <param name="sourceItem">marking file to add</param>
        public LmFileInfo AddFile(MarkingFile sourceItem)
        {
            LogWriter.Write();
            // The public path never writes counter current values and never sends the common file,
            // so the file is detached from its root below.
            return AddFile(sourceItem, false, false);
        }

        /// <summary>
        /// Writes the file to a temp file, sends it, commits, and re-reads its device info; the
        /// cache is then updated from the temp file. Returns null when the source is null, when no
        /// session is open, or when the device list lacks the file afterwards.
        /// </summary>
        private LmFileInfo AddFile(MarkingFile sourceItem, bool updateCounterCurrentValue, bool updateCommon)
        {
            LmFileInfo info = null;
            if (sourceItem == null)
            {
                return info;
            }

            if (!updateCommon)
            {
                // Without a common update, the file is detached from its parent RootFile.
                // SaveMarkingFile passes updateCommon true to keep the parent so its common file
                // is sent too.
                sourceItem.SetParent(null);
            }

            // The saved flag and the script update are applied before the session check, so they
            // change the item even when nothing is sent.
            sourceItem.IsAlreadySavedInMarker = true;
            ScriptHelper.UpdateScript(sourceItem);

            if (FileManager == null)
            {
                return info;
            }

            // Each call gets its own working directory. The finally block removes it along with
            // both temp files.
            var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.SendFile);
            var fileName = string.Empty;
            var commonFileName = string.Empty;
            try
            {
                fileName = CreateTempFile(sourceItem, workingDir);

                // Resetting first means the counter settings registered come only from this file.
                FileManager.ResetCounterList();
                FileManager.UpdateCounterSetting(sourceItem, updateCounterCurrentValue, false);

                RootFile root = null;
                // The reference resource list records the file only when this marker is the shared
                // MarkingDataManager's host and that manager has a root.
                if (this == CommonFeatures.MarkingDataManager.Host)
                {
                    root = CommonFeatures.MarkingDataManager.MyRoot;
                    if (root != null)
                    {
                        GetReferenceResourceList().Set(sourceItem);
                    }
                }

                using (FileManager.ReadWriteLock.Wait())
                {
                    if (updateCommon)
                    {
                        // The common file is sent only when the item still has a RootFile parent
                        // and the device root is loaded; otherwise only the marking file goes.
                        var rootFile = sourceItem.GetParent<RootFile>();
                        if (rootFile != null)
                        {
                            var lmRoot = GetRootFile();
                            if (lmRoot != null)
                            {
                                // The temp common file is named by its file number, which matches
                                // the name the cache and ConvertToRootFile use.
                                commonFileName = Path.Combine(workingDir, (LmFileSpec.COMMONSETTING_FILENO).ToString());
                                if (!string.IsNullOrEmpty(commonFileName))
                                {
                                    var writer = new CommonFileWriter();

                                    writer.Write(rootFile, commonFileName);

                                    // The last argument links the settings entry to the source
                                    // root's own file number.
                                    var fileInfo = new LmFileInfo(
                                         LmFileSpec.COMMONSETTING_FILENO
                                       , LmFileType.CommonFile
                                       , LmFileSpec.COMMONSETTING_FILENAME
                                       , rootFile.FileInfo.DateModified
                                       , rootFile.FileInfo.Fileno);

                                    // The device root gets its new settings entry before the
                                    // common file is sent, and both happen before the marking file
                                    // below.
                                    lmRoot.Settings = fileInfo;
                                    FileManager.UpdateRootFile(lmRoot);
                                    FileManager.SendFile(commonFileName, LmFileSpec.COMMONSETTING_FILENAME, LmFileSpec.COMMONSETTING_FILENO, LmFileType.CommonFile, null);
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // The file is sent under its own name and number and then committed, and
                        // only afterwards is the version stamped with the current format.
                        FileManager.SendFile(fileName, sourceItem.FileInfo.Filename, sourceItem.FileInfo.Fileno, LmFileType.MarkingFile, sourceItem.DateModified);
                        FileManager.Commit();

                        sourceItem.Version = MarkFileSpec.FILE_VERSION.ToString();

                        // The file list is read again after the commit; when the number is
                        // missing, the cache is left alone and null is returned.
                        info = FileManager.CopyFiles().FindByFileNo(sourceItem.FileInfo.Fileno);
                        if (info != null)
                        {
                            UpdateCache(info, fileName);
                        }
                        return info;
                    }
                }
            }
            finally
            {
                // Cleanup runs whether sending succeeded or threw. commonFileName stays empty when
                // no common file was written.
                WinFileSystemHelper.DeleteFile(fileName);
                WinFileSystemHelper.DeleteFile(commonFileName);
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }

            return info;
        }

        /// <summary>
        /// Adds resource file to file location.
        /// </summary>
        /// <param name="sourceItem">resource file to add</param>
        public LmFileInfo AddFile(ResourceFile sourceItem)
        {
            // Copies the resource into a temp file and routes it by type. An AL setting goes
            // through the environment manager; anything else is sent through the file manager
            // under its lock, with fonts first replacing whatever occupies their slot. The device
            // info found afterwards is cached and returned, or null when the source is null or the
            // info cannot be found.
            LogWriter.Write();
            LmFileInfo info = null;
            if (sourceItem == null)
            {
                return info;
            }

            var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.SendFile);
            var fileName = Path.Combine(workingDir, sourceItem.InnerFileInfo.Filename);
            try
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    // Any leftover file with the same name is removed first, so the copy with
                    // overwrite set to false starts from a clean path.
                    WinFileSystemHelper.DeleteFile(fileName);
                    WinFileSystemHelper.Copy(sourceItem.InnerFilepath, fileName, false);
                }

                if (sourceItem.Type == ResourceType.AlSetting)
                {
                    if (this.EnvironmentManager != null)
                    {
                        var flc = FunctionLimitChecker.Current;
                        // This lookup runs before the write and again after it; only the second
                        // result is kept as the returned info.
                        this.EnvironmentManager.RetrieveAltpFileInfo(flc);

                        if (!this.EnvironmentManager.WriteAltpFile(fileName, flc))
                        {
                            // A failed AL setting write throws E2203 with Error severity, unlike
                            // the warnings used by most device calls.
                            throw new LaserMarkerException("E2203", LaserMarkerException.ErrorType.Error);
                        }

                        if (_statusPolling != null)
                        {
                            _statusPolling.SetMarkingStatus(MarkingStatus.Idle);
                        }

                        info = this.EnvironmentManager.RetrieveAltpFileInfo(flc);
                    }
                }
                else if (FileManager != null)
                {
                    using (FileManager.ReadWriteLock.Wait())
                    {
                        if (sourceItem.Type == ResourceType.Font)
                        {
                            var root = GetRootFile();
                            if (root != null)
                            {
                                // The resource key is turned into a font slot number. Every file
                                // already in that slot is deleted before the new name is
                                // registered there, so a slot holds one font after this call.
                                int fontSlotNo = FontSlot.ConvertToSlotNumber(sourceItem.Key);

                                var removedFileList = root.FindAllFontFileInfoBySlotNo(fontSlotNo).ToList();
                                foreach (var fileInfo in removedFileList)
                                {
                                    FileManager.DeleteFile(fileInfo.Fileno);
                                }

                                root.AddToFonts(fontSlotNo, sourceItem.InnerFileInfo.Filename);
                                FileManager.UpdateRootFile(root);
                            }
                        }

                        // Sent with number -1 and no target name, so the lookup below searches by
                        // filename instead of number.
                        FileManager.SendFile(fileName, null, -1, sourceItem.InnerFileInfo.FileType, sourceItem.DateModified);
                        FileManager.Commit();
                    }

                    // The lookup runs after the lock is released and only when the file-manager
                    // branch was taken.
                    info = FileManager.CopyFiles().FindByFileName(sourceItem.InnerFileInfo.Filename);
                }

                if ((info != null))
                {
                    this.UpdateCache(info, fileName);
                }
            }
            finally
            {
                WinFileSystemHelper.DeleteFile(fileName);
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }

            return info;
        }

        /// <summary>
        /// Gets available counter numbers.
        /// </summary>
        public uint GetAvailableCountNum()
        {
            LogWriter.Write();
            if (FileManager != null)
            {
                uint used, max;
                FileManager.GetCountUsed(out used, out max);

                // For example, a maximum of 100 and 30 used returns 70. Without a session the
                // result is 0.
                return max - used;
            }

            return 0;
        }

        /// <summary>
        /// Gets used counter numbers.
        /// </summary>
        /// <param name="fileNo">file number</param>
        public uint GetUsedCountNum(int fileNo)
        {
            LogWriter.Write();
            var used = 0U;
            if (FileManager != null)
            {
                // Without a session, 0 is returned.
                FileManager.GetInvCountUsed(fileNo, out used);
            }

            return used;
        }

        public bool IsCounterValueChanged(MarkingFile file)
        {
            // Returns false without a session.
            return FileManager?.IsCounterValueChanged(file) ?? false;
        }

        #endregion

        #region marking operations

        /// <summary>
        /// Selects marking file to use.
        /// </summary>
        /// <param name="fileNo">file number</param>
        public void SelectFile(int fileNo)
        {
            LogWriter.Write();

            if (OperationManager != null)
            {
                // A rejected selection throws E1000 with Error severity and the file number as its
                // argument. Without a session the call does nothing.
                if (!OperationManager.SelectFile(fileNo))
                {
                    throw new LaserMarkerException("E1000", LaserMarkerException.ErrorType.Error, fileNo.ToString());
                }
            }
        }

        /// <summary>
        /// Gets  file number marking file selected item.
        /// </summary>
        public int GetSelectedFileNumber()
        {
            LogWriter.Write();

            // Returns 0 when no session is open.
            var no = 0;
            if (OperationManager != null)
            {
                no = OperationManager.GetSelectedFileNumber();
            }

            return no;
        }

        /// <summary>
        /// Gets the common setting file of laser marker.
        /// </summary>
        /// <returns>the common setting file</returns>
        public RootFile GetCommonSettings(bool fromTempFile)
        {
            LogWriter.Write();
            if (OperationManager == null)
            {
                return null;
            }

            // An empty RootFile stamped with the current time; the reader fills it from the
            // downloaded common file.
            var common = new RootFile(DateTime.Now, string.Empty);
            var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ReadFile);
            var fileName = string.Empty;
            try
            {
                fileName = Path.Combine(workingDir, LmFileSpec.COMMONSETTING_FILENAME);
              
                // When fromTempFile is true, the operation manager's temporary common file is
                // used; otherwise the stored common file is fetched by its fixed number. Either
                // failure returns null, and the finally block still cleans up.
                if (fromTempFile)
                {
                    if (!OperationManager.GetTempCommonFile(fileName))
                    {
                        return null;
                    }
                }
                else
                {
                    var fileInfo = GetFileInfo(LmFileSpec.COMMONSETTING_FILENO);
                    // Uses FileManager without a null check and relies on BeginSession having set
                    // it together with OperationManager.
                    if (!FileManager.RetrieveFile(fileName, fileInfo))
                    {
                        return null;
                    }
                }
                
                var reader = new CommonFileReader();

                reader.Read(common, fileName);

                return common;
            }
            finally
            {
                WinFileSystemHelper.DeleteFile(fileName);
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }
        }

        /// <summary>
        /// Gets the marking file selected.
        /// </summary>
        /// <returns>selected marking file</returns>
        public MarkingFile GetFileToMark()
        {
            LogWriter.Write();
            if (OperationManager == null)
            {
                return null;
            }
            var fileno = OperationManager.GetSelectedFileNumber();

            var original = GetFileInfo(fileno);

            // The name comes from the device first. If that fails, the stored file's name is used,
            // and the default name only when no stored info exists.
            if (!OperationManager.GetFileName(out var fileName))
            {
                fileName = Constants.Default.DefaultFileName;
                if (original != null)
                {
                    fileName = original.Filename;
                }
            }

            MarkingFile file = null;
            var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ReadFile);
            var tempPath = string.Empty;
            try
            {
                tempPath = Path.Combine(workingDir, fileno.ToString());
                // The selected file is downloaded into a temp path named by its number. A failed
                // download throws a warning; a missing file leaves the result null.
                if (!OperationManager.GetFileToMark(tempPath))
                {
                    ThrowNotRespondingWarning();
                }
                
                var reader = new MarkFileReader();
                if (!string.IsNullOrEmpty(tempPath) && File.Exists(tempPath))
                {
                    file = reader.Read(tempPath);
                }

                if (file != null)
                {
                    // Name and number are forced to the device's values, and size and date come
                    // from the stored info when it is known.
                    file.FileInfo.Filename = fileName;
                    file.FileInfo.Fileno = fileno;

                    if (original != null)
                    {
                        file.FileInfo.FileSize = original.FileSize;
                        file.FileInfo.DateModified = original.DateModified;
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                WinFileSystemHelper.DeleteFile(tempPath);
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }
            return file;
        }

        #region marking action

        /// <summary>
        /// Execute marking with test=> marking is executing infinate loop.
        /// </summary>
        /// <param name="target">target file</param><param name="mode">fly mode</param><param name="direction">fly direction</param><param name="delay">delay time</param><param name="displacement">displacement value</param>
        public void TestMarking(MarkingFile target, bool isFileToMark, FlyingModeOptions mode, FlyingDirectionOptions direction, int delay, int displacement)
        {
            LogWriter.Write();
            // The file is written before any check, so it is sent even when the test itself is
            // skipped for a null target or missing offset.
            WriteMarkingFile(target, isFileToMark);

            if (OperationManager != null && target != null && target.ExternalOffset != null)
            {
                // Counter values are collected before the parallel value is set and test marking
                // starts; any failed step throws a warning and stops the sequence.
                var counter = CollectCounterValues(target);
                
                if (!OperationManager.RootParallel(target.ExternalOffset.ParallelValue))
                {
                    ThrowNotRespondingWarning();
                }
                
                // For example, a displacement of 150 for a file whose auto focus is Unused is sent
                // as 0.
                displacement = this.EnableAutoFocus(target) ? displacement : 0;

                if (!OperationManager.TestStart(mode, direction, delay, counter, displacement))
                {
                    ThrowNotRespondingWarning();
                }
            }

            if (_statusPolling != null)
            {
                // The local status becomes TestMarking whenever polling exists, even if no test
                // command was sent.
                _statusPolling.SetMarkingStatus(MarkingStatus.TestMarking);
            }
        }

        private bool EnableAutoFocus(MarkingFile file)
        {
            // A null file counts as having no auto focus.
            return (file != null) && (AutoFocusType.Unused != file.General.GetAutoFocus());
        }

        /// <summary>
        /// Cancel test marking action.
        /// </summary>
        public void TestCancel()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.TestCancel())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Execute point Irradation.
        /// </summary>
        /// <param name="laserPower">laser power</param><param name="laserPulse">laser pulse</param><param name="seconds">time of marking</param><param name="applySystemOffsetPower">apply 100% laser support function</param>
        public void DoPointIrradation(int laserPower, int laserPulse, int seconds, bool applySystemOffsetPower, int laserPulseWidth)
        {
            LogWriter.Write();

            if (OperationManager != null)
            {
                // The offset-power request is dropped when the function limit does not support
                // changing it.
                if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.E_IrradiationChangeableOffsetPower))
                {
                    applySystemOffsetPower = false;
                }

                // Parameters must be set before the spot starts. If the set fails, the warning is
                // thrown and SpotStart is never called.
                if (!OperationManager.SpotParamSet(laserPower, laserPulse, seconds, applySystemOffsetPower, laserPulseWidth))
                {
                    ThrowNotRespondingWarning();
                }
                if (!OperationManager.SpotStart())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void GetSpotParam(out int laserPower, out int laserPulse, out int seconds, out bool applySystemOffsetPower, out int laserPulseWidth)
        {
            // The five slots hold the flag, power, pulse, seconds and pulse width, in that order.
            // Without a session all outputs come back 0 and the flag comes back false.
            uint[] param = new uint[5];

            if (OperationManager != null)
            {
                if (!OperationManager.SpotParamGet(param))
                {
                    ThrowNotRespondingWarning();
                }
            }

            // Any nonzero value in the first slot becomes true.
            applySystemOffsetPower = Convert.ToBoolean((int)param[0]);
            laserPower = (int)param[1];
            laserPulse = (int)param[2];
            seconds = (int)param[3];
            laserPulseWidth = (int)param[4];
        }

        /// <summary>
        /// Stop point irradiation.
        /// </summary>
        public void StopPointIrradation()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.SpotStop())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Stop marking.
        /// </summary>
        public void StopMarking()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.StopMarking())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Start marking.
        /// </summary>
        public void StartMarking()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.StartMarking())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Input RunTrig.
        /// </summary>
        public void InputRunTrig()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.InputRunTrig())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Execute emergency stop.
        /// </summary>
        public void EmergencyStop()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.EmergencyStop())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Execute emergency reset.
        /// </summary>
        public void EmergencyReset()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.EmergencyReset())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void AlarmReset()
        {
            LogWriter.Write();
            // Returns at once when the connection is dead, so resetting after a disconnect throws
            // nothing.
            if (!Status.IsConnectionAlive())
            {
                return;
            }

            if (OperationManager != null)
            {
                if (Status.IsAbortStatus && (this.DetectedErrorValue == 404 /* Emergency */))
                {
                    // An emergency reset is sent first only for an abort status combined with the
                    // tracked value 404; the alarm reset follows either way.
                    EmergencyReset();
                }

                if (!OperationManager.AlarmReset())
                {
                    ThrowNotRespondingWarning();
                }

                // Clearing the tracked error makes the next polled error count as a NewError in
                // HostErrorCheck.
                DetectedErrorType = LaserMarkerException.ErrorType.None;
                DetectedErrorValue = 0;
            }
        }

        /// <summary>
        /// Send remote key input.
        /// </summary>
        /// <param name="pressed">pressed state</param>
        public void RemoteLm(int pressed)
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.RemoteLm(pressed))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Send remote suppress key input (main version 1.2.0 or later).
        /// </summary>
        /// <param name="pressed">pressed state</param>
        public void RemoteSurpless(uint pressed)
        {
            LogWriter.Write();

            var mainVersion = UserEnvironment?.SystemInfoSetting?.MainVersion ?? string.Empty;
            // Requires main version 1.2.0 or later. For example, 1.2.0 compares Equal and 1.3.0
            // compares New, and both are sent; 1.1.9 falls to the default case and throws E606 as
            // a warning. The check runs before the session check.
            var compared = ComponentVersionComparer.Compare(ComponentVersion.Parse(mainVersion), new ComponentVersion(1u, 2u, 0u));
            switch (compared)
            {
                case VersionCompareResult.Equal:
                case VersionCompareResult.New:
                    if (OperationManager != null)
                    {
                        if (!OperationManager.RemoteSurpless(pressed))
                        {
                            ThrowNotRespondingWarning();
                        }
                    }
                    break;
                default:
                    throw new LaserMarkerException("E606", LaserMarkerException.ErrorType.Warning);
            }
        }

        /// <summary>
        /// Execute guide view.
        /// </summary>
        /// <param name="parameter">the guide view command parameter</param><param name="target">target file</param><param name="mode">fly mode</param><param name="direction">fly direction</param><param name="delay">delay time</param><param name="displacement">displacement value</param>
        public void GuideView(GuideViewCommandParameter parameter, bool isFileToMark, FlyingModeOptions mode, FlyingDirectionOptions direction, int delay, int displacement)
        {
            LogWriter.Write();

            // parameter must not be null; its parent file is written first and may be null.
            WriteMarkingFile(parameter.ParentFile, isFileToMark);

            if (OperationManager != null)
            {
                var counter = CollectCounterValues(parameter.ParentFile);

                // With no parent file, the parallel value is not sent and the counters stay all
                // zero.
                if (parameter.ParentFile != null && !OperationManager.RootParallel(parameter.ParentFile.ExternalOffset.ParallelValue))
                {
                    ThrowNotRespondingWarning();
                }

                displacement = EnableAutoFocus(parameter.ParentFile) ? displacement : 0;

                if (!OperationManager.GuideView(parameter, mode, direction, delay, counter, displacement))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Execute guide view for point irradiation.
        /// </summary>
        /// <param name="parameter">the guide view command parameter</param>
        public void GuideViewForPointIrradiation(GuideViewCommandParameter parameter)
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.GuideViewForPointIrradiation(parameter))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Stop1 guide view.
        /// </summary>
        public void StopGuideView()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.StopGuideView())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Set PicareaDrawConfigRunForever.
        /// </summary>
        /// <param name="enable">0...off, else...on</param>
        public void SetGuideConfigRunForever(int enable)
        {
            LogWriter.Write();

            if (OperationManager != null)
            {
                if (!OperationManager.SetGuideConfigRunForever(enable))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void GetGuideScanSpeed(out int scanSpeed, out int z_henni)
        {
            LogWriter.Write();

            // Outputs start at 0 so they are set even without a session.
            scanSpeed = 0;
            z_henni = 0;

            if (OperationManager != null)
            {
                if (!OperationManager.GetGuideScanSpeed(out scanSpeed, out z_henni))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Execute laser pointer by white paper.
        /// </summary>
        public void GuidePointer()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.GuidePointer())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Stop laser pointer by white paper.
        /// </summary>
        public void StopGuidePointer()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.StopGuidePointer())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Turn On/Off laser pump current.
        /// </summary>
        /// <param name="isPump">True to turn on or false to off</param>
        public void LaserPump(bool isPump)
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.LaserPump(isPump))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Start output simulation.
        /// </summary>
        public void BeginOutputSimulate()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.BeginOutputSimulate())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Stop output simulation.
        /// </summary>
        public void EndOutputSimulate()
        {
            LogWriter.Write();

            // Skipped when the connection is dead, so ending a simulation after a disconnect
            // throws nothing.
            if (!Status.IsConnectionAlive())
            {
                return;
            }

            if (OperationManager != null)
            {
                if (!OperationManager.EndOutputSimulate())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Apply for output simulation.
        /// </summary>
        /// <param name="info">the output simulate information</param>
        public void ApplyOutputSimulateValues(OutputSimulateInfo info)
        {
            LogWriter.Write();

            if (OperationManager != null)
            {
                if (!OperationManager.ApplyOutputSimulateValues(info))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Apply for power correction values.
        /// </summary>
        /// <param name="setting">the power correction setting</param>
        /// <param name="isApplyDefault">Whether is apply default</param>
        public void ApplyPowerCorrectionValues(PowerCorrectionSetting setting, bool isApplyDefault)
        {
            LogWriter.Write();

            if (EnvironmentManager != null)
            {
                EnvironmentManager.ApplyPowerCorrectionValues(setting, isApplyDefault);
            }

            if (_statusPolling != null)
            {
                // The local status is reset to Idle even when no session applied the values.
                _statusPolling.SetMarkingStatus(MarkingStatus.Idle);
            }
        }

        /// <summary>
        /// Apply for coordinate correction values.
        /// </summary>
        /// <param name="sysdata">the system reserve setting</param>
        public void ApplyCoordinateCorrectionValues(SystemReserveSetting sysdata)
        {
            LogWriter.Write();

            if (EnvironmentManager != null)
            {
                EnvironmentManager.ApplyCoordinateCorrectionValues(sysdata);
            }
        }

        /// <summary>
        /// Apply for axis transform values.
        /// </summary>
        /// <param name="setting">the axis transform setting</param>
        public void ApplyAxisTransformValues(AxisTransformSetting setting)
        {
            LogWriter.Write();
            if (EnvironmentManager != null)
            {
                if (!EnvironmentManager.SetAxisTransform(setting))
                {
                    ThrowNotRespondingWarning();
                    return;
                }
                // After the transform is written, the environment is refreshed so UserEnvironment
                // reflects it.
                RefreshEnvironmentSetting();
            }
        }

        public void ApplyMaintenanceInterval(MetricTypeEx type, uint interval)
        {
            // No null check: both maintenance methods need an open session.
            this.EnvironmentManager.ApplyMaintenanceInterval(type, interval);
        }

        public void ApplyMaintenanceNoticeEnabled(MetricTypeEx type, bool enabled)
        {
            this.EnvironmentManager.ApplyMaintenanceNoticeEnabled(type, enabled);
        }

        public void ClearErrorLog()
        {
            LogWriter.Write();
            // All log-clearing and maintenance calls return silently without a session, and a
            // rejected command becomes a warning.
            if (OperationManager == null)
            {
                return;
            }

            if (!OperationManager.ClearErrorLog())
            {
                ThrowNotRespondingWarning();
            }
        }

        public void ClearCommunicationLog()
        {
            LogWriter.Write();
            if (OperationManager == null)
            {
                return;
            }

            if (!OperationManager.ClearCommunicationLog())
            {
                ThrowNotRespondingWarning();
            }
        }

        public void ClearMaintenanceLog(MetricTypeEx type)
        {
            LogWriter.Write();
            if (OperationManager == null)
            {
                return;
            }

            if (!OperationManager.ClearMaintenanceLog(type))
            {
                ThrowNotRespondingWarning();
            }
        }

        public void CompleteMaintenance(MetricTypeEx type)
        {
            LogWriter.Write();
            if (OperationManager == null)
            {
                return;
            }

            if (!OperationManager.CompleteMaintenance(type))
            {
                ThrowNotRespondingWarning();
            }
        }

        public void ClearLaserPowerCheckLog()
        {
            LogWriter.Write();
            if (OperationManager == null)
            {
                return;
            }

            if (!OperationManager.ClearLaserPowerCheckLog())
            {
                ThrowNotRespondingWarning();
            }
        }

        public void MeasureMarkingTime(MarkingFile target, bool isFileToMark, FlyingModeOptions mode, FlyingDirectionOptions direction, int delay)
        {
            LogWriter.Write();
            // Same sequence as TestMarking, but no displacement is sent and the local status is
            // not changed.
            WriteMarkingFile(target, isFileToMark);

            if (OperationManager != null && target != null && target.ExternalOffset != null)
            {
                var counter = CollectCounterValues(target);

                if (!OperationManager.RootParallel(target.ExternalOffset.ParallelValue))
                {
                    ThrowNotRespondingWarning();
                }

                if (!OperationManager.MeasureMarkingTime(mode, direction, delay, counter))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void CancelMeasureMarkingTime()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.CancelMeasureMarkingTime())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public TRawMarkingTimeMeasurementResult GetMeasuredMarkingTime()
        {
            LogWriter.Write();
            // A default result is returned when no session is open.
            var result = new TRawMarkingTimeMeasurementResult();
            if (OperationManager != null)
            {
                if (!OperationManager.GetMeasuredMarkingTime(ref result))
                {
                    ThrowNotRespondingWarning();
                }
            }
            return result;
        }

        public void MeasurePower(int power)
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.MeasurePower(power))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void CancelMeasurePower()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.CancelMeasurePower())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public PowerMeasureResult GetMeasuredPower(out bool isCanceled, out bool isNeedChangeOscillator)
        {
            LogWriter.Write();

            RawPowerMeasureResult rawPowerMeasureResult = null;

            if (OperationManager != null)
            {
                if (!OperationManager.GetMeasuredPower(out rawPowerMeasureResult))
                {
                    ThrowNotRespondingWarning();
                }
            }

            // Without a session, no raw result exists: the call reports canceled with no
            // oscillator change, null powers and a detection level of 0.
            if (rawPowerMeasureResult == null)
            {
                isCanceled = true;
                isNeedChangeOscillator = false;
            }
            else
            {
                isCanceled = rawPowerMeasureResult.IsCanceled();
                isNeedChangeOscillator = rawPowerMeasureResult.NeedChangeOscillator();
            }

            var noCorPower = rawPowerMeasureResult?.GetNoCorrectionPower();
            var corPower = rawPowerMeasureResult?.GetCorrectionPower();
            var ratio = rawPowerMeasureResult?.GetPowerRatio();

            var detectLevel = rawPowerMeasureResult?.GetPowerDropDetectionLevel() ?? 0;
            return new PowerMeasureResult
            {
                NoCorrectionPower = noCorPower,
                CorrectionPower = corPower,
                PowerRatio = ratio,
                PowerDropDetectionLevel = detectLevel
            };
        }

        public int GetPowerCorrectionRatio()
        {
            LogWriter.Write();
            // Returns 0 when the connection is dead or no session is open, instead of throwing.
            if (!Status.IsConnectionAlive())
            {
                return 0;
            }

            var ratio = 0;
            if (OperationManager != null)
            {
                if (!OperationManager.GetPowerCorrectionRatio(out ratio))
                {
                    ThrowNotRespondingWarning();
                }
            }
            return ratio;
        }

        public void SetPowerCorrectionRatio(int ratio)
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.SetPowerCorrectionRatio(ratio))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void SetPowerDropDetectionLevel(int level)
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.SetPowerDropDetectionLevel(level))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public int GetPowerDropDetectionLevel()
        {
            LogWriter.Write();
            // Same early 0 as GetPowerCorrectionRatio when the connection is dead.
            if (!Status.IsConnectionAlive())
            {
                return 0;
            }

            var level = 0;
            if (OperationManager != null)
            {
                if (!OperationManager.GetPowerDropDetectionLevel(out level))
                {
                    ThrowNotRespondingWarning();
                }
            }
            return level;
        }

        public void StartPowerCorrection(int ratio)
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.StartPowerCorrection(ratio))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void StartAutoPowerCorrection()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.StartAutoPowerCorrection())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void CancelCorrectPower()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.CancelCorrectPower())
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public PowerCorrectionResult GetCorrectingPower()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                RawPowerCorrectionResult rawPowerCorrectionResult;
                // The warning throws, so the else branch runs only after a successful read.
                // CorrectionPower is left null here, unlike GetCorrectedPower.
                if (!OperationManager.GetCorrectingPower(out rawPowerCorrectionResult))
                {
                    ThrowNotRespondingWarning();
                }
                else if (rawPowerCorrectionResult != null)
                {
                    // The valid power range comes from the current machine parameters of the
                    // shared editing context, which must be registered with the service locator.
                    var provider = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
                    var machineParam = provider.GetCurrentMachineParameters();

                    return new PowerCorrectionResult
                    {
                        CorrectionRatio = rawPowerCorrectionResult.GetPowerCorrectionRatio(),
                        CorrectionPower = null,
                        ValidLaserPower = rawPowerCorrectionResult.GetValidPowerRange(machineParam),
                        CorrectionDate = rawPowerCorrectionResult.GetCorrectDate()
                    };
                }
            }
            return null;
        }

        public PowerCorrectionResult GetCorrectedPower(out bool isCanceled)
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                RawPowerCorrectionResult rawPowerCorrectionResult;
                // Returns null with isCanceled true when there is no session, the read yields no
                // result, or no result is available.
                if (!OperationManager.GetCorrectedPower(out rawPowerCorrectionResult))
                {
                    ThrowNotRespondingWarning();
                }
                else if (rawPowerCorrectionResult != null)
                {
                    isCanceled = rawPowerCorrectionResult.IsCanceled();

                    var provider = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
                    var machineParam = provider.GetCurrentMachineParameters();

                    return new PowerCorrectionResult
                    {
                        CorrectionRatio = rawPowerCorrectionResult.GetPowerCorrectionRatio(),
                        CorrectionPower = rawPowerCorrectionResult.GetCorrectionPower(),
                        ValidLaserPower = rawPowerCorrectionResult.GetValidPowerRange(machineParam),
                        CorrectionDate = rawPowerCorrectionResult.GetCorrectDate()
                    };
                }
            }

            isCanceled = true;
            return null;
        }


        public void CalibratePowerMonitor()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                // Passes true, while the manufacture variant below passes false to the same call.
                if (!OperationManager.CalibratePowerMonitor(true))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public DateTime? GetLastCalibrationDate()
        {
            LogWriter.Write();

            // Stays null when there is no session or the device reports no date.
            DateTime? calibrationDate = null;
            if (OperationManager != null)
            {
                if (!OperationManager.GetLastCalibrationDate(out calibrationDate))
                {
                    ThrowNotRespondingWarning();
                }
            }

            return calibrationDate;
        }
        public void GetProcessingPointPowerRange(out int upper, out int lower)
        {
            LogWriter.Write();

            // Both bounds default to 0 when no session is open.
            upper = 0;
            lower = 0;

            if (OperationManager != null)
            {
                if (!OperationManager.GetProcessingPointPowerRange(out upper, out lower))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        /// <summary>
        /// Execute point Irradation with fixed values for test.
        /// The other setting values are fixed for measurement, such as Power:800, Time:60(s).
        /// </summary>
        /// <param name="ratio">laser power ratio</param>
        public void DoPointIrradation(int ratio)
        {
            LogWriter.Write();

            // Machine parameters are read before the session check, so the editing context
            // provider must exist even without a session.
            var provider = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
            var machineParam = provider.GetCurrentMachineParameters();

            var laserPower = 800;
            var laserPulse = machineParam.RecommendedPulseCycleForMeasurement;
            var laserPulseWidth = machineParam.RecommendedPulseWidthForMeasurement;
            var time = 60;

            if (OperationManager != null)
            {
                // The system offset power is always false here, and starting goes through
                // DoPointIrradation with the ratio rather than through SpotStart.
                if (!OperationManager.SpotParamSet(laserPower, laserPulse, time, false, laserPulseWidth))
                {
                    ThrowNotRespondingWarning();
                }
            }
            if (OperationManager != null)
            {
                if (!OperationManager.DoPointIrradation(ratio))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }


        public void CalibratePowerMonitorForManufacture()
        {
            LogWriter.Write();
            if (OperationManager != null)
            {
                if (!OperationManager.CalibratePowerMonitor(false))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public TestMarkingResult GetTestMarkingResult()
        {
            LogWriter.Write();

            RawMarkingEnergyResult rawEnegyResult = null;
            if (OperationManager != null)
            {
                // Returns null when the function is unsupported. Without a session it returns a
                // result wrapping a null raw value.
                if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.M_TestMarkingEnergyInformation))
                {
                    return null;
                }

                if (!OperationManager.GetTestMarkingResult(out rawEnegyResult))
                {
                    ThrowNotRespondingWarning();
                }
            }

            return new TestMarkingResult(rawEnegyResult);
        }

        public bool GetRawTestMarkingResult(out RawMarkingEnergyResult rawEnergyResult)
        {
            LogWriter.Write();

            // Returns true without a session, while the raw result stays null; the raw result is
            // only read when the energy threshold function is supported.
            bool isSupportedMarkingEnergy = true;
            rawEnergyResult = null;

            if (OperationManager != null)
            {
                var funcLimChecker = FunctionLimitChecker.Current;
                if (funcLimChecker.IsNotSupported(FunctionLimitKeys.M_MarkingEnergyAccuracyThreshold))
                {
                    isSupportedMarkingEnergy = false;
                }

                if (isSupportedMarkingEnergy &&
                    (!OperationManager.GetTestMarkingResult(out rawEnergyResult)))
                {
                    ThrowNotRespondingWarning();
                }
            }

            return isSupportedMarkingEnergy;
        }

        #endregion

        /// <summary>
        /// Apply for calibrate energy factor values.
        /// </summary>
        /// <param name="energyFactor">the energy factor</param>
        public void ApplyEnergyFactorValue(uint energyFactor)
        {
            LogWriter.Write();

            if (EnvironmentManager != null)
            {
                EnvironmentManager.ApplyEnergyFactorValue(energyFactor);
            }
        }

        public void SetSystemTime(DateTime dateTime)
        {
            if (EnvironmentManager != null)
            {
                // InnerClockChanged is raised only after the device accepts the time. Without a
                // session neither happens.
                if (EnvironmentManager.SetSystemTime(dateTime))
                {
                    this.OnInnerClockChanged(dateTime);
                }
                else
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        public void SetTimeZone(TimeZoneSetting timeZone, IFunctionLimitChecker funcLimChecker)
        {
            var mgr = EnvironmentManager;
            // A null zone or a missing session is ignored. The write happens only when the
            // supplied checker supports the time zone function.
            if (timeZone == null || mgr == null)
            {
                return;
            }

            if (funcLimChecker.IsSupported(FunctionLimitKeys.FLK_TIMEZONE))
            {
                if (!mgr.WriteTimeZoneSetting(timeZone))
                {
                    this.ThrowNotRespondingWarning();
                }
            }
        }

        internal SystemBackupResult SystemBackup(string filePath)
        {
            SystemBackupResult result = null;
            // The callback receives a path from SaveHelper.SaveToLocalFile, and the result is
            // captured through the closure. Without a session the result is null.
            SaveHelper.SaveToLocalFile(tmpPath =>
            {
                result = EnvironmentManager?.SystemBackup(tmpPath);
            }, filePath);
            return result;
        }

        internal SystemRestoreResult SystemRestore(string path)
        {
            // The file is checked before logging, so a missing file throws before anything is
            // sent.
            ThrowIf.FileNotFound(path, "path");

            LogWriter.Write();
            return EnvironmentManager?.SystemRestore(path);
        }

        public IList<EnvironmentSettingFailedMessage> RefreshEnvironmentSetting()
        {
            // Always passes replaceCheckerSysReserve as true, while GetOrFailEnvironmentSetting
            // passes the caller's choice. Returns null without a session.
            return EnvironmentManager?.RefreshEnvironmentSetting(FunctionLimitChecker.Current
                                                               , replaceCheckerSysReserve: true);
        }

        public EnvironmentSetting CreateEditingEnvironmentSetting()
        {
            LogWriter.Write();

            // Refreshes the editing copy from the device before copying it, while
            // GetEditingEnvironmentSetting copies without refreshing.
            EnvironmentManager?.RefreshEditingEnvironmentSetting();
            return EnvironmentManager?.GetCopiedSetting();
        }

        public EnvironmentSetting GetEditingEnvironmentSetting()
        {
            LogWriter.Write();

            return EnvironmentManager?.GetCopiedSetting();
        }

        public IList<EnvironmentSettingFailedMessage> UpdateEnvironmentSetting()
        {
            IList<EnvironmentSettingFailedMessage> result = null;

            if (EnvironmentManager != null)
            {
                result = EnvironmentManager.UpdateEnvironmentSetting();
            }

            return result;
        }

        public bool CanApplyEnvironmentSetting(EnvironmentSetting setting, AuthFile authFile, out string errorMessage)
        {
            // Preset so the out value is defined when no session exists and false is returned.
            errorMessage = string.Empty;
            
            return EnvironmentManager?.CanApplyEnvironmentSetting(setting, authFile, out errorMessage) ?? false;
        }

        public IList<EnvironmentSettingFailedMessage> ApplyEnvironmentSetting(EnvironmentSetting environment)
        {
            IList<EnvironmentSettingFailedMessage> result = null;
            if (EnvironmentManager != null)
            {
                result = EnvironmentManager.ApplyEnvironmentSetting(environment);
                // Unlike restore and GetOrFailEnvironmentSetting, applying a setting raises
                // InnerMarkerNameChanged when the name changes.
                this.SyncMarkerName(environment, true);
            }

            return result;
        }

        private void SyncMarkerName(EnvironmentSetting setting, bool isRaiseEvent)
        {
            // A null setting or name counts as an empty name. The ordinal compare is
            // case-sensitive, so "A1" and "a1" differ and trigger an update.
            var newName = setting?.MarkerName ?? string.Empty;
            if (!StringHelper.CompareOrdinal(newName, MarkerName))
            {
                MarkerName = newName;
                if (isRaiseEvent)
                {
                    this.OnInnerMarkerNameChanged(newName);
                }
            }
        }

        /// <summary>
        /// Apply for settings zd.
        /// </summary>
        /// <param name="systemReserve">the system reserve setting</param>
        public void ApplyZModuleParam(SystemReserveSetting systemReserve, bool onlyZd = false)
        {
            // No null check, so an open session is required.
            EnvironmentManager.ApplyZModuleParam(systemReserve, onlyZd);
        }

        /// <summary>
        /// Apply for finder setting values.
        /// </summary>
        /// <param name="setting">the common finder setting</param>
        public void ApplyFinderSettingValues(CommonFinderSetting setting)
        {
            LogWriter.Write();

            if (EnvironmentManager != null)
            {
                EnvironmentManager.ApplyFinderSettingValues(setting);
            }
        }

        /// <summary>
        /// Apply for finder camera calibration setting values.
        /// </summary>
        /// <param name="setting">the finder camera calibration setting</param>
        public void ApplyFinderCameraCalibrationSettingValues(FinderCameraCalibrationSetting setting)
        {
            LogWriter.Write();

            if (EnvironmentManager != null)
            {
                EnvironmentManager.ApplyFinderCameraCalibrationSettingValues(setting);
            }
        }

        /// <summary>
        /// Apply for finder marking area mapping setting values.
        /// </summary>
        /// <param name="setting">the finder marking area mapping setting</param>
        public void ApplyFinderMarkingAreaMappingSettingValues(FinderMarkingAreaMappingSetting setting)
        {
            LogWriter.Write();
            if (EnvironmentManager != null)
            {
                EnvironmentManager.ApplyFinderMarkingAreaMappingSettingValues(setting);
            }
        }

        /// <summary>
        /// Apply single finder setting and rewrite file.
        /// </summary>
        /// <param name="kind">setting kind</param>
        /// <param name="value">definition value</param>
        public void ApplySingleFinderSetting(FinderSettingKind kind, int value)
        {
            LogWriter.Write();
            if (EnvironmentManager != null)
            {
                // Forwards to the environment manager's camera setting call.
                EnvironmentManager.ApplySingleCameraSetting(kind, value);
            }
        }
        #endregion

        #region  stage operation

        /// <summary>
        /// Request turn off light on stage.
        /// </summary>
        public void TurnOffLight()
        {
            LogWriter.Write();

            // Both light calls return when the connection is dead. The device result is not
            // checked, so a rejected command does not throw.
            if (!Status.IsConnectionAlive())
            {
                return;
            }

            if (OperationManager != null)
            {
                OperationManager.TurnOffLight();
            }
        }

        /// <summary>
        /// Request turn on ring light on stage.
        /// </summary>
        public void TurnOnLight()
        {
            LogWriter.Write();

            if (!Status.IsConnectionAlive())
            {
                return;
            }

            if (OperationManager != null)
            {
                OperationManager.TurnOnLight();
            }
        }
        #endregion

        #region terminal test operation

        /// <summary>
        /// Start terminal test.
        /// </summary>
        public void StartIOCheckTest()
        {
            LogWriter.Write();
            if (IOChenkTestManager != null)
            {
                // The local status becomes TerminalTest even when no IO check was sent;
                // StopIOCheckTest sets Standby the same way.
                if (!IOChenkTestManager.StartIOCheck())
                {
                    ThrowNotRespondingWarning();
                }
            }

            if (_statusPolling != null)
            {
                _statusPolling.SetMarkingStatus(MarkingStatus.TerminalTest);
            }
        }

        /// <summary>
        /// Stop terminal test.
        /// </summary>
        public void StopIOCheckTest()
        {
            LogWriter.Write();
            if (IOChenkTestManager != null)
            {
                if (!IOChenkTestManager.StopIOCheck())
                {
                    ThrowNotRespondingWarning();
                }
            }

            if (_statusPolling != null)
            {
                _statusPolling.SetMarkingStatus(MarkingStatus.Standby);
            }
        }

        #endregion

        /// <summary>
        /// Erase target memory.
        /// </summary>
        /// <param name="addr">target memory address</param>
        public void EraseConfig(ConfigAddr addr)
        {
            LogWriter.Write();
            if (EnvironmentManager != null)
            {
                // A rejected erase becomes a not-responding warning; without a session nothing
                // happens.
                if (!EnvironmentManager.EraseConfig(addr))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        #region Registering for cash data
        public void WriteMarkingFile(MarkingFile file, bool isVirtFile)
        {
            // Writes the file to a temp path and sends it with the virtual flag, then writes its
            // parent root's common file with the same flag. A null file does nothing.
            if (file != null)
            {
                ScriptHelper.UpdateScript(file);

                var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.SendFile);
                var fileName = string.Empty;
                try
                {
                    fileName = CreateTempFile(file, workingDir);
                    
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        if (OperationManager != null)
                        {
                            if (!OperationManager.WriteMarkingFile(fileName, isVirtFile))
                            {
                                ThrowNotRespondingWarning();
                            }
                        }

                        // The version is stamped whenever the temp file was produced, even if no
                        // session sent it.
                        file.Version = MarkFileSpec.FILE_VERSION.ToString();
                    }

                    var root = file.GetParent<RootFile>();
                    // A null parent is skipped inside WriteCommonFile.
                    this.WriteCommonFile(root, isVirtFile);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    WinFileSystemHelper.DeleteFile(fileName);
                    WinFileSystemHelper.DeleteDirectory(workingDir);
                }
            }
        }

        public void UpdateCounterSetting(MarkingFile file)
        {
            if (FileManager != null)
            {
                // Resets first and then writes current values, unlike the public AddFile path,
                // which does not.
                FileManager.ResetCounterList();
                FileManager.UpdateCounterSetting(file, updateCounterCurrentValue: true);
            }
        }
                
        public void WriteCommonFile(RootFile root, bool isVirtFile)
        {
            if (root != null)
            {
                var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.SendFile);
                var fileName = string.Empty;

                try
                {
                    // The temp common file is named by COMMONSETTING_FILENAME; the cache and
                    // AddFile name it by number instead.
                    fileName = CreateTempCommonFile(root, workingDir);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        if (OperationManager != null)
                        {
                            OperationManager.WriteCommonFile(fileName, isVirtFile);
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    WinFileSystemHelper.DeleteFile(fileName);
                    WinFileSystemHelper.DeleteDirectory(workingDir);
                }
            }
        }
        #endregion

        #region Flying file methods

        public bool IsFlyingEnabled()
        {
            var systemReserve = UserEnvironment?.SystemReserveSetting;
            var enabled = false;
            // False when no environment is loaded.
            if (systemReserve != null)
            {
                enabled = systemReserve.IsFlyingEnabled();
            }
            return enabled;
        }

        public void ReadCommonFlyingSetting(ref CommonFlyingSetting setting)
        {
            // setting must not be null. The read happens only when flying is enabled.
            ThrowIf.Null(setting, "setting");

            LogWriter.Write();

            if (this.IsFlyingEnabled())
            {
                // With no reader, `?? true` treats the read as successful, so nothing throws; a
                // false from the reader throws a warning.
                if (!(CommonFlyingSettingReader?.Read(ref setting) ?? true))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        private void WriteCommonFlyingSetting(CommonFlyingSetting setting)
        {
            var version = UserEnvironment?.SystemInfoSetting?.MainVersion;
            // The main version may be null when no environment is loaded. Without a writer nothing
            // is written.
            this.CommonFlyingSettingWriter?.Write(setting, version);
        }

        #endregion

        #region Generic HostStatus

        public long? GetHostStatusDockedNumber()
        {
            // Null when no polling object exists.
            return _statusPolling?.GetHostStatusDockedNumber();
        }

        #endregion

        #region Auto focus sensor

        /// <summary>
        /// Gets displacement actually.
        /// </summary>
        public bool TryGetDisplacement(AutoFocusType type, out int result)
        {
            LogWriter.Write();
            result = 0;

            // Returns false with result 0 for Unused, and no device call is made.
            if (type == AutoFocusType.Unused)
            {
                return false;
            }

            var caribrateOptical      = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.E_AutoFocusCalibrationForOpticalSensor);
            var caribrateOpticalNiton = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.E_AutoFocusCalibrationForOpticalSensorN);
            var caribrateOpticalAt    = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.E_AutoFocusCalibrationForOpticalSensorAt);

            var result2 = false;
            // Bitwise & on two bools is a logical AND; all three flags were already computed. The
            // read needs the optical calibration together with either the N or the At variant.
            if ((caribrateOptical & caribrateOpticalNiton) || (caribrateOptical & caribrateOpticalAt))
            {
                if (OperationManager != null)
                {
                    if (!OperationManager.GetDisplacement(type, out result, out result2))
                    {
                        ThrowNotRespondingWarning();
                    }
                }
            }

            return result2;
        }

        /// <summary>
        /// Gets displacement not calibrated.
        /// </summary>
        public bool TryGetNoCalibratedDisplacement(out uint adValue, out int result)
        {
            LogWriter.Write();

            var caribrateOptical      = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.E_AutoFocusCalibrationForOpticalSensor);
            var caribrateOpticalNiton = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.E_AutoFocusCalibrationForOpticalSensorN);

            adValue = 0;
            result = 0;

            var isOk = false;
            // Requires both the optical calibration and its N variant; otherwise it returns false
            // with both outputs at 0.
            if (caribrateOptical && caribrateOpticalNiton)
            {
                if (OperationManager != null)
                {
                    if (!OperationManager.GetNoCalibratedDisplacement(out adValue, out result, out isOk))
                    {
                        ThrowNotRespondingWarning();
                        return false;
                    }
                }
            }

            return isOk;
        }

        /// <summary>
        /// Execute calibration of optical displacement sensor.
        /// </summary>
        public void CaribrateAutoFocus(int workDistance)
        {
            LogWriter.Write();

            if (OperationManager != null)
            {
                if (!OperationManager.CaribrateAutoFocus(workDistance))
                {
                    ThrowNotRespondingWarning();
                }
            }
        }

        #endregion

        #region Internal displacement sensor

        /// <summary>
        /// Apply for internal displacement sensor setting values.
        /// </summary>
        /// <param name="setting">the internal displacement sensor setting</param>
        public void ApplyInternalDisplacementSensorSettingValues(InternalDisplacementSensorSetting setting)
        {
            LogWriter.Write();

            if (EnvironmentManager != null)
            {
                EnvironmentManager.ApplyInternalDisplacementSensorSettingValues(setting);
            }
        }

        #endregion

        #region Internal lights

        public void PrepareForLightOnOffOnLightAdjustment(LightId lightId)
        {
            // Both light calls are silently skipped without a session.
            EnvironmentManager?.SetLightUserLevelForLightAdjustment(lightId);
        }

        public void SetLightAdjustment(LightId lightId, uint value)
        {
            EnvironmentManager?.SetLightAdjustment(lightId, value);
        }

        #endregion
        #region workgroup

        internal LmFileInfo GetFileInfo(int fileNo)
        {
            // Null when no session is open.
            return FileManager?.GetFileInfo(fileNo);
        }

        internal void CommitSyncToLocal(SyncOperationStatistics statistics)
        {
            // Must follow StartSyncToLocal. It commits and leaves the synchronizer, rebuilds a
            // RootFile from the cache directory, and updates the local archive from it.
            if (SynChronizer != null)
            {
                var rootFileInfo = CommitSyncWithoutPostProcess(statistics);
                var local = SynchronizationPair;

                var rootFile = this.ConvertToRootFile(rootFileInfo);
                if (!rootFile.Fonts.Any())
                {
                    // no archived font in the marker 
                    // => local has no font
                    // (We don't restore the fonts,
                    // because we need to restore fonts byte images too...)
                    local.MyRoot.DateFontChanged = rootFile.DateFontChanged;
                }

                // The local archive is updated from the rebuilt root after the font date
                // adjustment.
                local.UpdateRootFile(rootFile);
                
                // post process
                SynChronizer = null;
            }
        }

        /// <summary>
        /// Null when no session is open.
        /// </summary>
        internal LmRootFile GetRootFile()
        {
            LmRootFile root = null;
            if (FileManager != null)
            {
                root = FileManager.LmRootFile;
            }

            return root;
        }

        internal SyncOperationStatistics StartSyncToLocal(LocalArchiver local)
        {
            // The local archive is stored before the check, so it stays set even when the
            // exception below is thrown.
            SynchronizationPair = local;
            // Converts the local root using the cache when possible. The conversion also refreshes
            // SyncDirPath, which the synchronizer receives below.
            LmRootFile root = ConvertToLmRootFile(local.MyRoot, true);
            if (root == null || FileManager == null)
            {
                // A failed conversion or a missing session throws E1100 as an Error and requests a
                // forced disconnect.
                throw new LaserMarkerException("E1100"
                                             , LaserMarkerException.ErrorType.Error
                                             , forceDisconnect: true);
            }
            
            SynChronizer = new WorkgroupSynchronizer(FileManager);
            SynChronizer.Enter(root, SyncDirPath, WorkgroupSynchronizer.SyncDirection.RemoteToLocal);
            return SynChronizer.StartSync();
        }

        #endregion

        #region Converting for Import
        public MarkingFile ConvertToMarkingFile(LmFileInfo lmFileInfo, RootFile refRootFile)
        {
            // Reads from the cache first and downloads only when needed; the second overload
            // converts a file that is already at the given path.
            return this.GetMarkingFile(lmFileInfo, refRootFile);
        }

        public MarkingFile ConvertToMarkingFile(LmFileInfo lmFileInfo, string filePath, RootFile refRootFile)
        {
            return LmFileConverter.ConvertToMarkingFile(lmFileInfo, filePath, refRootFile);
        }

        public void SyncCounterCurrentValues(CounterCurrentValueSyncMode syncMode
                                           , RootFile rootFile, MarkingFile markingFile
                                           , bool useDisabledValue)
        {
            LogWriter.Write();
            // For MarkFileOnly and Both, a file number is needed. RootFileOnly uses number 0 and
            // forces useDisabledValue to false. Both merges file and root counters, and falls back
            // to the root-only behavior when no file number is known. rootFile must not be null
            // for the root-based modes.
            switch (syncMode)
            {
                case CounterCurrentValueSyncMode.MarkFileOnly:
                    {
                        var fileNo = markingFile?.FileInfo?.Fileno;
                        if (fileNo != null)
                        {
                            var targets = markingFile.FindCounters(false);
                            this.SyncCounterCurrentValues(fileNo.Value, targets, useDisabledValue);
                        }
                        break;
                    }
                case CounterCurrentValueSyncMode.RootFileOnly:
                    {
                        var fileNo = 0;
                        var targets = rootFile.FindCounters(false);
                        this.SyncCounterCurrentValues(fileNo, targets, useDisabledValue: false);
                        break;
                    }
                case CounterCurrentValueSyncMode.Both:
                    {
                        var fileNo = markingFile?.FileInfo?.Fileno;
                        if (fileNo != null)
                        {
                            // Union drops counters that occur in both collections, so each counter
                            // is synchronized once.
                            var targets = markingFile.FindCounters(false).Union(rootFile.FindCounters(false));
                            this.SyncCounterCurrentValues(fileNo.Value, targets, useDisabledValue);
                        }
                        else
                        {
                            // 通常ありえない。
                            var fileNo2 = 0;
                            var targets = rootFile.FindCounters(false);
                            this.SyncCounterCurrentValues(fileNo2, targets, useDisabledValue: false);
                        }
                        break;
                    }
                default:
                    {
                        // Do nothing.
                        break;
                    }
            }
        }

        internal void SyncCounterCurrentValues(int fileNo
                                             , IEnumerable<FunctionCounterSetting> targets
                                             , bool useDisabledValue)
        {
            // Returns early when there are no targets or no session. Otherwise the device's
            // current values for fileNo are applied to the targets.
            var mgr = new CounterCurrentValueSynchronizer(targets);
            if (!mgr.HasTargets())
            {
                return;
            }

            var list = FileManager?.GetCounterCurrentValues(fileNo);
            if (list == null)
            {
                return;
            }
            
            mgr.Synchronize(list, useDisabledValue);
        }

        internal MarkingFile GetMarkingFile(LmFileInfo fileInfo, RootFile refRootFile)
        {
            if (fileInfo == null)
            {
                return null;
            }

            // Tries the cached copy in the communicate directory first.
            this.SyncDirPath = this.GetCommunicateTempDirPath();
            var simpleName = WorkgroupSynchronizer.GetWinFileName(fileInfo);
            var path = Path.Combine(this.SyncDirPath, simpleName);
            var file = LmFileConverter.ConvertToMarkingFile(fileInfo, path, refRootFile);
            if (file != null)
            {
                return file;
            }

            // When the cache gives nothing, the file is downloaded into a temp directory,
            // converted and then deleted. FileManager is used without a null check on this path.
            var workingDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.ReadFile);
            var fileName = string.Empty;
            try
            {
                fileName = Path.Combine(workingDir, simpleName);

                if (!FileManager.RetrieveFile(fileName, fileInfo))
                {
                    return null;
                }
                return LmFileConverter.ConvertToMarkingFile(fileInfo, fileName, refRootFile);
            }
            finally
            {
                WinFileSystemHelper.DeleteFile(fileName);
                WinFileSystemHelper.DeleteDirectory(workingDir);
            }
        }

        internal LmFileInfo SaveMarkingFile(MarkingFile srcFile
                                          , RootFile refRoot
                                          , MarkingFile refFileToMark
                                          , bool useCntCurrentValue)
        {
            // The flying setting is written before the file. A null refRoot passes a null setting.
            if (this.IsFlyingEnabled())
            {
                WriteCommonFlyingSetting(refRoot?.FlyingSetting);
            }
            LmFileInfo result = null;
            if (srcFile != null)
            {
                // Saves with the common file included and with the chosen counter handling.
                result = this.AddFile(srcFile, useCntCurrentValue, updateCommon: true);
                if (refFileToMark != null)
                {
                    // When the device's file-to-mark has the same number, the saved file is
                    // selected again; otherwise the root's common file is written as a virtual
                    // file.
                    if (refFileToMark.FileInfo.Fileno == srcFile.FileInfo.Fileno)
                    {
                        this.SelectFile(srcFile.FileInfo.Fileno);
                    }
                    else
                    {
                        this.WriteCommonFile(refRoot, true);
                    }
                }
            }
            return result;
        }
        #endregion

        #region cache file
        public void SetPowerMonitorCheckEnabled(bool enable)
        {
            // No null check. BeginSession calls OperationManager directly for the same purpose.
            if (!OperationManager.SetPowerMonitorCheckEnabled(enable))
            {
                ThrowNotRespondingWarning();
            }
        }

        private static string CreateTempFile(MarkingFile sourceItem, string workingDir)
        {
            if (sourceItem != null)
            {
                // The temp file is named by file number, so number 12 gives workingDir\12. A stale
                // file is deleted before the writer runs. A null item gives an empty string, which
                // the callers test for.
                var workingPath = Path.Combine(workingDir, sourceItem.FileInfo.Fileno.ToString());
                if (!string.IsNullOrEmpty(workingPath))
                {
                    WinFileSystemHelper.DeleteFile(workingPath);

                    var writer = new MarkFileWriter();
                    writer.Write(sourceItem, workingPath);
                }

                return workingPath;
            }

            return string.Empty;
        }

        private static string CreateTempCommonFile(RootFile sourceItem, string workingDir)
        {
            if (sourceItem != null)
            {
                var workingPath = Path.Combine(workingDir, LmFileSpec.COMMONSETTING_FILENAME);
                if (!string.IsNullOrEmpty(workingPath))
                {
                    WinFileSystemHelper.DeleteFile(workingPath);

                    var writer = new CommonFileWriter();
                    writer.Write(sourceItem, workingPath);
                }

                return workingPath;
            }

            return string.Empty;
        }

        private LmRootFileInfo CommitSyncWithoutPostProcess(SyncOperationStatistics statistics)
        {
            // Commits and leaves, but keeps SynChronizer set; CommitSyncToLocal clears it
            // afterwards.
            var newInfo = SynChronizer.Commit(statistics);
            SynChronizer.Leave();
            return newInfo;
        }

        private void UpdateCache(LmFileInfo lmFileInfo, string path)
        {
            // Rewrites the cached root file under the root's file number, then copies the
            // just-sent temp file into the cache under its Windows name, overwriting any old copy.
            // Callers run this before their finally block deletes the temp file.
            ThrowIf.Null(lmFileInfo, "lmFileInfo");
            var rootFileInfo = FileManager.LmRootFileInfo;
            var rootFile = FileManager.LmRootFile;

            SyncDirPath = this.GetCommunicateTempDirPath();

            var tmpName = Path.Combine(SyncDirPath, rootFileInfo.Fileno.ToString());
            var writer = new RootFileWriter();
            writer.Write(rootFile, tmpName);

            var fileName = WorkgroupSynchronizer.GetWinFileName(lmFileInfo);
            var workingDir = SyncDirPath;
            var workingPath = Path.Combine(workingDir, fileName);

            WinFileSystemHelper.Copy(path, workingPath, overwrite: true);
        }

        private void DeleteCache(LmFileInfo[] fileInfos)
        {
            // Rewrites the cached root file in the same way as UpdateCache and then deletes each
            // removed file's cached copy. FileManager must exist.
            var rootFileInfo = FileManager.LmRootFileInfo;
            var rootFile = FileManager.LmRootFile;

            SyncDirPath = GetCommunicateTempDirPath();

            var tmpName = Path.Combine(SyncDirPath, rootFileInfo.Fileno.ToString());
            var writer = new RootFileWriter();
            writer.Write(rootFile, tmpName);

            foreach (var item in fileInfos)
            {
                var fileName = WorkgroupSynchronizer.GetWinFileName(item);
                var workingDir = SyncDirPath;
                var workingPath = Path.Combine(workingDir, fileName);
                WinFileSystemHelper.DeleteFile(workingPath);
            }
        }

        private static void ConvertCommonFile(RootFile root, LmFileInfo targetFile, string path)
        {
            // Acts only when all three inputs are present and the file exists. The root is filled
            // from the common file, and then its size, name, number and date are replaced with the
            // target's.
            if (root != null && targetFile != null && !string.IsNullOrEmpty(path))
            {
                if (File.Exists(path))
                {
                    var reader = new CommonFileReader();
                    reader.Read(root, path);

                    root.FileInfo.FileSize = targetFile.FileSize;
                    root.FileInfo.Filename = targetFile.Filename;
                    root.FileInfo.Fileno = targetFile.Fileno;
                    root.FileInfo.DateModified = targetFile.DateModified;
                }
            }
        }

        /// <summary>
        /// Returns null without a session. With useCache and a cached root file present, it reads
        /// that file and computes an MD5 hash for each file that has a cached copy. Otherwise, or
        /// when anything in that route throws, it wipes the cache and rebuilds it from the given
        /// root.
        /// </summary>
        private LmRootFile ConvertToLmRootFile(RootFile rootFile, bool useCache = false)
        {
            LmRootFile result = null;
            if (EnvironmentManager == null)
            {
                return result;
            }

            SyncDirPath = this.GetCommunicateTempDirPath();

            var tmpInCache = Path.Combine(SyncDirPath, rootFile.FileInfo.Fileno.ToString());

            if (useCache && File.Exists(tmpInCache)) // 同期元にファイルが生成されている
            {
                try
                {
                    var reader = new RootFileReader();
                    result = reader.Read(tmpInCache);

                    // Dictionary.Add throws on a duplicate file number; the catch below then turns
                    // that into a full rebuild.
                    var dic = new Dictionary<int, LmFileInfo>();
                    foreach (var item in result.Files)
                    {
                        dic.Add(item.Fileno, item);
                    }

                    using (var md5 = new MD5CryptoServiceProvider())
                    {
                        foreach (var item in result.Files)
                        {
                            var path = Path.Combine(SyncDirPath, WorkgroupSynchronizer.GetWinFileName(item));
                            if (File.Exists(path))
                            {
                                using (var fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                                {
                                    // Files without a cached copy keep whatever HashCode the
                                    // reader gave them.
                                    item.HashCode = md5.ComputeHash(fs);
                                }
                            }
                        }
                    }

                    return result;
                }
                catch (Exception)
                {
                    // 予期せぬエラーを検出した場合は、最初から情報再構築
                }
            }

            // A rebuild discards everything in the cache directory, including cached marking
            // files.
            WinFileSystemHelper.DeleteDirectory(SyncDirPath);
            WinFileSystemHelper.CreateDirectory(SyncDirPath);

            result = new LmRootFile();

            // Each resource file is copied into the cache and registered in the new root, before
            // progress 10 is reported.
            foreach (var file in rootFile.ResourceFiles)
            {
                result.CopyAndAddFile(file, SyncDirPath);
            }
            ((IReportableInsideAsyncOperation)this).ReportProgress(10, null);

            var tmpCommon = Path.Combine(SyncDirPath, (LmFileSpec.COMMONSETTING_FILENO).ToString());
            var commonWriter = new CommonFileWriter();
            // The common file is stored under its file number, which is the path ConvertToRootFile
            // reads.
            commonWriter.Write(rootFile, tmpCommon);
            var settingsInfo = new LmFileInfo(LmFileSpec.COMMONSETTING_FILENO
                                            , LmFileType.CommonFile
                                            , LmFileSpec.COMMONSETTING_FILENAME
                                            , rootFile.FileInfo.DateModified
                                            , rootFile.FileInfo.Fileno);
            result.Settings = settingsInfo;
            // The settings entry is recorded both as Settings and as an item in Files.
            result.Files.Add(settingsInfo);

            ((IReportableInsideAsyncOperation)this).ReportProgress(90, null);
            result.ResetFonts(rootFile);
            var writer = new RootFileWriter();
            // The rebuilt root is written under the source root's file number, which is the path
            // the cached route reads next time.
            writer.Write(result, Path.Combine(SyncDirPath, rootFile.FileInfo.Fileno.ToString()));
            ((IReportableInsideAsyncOperation)this).ReportProgress(100, null);

            return result;
        }

        internal RootFile ConvertToRootFile(LmRootFileInfo rootFileInfo)
        {
            // Without a device root, an empty RootFile with the given date is returned.
            var rootFile = new RootFile(rootFileInfo.DateModified, string.Empty);

            var lmRoot = GetRootFile();
            if (lmRoot == null)
            {
                return rootFile;
            }

            // first => common
            var fileInfos = lmRoot.Files;
            // Common settings are loaded first from the cached common file, so the root carries
            // them before resources are added. SyncDirPath must already have been set by an
            // earlier cache method.
            foreach (var file in fileInfos)
            {
                if (file.FileType == LmFileType.CommonFile)
                {
                    ConvertCommonFile(rootFile, file, Path.Combine(this.SyncDirPath, (LmFileSpec.COMMONSETTING_FILENO).ToString()));
                }
            }
            
            // second => others
            foreach (var file in fileInfos)
            {
                // Entries the converter cannot turn into a resource return null and are skipped.
                var resourceFile = LmFileConverter.ConvertToResourceFile(file, this.SyncDirPath, lmRoot);
                if (resourceFile != null)
                {
                    rootFile.AddResource(resourceFile);
                }
            }
            rootFile.DateFontChanged = lmRoot.DateFontChanged;
            return rootFile;
        }
        #endregion

        #region Connection permanently

        /// <summary>
        /// HostError detection at connection stablity.
        /// </summary>
        private void HostErrorCheck(LaserMarkerException.ErrorType errType, int errValue)
        {
            // Error type None is ignored and the tracked error is left unchanged.
            if (errType == LaserMarkerException.ErrorType.None)
            {
                return;
            }

            // CompareExchange with null and null is an atomic read of the delegate field, so the
            // null check and the call use the same snapshot. Tracking below happens only while
            // someone is subscribed.
            var handler = Interlocked.CompareExchange(ref HostErrorChanged, (ErrorChangedEventHandler)null, (ErrorChangedEventHandler)null);
            if (handler != null)
            {
                int mainErrValue;
                uint subErrorValue;
                LaserMarkerException.ConvertToMainSubError((uint)errValue, out mainErrValue, out subErrorValue);

                // With no tracked error the event is NewError. If the tracked main value is
                // greater than the new one, it is BiggerRiskError; otherwise no event. For
                // example, tracked 500 and new 300 give BiggerRiskError, while tracked 300 and new
                // 500 stay silent but store 500.
                var errorEvent = ErrorEvent.None;
                if (LaserMarkerException.ErrorType.None == DetectedErrorType)
                {
                    errorEvent = ErrorEvent.NewError;
                }
                else if (DetectedErrorValue > mainErrValue)
                {
                    errorEvent = ErrorEvent.BiggerRiskError;
                }

                DetectedErrorType = errType;
                DetectedErrorValue = mainErrValue;

                if (errorEvent != ErrorEvent.None)
                {
                    var errValueString = StringHelper.GetMainErrorCode(mainErrValue);
                    var exception = new LaserMarkerException(errValueString, subErrorValue, DetectedErrorType);
                    handler(this, new ErrorChangedEventArgs(exception, errorEvent));
                }
            }
        }

        /// <summary>
        /// Called when status polling occurred.
        /// </summary>
        private void HostStatusPolling_OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
        {
            // When events are suppressed, the whole update is skipped, including the password
            // clearing.
            if (!this.CanRaiseEvents)
            {
                return;
            }

            ClearPasswordIfRequested(e.NewStatus.RemoteStatus);

            var handler = Interlocked.CompareExchange(ref HostStatusRefreshed, (HostStatusRefreshedEventHandler)null, (HostStatusRefreshedEventHandler)null);
            if (handler != null)
            {
                // InnerClock is updated only while a HostStatusRefreshed subscriber exists, and
                // before that subscriber runs. Error tracking follows after the subscribers
                // return.
                InnerClock.CurrentDate = e.NewStatus.OperationalStatus.MachineDateTime;
                InnerClock.MarkingDate = e.NewStatus.HoldDateTime;

                handler(this, e);

                HostErrorCheck(e.NewStatus.ErrorType, e.NewStatus.ErrorValue);
            }
        }

        /// <summary>
        /// Raise InnerClockChanged.
        /// </summary>
        private void OnInnerClockChanged(DateTime newValue)
        {
            // Same atomic snapshot read of the event field as in HostErrorCheck.
            var handler = Interlocked.CompareExchange(ref this.InnerClockChanged, (InnerClockChangedEventHandler)null, (InnerClockChangedEventHandler)null);
            if (handler != null)
            {
                handler(this, new InnerClockChangedEventArgs(newValue));
            }
        }

        /// <summary>
        /// Raise InnerMarkerNameChanged.
        /// </summary>
        private void OnInnerMarkerNameChanged(string markerName)
        {
            // Same atomic snapshot read of the event field, used for the name change event.
            var handler = Interlocked.CompareExchange(ref this.InnerMarkerNameChanged, (InnerMarkerNameChangedEventHandler)null, (InnerMarkerNameChangedEventHandler)null);
            if (handler != null)
            {
                handler(this, new InnerMarkerNameChangedEventArgs(markerName));
            }
        }
        #endregion
        
        private static int[] CollectCounterValues(MarkingFile target)
        {
            // A fixed 32-slot array indexed by counter ID. Missing counters, or a null target,
            // leave 0.
            var counter = new int[32];
            if (target != null)
            {
                for (int i = Constants.Default.IndvidualCounterIDMin; i <= Constants.Default.IndvidualCounterIDMax; i++)
                {
                    // Individual IDs take the file's own counters at the same index.
                    counter[i] = (target.Counters != null && target.Counters[i] != null) ? target.Counters[i].CurrentValue : 0;
                }

                var root = target.GetParent<RootFile>();
                if (root != null)
                {
                    for (int i = Constants.Default.CommonCounterIDMin; i <= Constants.Default.CommonCounterIDMax; i++)
                    {
                        // Common IDs read the root's counters shifted down by CommonCounterIDMin,
                        // so slot CommonCounterIDMin takes root.Counters[0].
                        var setting = root.Counters?[i - Constants.Default.CommonCounterIDMin];
                        counter[i] = (setting != null) ? setting.CurrentValue : 0;
                    }
                }
            }
            return counter;
        }

        internal bool IsClearPasswordRequested
        {
            // False without a session.
            get { return EnvironmentManager?.IsClearPasswordRequested ?? false; }
        }

        private void ClearPasswordIfRequested(RemoteStatus remoteStatus)
        {
            // The password is cleared only when the device is not under remote control.
            if (RemoteStatus.RemoteControl != remoteStatus)
            {
                var authFile = UserEnvironment?.AuthFile;
                EnvironmentManager?.ClearPasswordIfRequested(authFile);
            }
        }

        /// <summary>
        /// Always throws with Warning severity, so in every caller the code after a failed device
        /// call runs only on success.
        /// </summary>
        private void ThrowNotRespondingWarning()
        {
            throw new LaserMarkerException(
                "E1100" /* コマンド実行異常エラー */,
                LaserMarkerException.ErrorType.Warning);
        }
    }
}
