/*
 * Resolves and caches the application's base folders. Each Get method calls its virtual On
 * counterpart only while its cached field is still null, then keeps the result. The startup folder
 * comes from the application assembly's location; the other folders come from registry values read
 * through RegistryReader. Subclasses can override the On methods or
 * IsTempDirectoryRequiredForAlSetting to change where paths come from.
 */
using System;
using System.IO;

namespace LmCore.Utility
{
    internal class SystemDirectoryResolver
    {
        private static readonly string NaviSmartRegKey = @"Software\Lorvolin-ID SOLSAVIA Laser\Laser Marker Smart Utility\Laser Marker NAVI smart";
        private static readonly string LogoEditorRegKey = @"Software\Lorvolin-ID SOLSAVIA Laser\Laser Marker Smart Utility\LogoEditor";
        private static readonly string AISettingRegKey = @"Software\Lorvolin-ID SOLSAVIA Laser\Coordinate calibration software";

        private string _startupDirectoryPath;
        private string _workingDirectoryPath;
        private string _logoEditorStartupDirectoryPath;
        private string _logoEditorRootWorkingDirectoryPath;
        private string _alSettingStartupDirectoryPath;
        private string _alSettingWorkingDirectoryPath;

        internal virtual bool IsTempDirectoryRequiredForAlSetting
        {
            // When true, SystemDirectory uses its temp folder for the settings editor instead of
            // GetAlSettingWorkingDirectoryPath.
            get { return (false); }
        }

        internal string GetStartupDirectoryPath()
        {
            // The On methods return an empty string rather than null, so a failed lookup is cached
            // too and never retried.
            if (_startupDirectoryPath is null)
            {
                _startupDirectoryPath = OnGetStartupDirectoryPath();
            }

            return (_startupDirectoryPath);
        }

        internal string GetWorkingDirectoryPath()
        {
            if (_workingDirectoryPath is null)
            {
                _workingDirectoryPath = OnGetWorkingDirectoryPath();
            }

            return (_workingDirectoryPath);
        }

        internal string GetLogoEditorStartupDirectoryPath(string startupDirectoryPath)
        {
            // Only the first call's argument is used; later calls get the cached value whatever
            // they pass.
            if (_logoEditorStartupDirectoryPath is null)
            {
                _logoEditorStartupDirectoryPath = OnGetLogoEditorStartupDirectoryPath(startupDirectoryPath);
            }

            return (_logoEditorStartupDirectoryPath);
        }

        internal string GetLogoEditorRootWorkingDirectoryPath()
        {
            if (_logoEditorRootWorkingDirectoryPath is null)
            {
                _logoEditorRootWorkingDirectoryPath = OnGetLogoEditorRootWorkingDirectoryPath();
            }

            return (_logoEditorRootWorkingDirectoryPath);
        }

        internal string GetAlSettingStartupDirectoryPath(string startupDirectoryPath)
        {
            if (_alSettingStartupDirectoryPath is null)
            {
                _alSettingStartupDirectoryPath = OnGetAlSettingStartupDirectoryPath(startupDirectoryPath);
            }

            return (_alSettingStartupDirectoryPath);
        }

        internal string GetAlSettingWorkingDirectoryPath()
        {
            if (_alSettingWorkingDirectoryPath is null)
            {
                _alSettingWorkingDirectoryPath = OnGetAlSettingWorkingDirectoryPath();
            }

            return (_alSettingWorkingDirectoryPath);
        }

        protected virtual string OnGetStartupDirectoryPath()
        {
            var path = AssemblyHelper.GetAppAssembly()?.Location;
            // A null assembly or empty Location gives an empty path, which SystemDirectory then
            // treats as a missing folder.
            if (string.IsNullOrEmpty(path))
            {
                return (string.Empty);
            }

            var uri = new Uri(Path.GetDirectoryName(path));
            return (uri.LocalPath ?? string.Empty);
        }

        protected virtual string OnGetWorkingDirectoryPath()
        {
            var path = RegistryReader.ReadValue(NaviSmartRegKey,
                LmData.Properties.Constants.Default.RegestryValueNameAppDataPath);
            return (path ?? string.Empty);
        }

        protected virtual string OnGetLogoEditorStartupDirectoryPath(string startupDirectoryPath)
        {
            var path = RegistryReader.ReadValue(LogoEditorRegKey,
                LmData.Properties.Constants.Default.RegestryValueNameDrivePath);
            return (path ?? string.Empty);
        }

        protected virtual string OnGetLogoEditorRootWorkingDirectoryPath()
        {
            // This reads the same key and value as OnGetWorkingDirectoryPath, so the root working
            // folder matches the working folder.
            var path = RegistryReader.ReadValue(NaviSmartRegKey,
                LmData.Properties.Constants.Default.RegestryValueNameAppDataPath);
            return (path ?? string.Empty);
        }

        protected virtual string OnGetAlSettingStartupDirectoryPath(string startupDirectoryPath)
        {
            // The startup and working folders of the settings software come from two different
            // values under the same key.
            var path = RegistryReader.ReadValue(AISettingRegKey,
                LmData.Properties.Constants.Default.RegestryValueNameDrivePath);
            return (path ?? string.Empty);
        }

        protected virtual string OnGetAlSettingWorkingDirectoryPath()
        {
            var path = RegistryReader.ReadValue(AISettingRegKey,
                LmData.Properties.Constants.Default.RegestryValueNameAppDataPath);
            return (path ?? string.Empty);
        }
    }
}
