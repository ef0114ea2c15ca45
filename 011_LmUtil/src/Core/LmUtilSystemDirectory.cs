/*
 * Finds and creates the utility's folders and files. These are an app-data folder under the
 * machine-wide CommonApplicationData path, a Log folder inside it, working subfolders such as
 * send, and the settings and daily log file paths. LmUtilSystemDirectory forwards to one shared
 * resolver that caches each path after its first lookup. LmUtilSystemFile caches the settings path
 * in the same way. A failed folder creation shows up as an empty string from the resolver but as
 * an exception from the subdirectory helpers.
 */
using System;
using System.IO;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal static class LmUtilSystemDirectory
    {
        internal static readonly string SendingDirName = "send";
        internal static readonly string RetrievingDirName = "rtrv";
        internal static readonly string PackingDirName = "pack";

        /// <summary>
        /// One resolver for the whole process, so its cached paths are shared by all callers.
        /// </summary>
        private static readonly LmUtilSystemDirectoryResolver _resolver = new LmUtilSystemDirectoryResolver();

        #region Operation

        internal static string GetAppDataDirectoryPath()
        {
            return _resolver.GetAppDataDirectoryPath();
        }

        internal static string GetSystemLogDirectoryPath()
        {
            return _resolver.GetSystemLogDirectoryPath();
        }

        internal static string CreateEmptySubDirectory(string parentDir, string reqName)
        {
            // The actual folder name comes from ResolveSubDirectoryName; an empty result and a
            // failed create both throw.
            string path = WinFilePath.ResolveSubDirectoryName(parentDir, reqName);
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception("Could not create sub-directory.");
            }

            if (!WinFileSystemHelper.TryCreateDirectory(path))
            {
                throw new Exception("Could not create sub-directory.");
            }

            return path;
        }

        /// <summary>
        /// Reuses an existing folder and creates it only when missing, throwing if that fails; the
        /// send steps call it on every send.
        /// </summary>
        internal static string CreateSubDirectory(string parentDir, string reqName)
        {
            string path = System.IO.Path.Combine(parentDir, reqName);
            if (!System.IO.Directory.Exists(path))
            {
                if (!WinFileSystemHelper.TryCreateDirectory(path))
                {
                    throw new Exception("Could not create sub-directory.");
                }
            }

            return path;
        }

        #endregion
    }

    internal class LmUtilSystemDirectoryResolver
    {
        private static readonly string[] AppDataSubNames = { "Lorvolin-ID SOLSAVIA Laser", "LmUtil" };
        private string _appDataDirectoryPath;
        private string _systemLogDirectoryPath;

        #region Operation

        internal string GetAppDataDirectoryPath()
        {
            // Only null triggers a lookup, so an empty string from a failed lookup is cached too
            // and never retried.
            if (_appDataDirectoryPath == null)
            {
                _appDataDirectoryPath = OnGetAppDataDirectoryPath();
            }
            return _appDataDirectoryPath;
        }

        internal string GetSystemLogDirectoryPath()
        {
            if (_systemLogDirectoryPath == null)
            {
                _systemLogDirectoryPath = OnGetSystemLogDirectoryPath();
            }
            return _systemLogDirectoryPath;
        }

        #endregion
        #region Implementation
        #region event handlers

        protected virtual string OnGetAppDataDirectoryPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // Creates one level at a time, first the vendor-named folder and then LmUtil inside
            // it. The first level that cannot be created ends the walk with an empty string.
            foreach (var subDir in AppDataSubNames)
            {
                path = Path.Combine(path, subDir);
                if (!WinFileSystemHelper.TryCreateDirectory(path))
                {
                    return string.Empty;
                }
            }

            return path;
        }

        protected virtual string OnGetSystemLogDirectoryPath()
        {
            // If the app-data lookup failed, its path is empty and Path.Combine gives the relative
            // path "Log", which is created against the current directory.
            string dir = Path.Combine(GetAppDataDirectoryPath(), "Log");
            if (!WinFileSystemHelper.TryCreateDirectory(dir))
            {
                return string.Empty;
            }

            return dir;
        }
        #endregion
        #endregion
    }

    internal static class LmUtilSystemFile
    {
        private static readonly string SettingsFileName = "LmUtilSettings.xml";
        private static readonly string LogFileNamePrefix = "LmUtil_";

        private static string SettingsFilePath = null;

        #region Operation

        internal static string BuildLogFilePath(string dirPath)
        {
            DateTime dt = DateTime.Today;
            // One file per local calendar day: the prefix, an eight-digit year-month-day, then
            // ".log".
            string fileName = LogFileNamePrefix + dt.ToString("yyyyMMdd") + ".log";
            return Path.Combine(dirPath, fileName);
        }

        internal static string GetSettingsFilePath()
        {
            if (SettingsFilePath == null)
            {
                string dirPath = LmUtilSystemDirectory.GetAppDataDirectoryPath();
                // An unresolved app-data folder gives an empty settings path, which
                // LmUtilSettingsSerializer.Read answers with default settings; that empty path is
                // cached like any other.
                SettingsFilePath = string.IsNullOrEmpty(dirPath) ? string.Empty : Path.Combine(dirPath, SettingsFileName);
            }
            return SettingsFilePath;
        }

        #endregion
    }
}
