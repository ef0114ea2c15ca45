/*
 * Creates this utility's service implementations and registers them with the shared ServiceLocator
 * under two lifetimes. Permanent services are built by BuildPermanentService and removed by
 * AbandonPermanentService. Per-marker environment and edit-mode providers are registered by
 * BuildService and released by AbandonService. The builder keeps references in its fields so the
 * abandon methods can clean up what it created. The builder is a singleton created on the first
 * GetInstance call, so those fields are shared by every caller.
 */
using LmCore;
using LmCore.Utility;
using LmData.Properties;
using LmVect.LogoConv;
using System;
using System.Diagnostics;

namespace LmUtil.Core
{
    internal class LmUtilServiceBuilder
    {
        #region Singleton instance

        private static LmUtilServiceBuilder Instance;

        [DebuggerStepThrough]
        internal static LmUtilServiceBuilder GetInstance()
        {
            return Instance ?? (Instance = new LmUtilServiceBuilder());
        }

        #endregion
        #region Construction and finalization

        [DebuggerStepThrough]
        private LmUtilServiceBuilder() { }

        #endregion
        #region Operation
        
        internal void BuildPermanentService() 
        {
            // CommonFeatures.Abandon is called before any permanent service is created or
            // registered.
            CommonFeatures.Abandon();

            // Initialization must come first, because registration registers whatever the fields
            // hold; in the reverse order the fields would still be null when registered.
            InitializePermanentService();
            RegisterPermanentService();
        }

        internal void BuildService(LmUtilLaserMarker marker)
        {
            // Each call builds new providers bound to the given marker and overwrites the fields;
            // pair each call with AbandonService.
            _envSettingProvider = new LmUtilEnvSettingProvider(marker);
            _editModeProvider = new LmUtilEditModeProvider(marker);

            IServiceLocator serviceLocator = ServiceLocator.Instance;
            serviceLocator.Register<IEnvironmentSettingProvider>(_envSettingProvider);
            serviceLocator.Register<IEditModeProvider>(_editModeProvider);
        }

        internal void AbandonService(LmUtilLaserMarker marker)
        {
            try
            {
                _envSettingProvider = null;
                _editModeProvider = null;
            }
            finally
            {
                // Placed in finally so the locator entries are released even if clearing the
                // fields throws.
                IServiceLocator serviceLocator = ServiceLocator.Instance;
                serviceLocator.Release<IEnvironmentSettingProvider>();
                serviceLocator.Release<IEditModeProvider>();
            }
        }

        internal void AbandonPermanentService()
        {
            try
            {
                FinalizePermanentService();
            }
            finally
            {
                // Runs in finally, so the locator entries are released even when finalization
                // throws.
                ReleasePermanentService();
            }
        }

        #endregion
        #region Implementation
        private void InitializePermanentService()
        {
            _settingsService = new LmUtilSettingsServiceImpl();
            _passwordProvider = new SystemReservedPasswordManager();
            _resFileProvider = new LmUtilResourceFileProvider();
            _volatileMemoryDataProvider = new LmUtilVolatileMemoryDataProvider();
            _resFileConverter = new ResourceFileConverter(VecExFile.GetDecomposer());
            _sharedEditingContextProvider = new SharedEditingContextProvider();
            _decodedDataProvider = new DecodedDataProvider();
            _funcCharInterpretationProvider = new FuncCharInterpretationProvider();
        }

        private void FinalizePermanentService()
        {
            // Disposes only objects that implement IDisposable; anything else, including null, is
            // skipped.
            void disposeObj(object obj)
            {
                if (obj is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            // The two providers that need cleanup are captured before the fields are nulled, and
            // are then cleaned up through these locals.
            IResourceFileProvider reco = _resFileProvider;
            ISharedEditingContextProvider sescp = _sharedEditingContextProvider;

            _settingsService = null;
            _passwordProvider = null;
            _resFileProvider = null;
            _volatileMemoryDataProvider = null;
            _resFileConverter = null;
            _sharedEditingContextProvider = null;
            _decodedDataProvider = null;
            _funcCharInterpretationProvider = null;

            if (reco != null)
            {
                // The call goes through the interface; on LmUtilResourceFileProvider it does
                // nothing.
                reco.ClearAllCachedVecConvertParameters();
            }

            // Of all the permanent services, only the shared editing context provider is disposed.
            disposeObj(sescp);
        }

        private void RegisterPermanentService()
        {
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            // Registers the eight permanent services under their interfaces;
            // ReleasePermanentService releases the same eight interfaces.
            serviceLocator.Register<ISettingsService>(_settingsService);
            serviceLocator.Register<ISystemReservedPasswordProvider>(_passwordProvider);
            serviceLocator.Register<IResourceFileProvider>(_resFileProvider);
            serviceLocator.Register<IVolatileMemoryDataProvider>(_volatileMemoryDataProvider);
            serviceLocator.Register<IResourceFileConverter>(_resFileConverter);
            serviceLocator.Register<ISharedEditingContextProvider>(_sharedEditingContextProvider);
            serviceLocator.Register<IDecodedDataProvider>(_decodedDataProvider);
            serviceLocator.Register<IFuncCharInterpretationProvider>(_funcCharInterpretationProvider);
        }

        private void ReleasePermanentService()
        {
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            serviceLocator.Release<ISettingsService>();
            serviceLocator.Release<ISystemReservedPasswordProvider>();
            serviceLocator.Release<IResourceFileProvider>();
            serviceLocator.Release<IVolatileMemoryDataProvider>();
            serviceLocator.Release<IResourceFileConverter>();
            serviceLocator.Release<ISharedEditingContextProvider>();
            serviceLocator.Release<IDecodedDataProvider>();
            serviceLocator.Release<IFuncCharInterpretationProvider>();
        }

        #endregion
        #region Member declaration

        /// <summary>
        /// Only BuildService sets _envSettingProvider and _editModeProvider; the other fields
        /// belong to the permanent set.
        /// </summary>
        private ISettingsService _settingsService;
        private IResourceFileProvider _resFileProvider;
        private IEnvironmentSettingProvider _envSettingProvider;
        private IEditModeProvider _editModeProvider;
        private ISystemReservedPasswordProvider _passwordProvider;
        private IResourceFileConverter _resFileConverter;
        private ISharedEditingContextProvider _sharedEditingContextProvider;
        private IDecodedDataProvider _decodedDataProvider;
        private IVolatileMemoryDataProvider _volatileMemoryDataProvider;
        private IFuncCharInterpretationProvider _funcCharInterpretationProvider;

        #endregion
    }
}
