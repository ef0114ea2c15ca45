/*
 * Manages one session with a laser marker device. The constructor builds device info through the
 * initializer and registers the marker with the service builder. BeginSession creates the command
 * channel, status polling and connection in that order, connects, then builds file, operation and
 * environment components, prepares the root file and loads settings. EndSession tears everything
 * down in roughly the reverse order and always clears IsConnecting. The components are shared
 * through fields and are null outside a session, so getters and service factories see null until
 * BeginSession succeeds.
 */
using System;
using VeltaLor;
using LmCore;
using LmCore.Backup;
using LmCore.DataInvalidation;
using LmCore.Exceptions;
using LmCore.LoggingData;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilLaserMarker
    {
        private readonly LmUtilLaserMarkerInitializer _initializer;
        private readonly LmUtilDeviceInfo _deviceInfo;

        /// <summary>
        /// Every component field below is null until BeginSession creates it and is reset to null
        /// by EndSession.
        /// </summary>
        private INaviCommands _naviCommands = null;
        private HostStatusPolling _statusPolling = null;
        private LmCore.Session.ConnectionManager _connectionManager = null;
        private FileOperator _fileOperator = null;
        private MarkingOperationManager _opeManager = null;

        private AuthFileManager _authFileManager = null;
        private EnvironmentSettingManager _envManager = null;

        private FileManager _fileManager = null;
        private LmUtilFileManager _fileManagerWrapper = null;

        private CommonFlyingSetting _flyingSetting = null;

        internal LmUtilLaserMarker(LmUtilLaserMarkerInitializer initializer)
        {
            _initializer = initializer;
            _deviceInfo = initializer.InitializeDeviceInfo();
            // Registration happens after device info is set, so the builder sees a fully
            // constructed marker.
            LmUtilServiceBuilder.GetInstance().BuildService(this);
        }

        public string DeviceName
        {
            get { return _deviceInfo.DeviceName; }
            private set { _deviceInfo.DeviceName = value; }
        }

        public string ModelName
        {
            get { return _deviceInfo.ModelName; }
        }

        public string SerialNumber
        {
            get { return _deviceInfo.SerialNumber; }
        }

        public EnvironmentSetting UserEnvironment
        {
            get { return _envManager?.UserEnvironment; }
        }

        public CommonFlyingSetting FlyingSetting
        {
            get { return _flyingSetting; }
        }

        internal bool IsConnecting { get; private set; } = false;

        internal string MarkerName { get; private set; }

        /// <summary>
        /// The session is closed before the service is unregistered.
        /// </summary>
        internal void Abandon()
        {
            EndSession();
            LmUtilServiceBuilder.GetInstance().AbandonService(this);
        }

        internal void BeginSession(ConnectionMethod connMethod, bool ignoreRecVersion)
        {
            // A non-null file operator means a session is already set up, so a second call is a
            // no-op.
            if (_fileOperator != null)
            {
                // No need to reconnect.
                return;
            }

            try
            {
                InitializeNaviCommands();
                InitializeHostStatusPolling();
                InitializeConnectionManager();

                // A failed connect cleans up and returns without throwing, so callers must check
                // IsConnecting to tell failure from success.
                if (!_connectionManager.Connect(connMethod, ignoreRecVersion))
                {
                    EndSession();
                    return;
                }

                // Polling starts only after the connection succeeds.
                _statusPolling.Enter();

                DetermineDeviceName();

                InitializeFileOperator();
                InitializeOperationManager();
                InitializeIoCheckTestManager();
                InitializeEnvironmentManager();
                InitializeCameraManager();
                InitializeCommonFlyingSettingAdapter();
                InitializeFileManager();
                InitializeFileManagerRelated();

                // The root file is prepared after the file manager exists, and settings are loaded
                // after that; IsConnecting becomes true only when every step has succeeded.
                PrepareLmRootFile();

                OnConnected();

                IsConnecting = true;
            }
            catch
            {
                // Any failure partway through tears down whatever was already created, then
                // rethrows the original exception.
                EndSession();
                throw;
            }
        }

        private void PrepareLmRootFile()
        {
            var mp = MachineParameterProvider.GetInstance().GetOrFailByModelName(ModelName);
            // The file manager is entered while the model's machine parameters are active. If the
            // first attempt fails with code E1005, it retries once with true; any other marker
            // exception propagates.
            using (new MachineParameterContext(mp))
            {
                try
                {
                    _fileManager.Enter(false);
                }
                catch (LaserMarkerException ex)
                {
                    if ("E1005" == ex.Code)
                    {
                        _fileManager.Enter(true);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Each abandon step tolerates an uncreated component, so this is safe to call after a
        /// partial BeginSession. The finally block clears IsConnecting even if a teardown step
        /// throws.
        /// </summary>
        internal void EndSession()
        {
            try
            {
                AbandonFileManagerRelated();
                AbandonFileManager();
                AbandonCommonFlyingSettingAdapter();
                AbandonCameraManager();
                AbandonEnvironmentManager();
                AbandonIoCheckTestManager();
                AbandonOperationManager();
                AbandonFileOperator();
                AbandonConnectionManager();
                AbandonHostStatusPolling();
                AbandonNaviCommands();
                OnDisconnected();
            }
            finally
            {
                IsConnecting = false;
            }
        }

        /// <summary>
        /// Uses FunctionLimitChecker.Current, which OnConnected sets, and a logging provider that
        /// is null when no session is open.
        /// </summary>
        internal IFullBackupService CreateFullBackupService()
        {
            var fileManager = _fileManager;
            var envManager = _envManager;

            var loggingDataProvider = CreateLoggingDataProvider();
            var funcChecker = FunctionLimitChecker.Current;
            return new FullBackupService(_fileOperator, fileManager, envManager, loggingDataProvider, funcChecker, null);
        }

        internal IFullRestoreService CreateFullRestoreService(string commDir)
        {
            var fileManager = _fileManager;
            var envManager = _envManager;
            var naviCommands = _naviCommands;
            var opeManager = _opeManager;

            return new FullRestoreService(fileManager, envManager, naviCommands, opeManager, commDir, null, null);
        }

        internal LmUtilFileManager GetFileManager()
        {
            return this._fileManagerWrapper;
        }

        /// <summary>
        /// Returns false only when polling reports the status checked here; with no polling or no
        /// status the default is false, so the method returns true.
        /// </summary>
        internal bool IsUpdateableHostStatus()
        {
            bool isKado = _statusPolling?.CurrentStatus?.IsKadoStatus ?? false;
            if (isKado)
            {
                // Anyway, finish session.
                return false;
            }

            return true;
        }

        #region Initialize and Abandon internal components.

        private void DetermineDeviceName()
        {
            string deviceName;
            // When the device name query fails, the name stays at its previous value.
            bool isSucceed = _naviCommands.LmpdName(out deviceName);
            if (isSucceed)
            {
                DeviceName = deviceName;
            }
        }

        private void InitializeNaviCommands()
        {
            (_naviCommands as IDisposable)?.Dispose();
            _naviCommands = _initializer.InitializeNaviCommands(_deviceInfo);
        }

        private void AbandonNaviCommands()
        {
            (_naviCommands as IDisposable)?.Dispose();
            _naviCommands = null;
        }

        private void InitializeHostStatusPolling()
        {
            _statusPolling = _initializer.InitializeHostStatusPolling(_naviCommands);
        }

        private void AbandonHostStatusPolling()
        {
            _statusPolling?.Exit();
            _statusPolling = null;
        }

        private void InitializeConnectionManager()
        {
            _connectionManager = new LmCore.Session.ConnectionManager(_naviCommands);
        }

        private void AbandonConnectionManager()
        {
            _connectionManager = null;
        }

        private void InitializeFileOperator()
        {
            _fileOperator = _initializer.InitializeFileOperator(_deviceInfo, _naviCommands);
        }

        private void AbandonFileOperator()
        {
            _fileOperator = null;
        }

        /// <summary>
        /// Virtual, so a subclass can supply a different operation manager.
        /// </summary>
        protected virtual void InitializeOperationManager()
        {
            _opeManager = new MarkingOperationManager(_naviCommands);
        }

        protected virtual void AbandonOperationManager()
        {
            _opeManager = null;
        }

        private void InitializeIoCheckTestManager()
        {
            // Do nothing.
        }

        private void AbandonIoCheckTestManager()
        {
            // Do nothing.
        }

        private void InitializeEnvironmentManager()
        {
            _authFileManager = new AuthFileManager();
            _envManager = new EnvironmentSettingManager(_naviCommands, _authFileManager);
        }

        /// <summary>
        /// The auth file manager is detached from the file manager before it is dropped, and the
        /// environment manager is disposed.
        /// </summary>
        private void AbandonEnvironmentManager()
        {
            _authFileManager?.Initialize(null);
            _authFileManager = null;

            _envManager?.Dispose();
            _envManager = null;
        }

        private void InitializeCameraManager()
        {
            // Do nothing.
        }

        private void AbandonCameraManager()
        {
            // Do nothing.
        }

        private void InitializeCommonFlyingSettingAdapter()
        {
            // Do nothing.
        }

        private void AbandonCommonFlyingSettingAdapter()
        {
            // Do nothing.
        }

        private void InitializeFileManager()
        {
            _fileManager = new FileManager(_fileOperator);
        }

        private void AbandonFileManager()
        {
            _fileManager?.Dispose();
            _fileManager = null;
        }

        private void InitializeFileManagerRelated()
        {
            _fileManagerWrapper = new LmUtilFileManager(_fileManager);
            // The auth file manager is linked to the new file manager here, which is why this runs
            // after both the environment and file managers exist.
            _authFileManager?.Initialize(_fileManager);
        }

        private void AbandonFileManagerRelated()
        {
            _authFileManager?.Initialize(null);

            _fileManagerWrapper = null;
        }
        #endregion

        /// <summary>
        /// Returns null when no session is open, so backup services built outside a session get no
        /// logging provider.
        /// </summary>
        private ILoggingDataProvider CreateLoggingDataProvider()
        {
            var opeManager = _opeManager;
            var envManager = _envManager;

            if (opeManager == null || envManager == null)
            {
                return null;
            }

            return new LoggingDataProvider(opeManager, envManager);
        }

        #region Load machine parameters.

        /// <summary>
        /// The model name is published before settings are resolved, and the flying settings need
        /// the limit checker that the environment step produces.
        /// </summary>
        private void OnConnected()
        {
            ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().SetCurrentMachineModelName(ModelName);

            FunctionLimitChecker funcLimChecker;

            // Set environment settings.
            this.ResolveEnvironmentSetting(out funcLimChecker);

            // Set common flying setting.
            this.ResolveCommonFlyingSetting(funcLimChecker);

            FunctionLimitChecker.Current = funcLimChecker;
            MarkerName = _envManager.UserEnvironment.MarkerName;
        }

        /// <summary>
        /// System reserve settings are read under the model's parameters and fed into the limit
        /// checker. The environment is then refreshed and filtered with that checker. A null
        /// environment after the refresh throws E1100.
        /// </summary>
        private void ResolveEnvironmentSetting(out FunctionLimitChecker funcLimChecker)
        {
            var mp = MachineParameterProvider.GetInstance().GetOrFailByModelName(ModelName);

            SystemReserveSetting sysReserve = null;
            using (new MachineParameterContext(mp))
            {
                sysReserve = _envManager?.GetSystemReserveSetting(null);
            }

            funcLimChecker = new FunctionLimitChecker
            {
                MachineParams = mp,
                HostVersionText = _connectionManager?.MainVersion?.ToString(),
                IsForceVersionLimit = true,
                SysReserve = sysReserve,
                IsForceSysConfLimit = true
            };

            using (new MachineParameterContext(mp))
            {
                _envManager?.RefreshEnvironmentSetting(funcLimChecker, true);

                var env = _envManager.UserEnvironment;
                if (env == null)
                {
                    throw new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Error);
                }

                new MarkingDataFilter(funcLimChecker).FilterEnvironment(env);
            }
        }

        private void ResolveCommonFlyingSetting(IFunctionLimitChecker funcLimChecker)
        {
            // A default flying setting is created first, so FlyingSetting is non-null after
            // connecting even when flying is not supported or not enabled. It is read from the
            // device only when both checks pass, and a failed read throws E1100.
            using (new MachineParameterContext(funcLimChecker.MachineParams))
            {
                _flyingSetting = new CommonFlyingSetting(null);

                // Check function limitation.
                if (funcLimChecker.IsNotSupported(FunctionLimitKeys.FLK_FLYING))
                {
                    return;
                }

                if (this.UserEnvironment?.SystemReserveSetting?.IsFlyingEnabled() != true)
                {
                    return;
                }

                var reader = new CommonFlyingSettingReader(_naviCommands);
                if (!reader.Read(ref _flyingSetting))
                {
                    throw new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Error);
                }
            }
        }

        private void OnDisconnected()
        {
            // Clears the shared model name, so editing code no longer sees the disconnected model.
            ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().SetCurrentMachineModelName(string.Empty);

            _flyingSetting = null;
        }
        #endregion
    }
}
