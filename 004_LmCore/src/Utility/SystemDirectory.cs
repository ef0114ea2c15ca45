/*
 * Builds the application's folder paths from two roots. One is the startup folder of the
 * application assembly. The other is a working folder, set through SetWorkingDirectoryPath or else
 * taken from the shared resolver. Get methods only compose paths; Prepare methods also create the
 * folder and return an empty string when that fails. Paths under the startup folder throw when it
 * is missing, and working-folder paths follow any later SetWorkingDirectoryPath call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LmData.Properties;

namespace LmCore.Utility
{
    public static class SystemDirectory
    {
        public static string GetStartupDirectoryPath()
        {
            var directoryPath = _resolver.GetStartupDirectoryPath();
            // An empty startup path from the resolver also lands here, since Directory.Exists
            // returns false for it; the message is looked up under E2202.
            if (!Directory.Exists(directoryPath))
            {
                throw new Exception(StringHelper.GetErrorMessage("E2202"));
            }

            return (directoryPath);
        }

		internal static string GetDefaultLogoDirectoryPath()
		{
			return Path.Combine(GetStartupDirectoryPath(),
					Constants.Default.SystemDirectoryNameLogo,
					"LPLOGO");
		}

        internal static string GetDefaultFontDirectoryPath()
        {
            return Path.Combine(GetStartupDirectoryPath(),
                Constants.Default.SystemDirectoryNameFont,
                "LPFONT");
        }

        // マニュファクチャ初期化フォルダを返す
        private static readonly string ManufactureInitFileDir = "ManufactureInitFile";

		public static string GetManufactureInitDirectoryPath()
		{
			return Path.Combine(
				GetStartupDirectoryPath(),
				ManufactureInitFileDir
				);
		}

        // 取説ディレクトリを返す
        internal static IEnumerable<string> GetManualDirectoryPathCandidates(CultureInfo culture)
        {
            var startupDirectoryPath = GetStartupDirectoryPath();

            var languageTag = culture?.IetfLanguageTag ?? string.Empty;
            var paths = new List<string>();
            // A null culture or empty tag gives an empty list; for 'zh-Hant' in any case, the
            // 'zh-Hans' folder is added after the exact-tag folder.
            if (!string.IsNullOrEmpty(languageTag))
            {
                paths.Add(Path.Combine(startupDirectoryPath, languageTag));
                if (languageTag.CompareOrdinalIgnoreCase("zh-Hant"))
                {
                    paths.Add(Path.Combine(startupDirectoryPath, "zh-Hans"));
                }
            }

            return (paths);
        }

        private static string _workingDirectoryPath = string.Empty;

        public static void SetWorkingDirectoryPath(string path)
        {
            // Null or empty switches back to the working folder supplied by the resolver.
            _workingDirectoryPath = path ?? string.Empty;
        }

        internal static string GetWorkingDirectoryPath()
        {
            if (!string.IsNullOrEmpty(_workingDirectoryPath))
            {
                return (_workingDirectoryPath);
            }

            var directoryPath = _resolver.GetWorkingDirectoryPath();
            return (directoryPath);
        }

        internal static string PrepareCommDirectory(string serialNo)
        {
            // A null or empty serial number, or one that makes Path.Combine throw, falls back to
            // the 'Default' subfolder.
            if (string.IsNullOrEmpty(serialNo))
            {
                serialNo = "Default";
            }

            var commDirectoryPath = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameComm);
            string path;
            try
            {
				path = Path.Combine(commDirectoryPath, serialNo);
            }
            catch
            {
                serialNo = "Default";
                path = Path.Combine(commDirectoryPath, serialNo);
            }

			// On failure the caller gets an empty string instead of an exception, as with the
			// other Prepare methods.
			var result = WinFileSystemHelper.TryCreateDirectory(path);
			if (!result)
            {
                return (string.Empty);
            }

            return path;
        }

        internal static string PrepareLogoDirectory()
        {
            var path = GetLogoDirectoryPath();
			var result = WinFileSystemHelper.TryCreateDirectory(path);
			if (!result)
            {
                return (string.Empty);
            }

            return (path);
        }

        internal static string GetLogoDirectoryPath()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameLogo);

            return path;
        }

        internal static string PrepareFontDirectory()
		{
			var path = GetFontDirectoryPath();
			var result = WinFileSystemHelper.TryCreateDirectory(path);
			if (!result)
            {
                return (string.Empty);
            }

            return (path);
        }

        internal static string GetFontDirectoryPath()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameFont);

            return path;
        }

        internal static string PrepareScriptDirectory()
        {
            var path = GetScriptDirectoryPath();
			var result = WinFileSystemHelper.TryCreateDirectory(path);
			if (!result)
            {
                return (string.Empty);
            }

            return (path);
        }

        internal static string GetScriptDirectoryPath()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameScript);

            return path;
        }

        internal static string PrepareOtherDirectory()
		{
			var path = GetOtherDirectoryPath();
			var result = WinFileSystemHelper.TryCreateDirectory(path);
			if (!result)
            {
                return (string.Empty);
            }

            return (path);
        }

        internal static string GetOtherDirectoryPath()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameOther);

            return path;
        }

        public static string GetTrueTypeTempDirectoryPath()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameTrueTypeTmp);

            return path;
        }

        internal static string PrepareTempDirectory()
        {
            var path = GetTempDirectoryPath();

			// The temp folder is deleted first, so every call discards its earlier contents and
			// recreates it empty.
			WinFileSystemHelper.DeleteDirectory(path);

			// フォルダ作成
			var result = WinFileSystemHelper.TryCreateDirectory(path);
            if (!result)
            {
                return (string.Empty);
            }

            return (path);
        }

        internal static string GetTempDirectoryPath()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameTemp);

            return path;
        }

        internal static string PrepareLogDirectory()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameLog);
			
			// フォルダ作成
			var result = WinFileSystemHelper.TryCreateDirectory(path);
            if (!result)
            {
                return string.Empty;
            }

            return (path);
        }

        internal static string PrepareFsysDirectory()
        {
            // Unlike the other prepared folders this one sits under the startup folder, so it
            // throws when that folder is missing.
            var path = Path.Combine(GetStartupDirectoryPath()
                , Constants.Default.SystemDirectoryNameFsys);
			
			// フォルダ作成
			var result = WinFileSystemHelper.TryCreateDirectory(path);
            if (!result)
            {
                return string.Empty;
            }

            return (path);
        }

        internal static string PreparePreferencesDirectory()
        {
            var path = GetPreferencesDirectoryPath();
            
            // フォルダ作成
            var result = WinFileSystemHelper.TryCreateDirectory(path);
            if (!result)
            {
                return (string.Empty);
            }

            return (path);
        }

        internal static string GetPreferencesDirectoryPath()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.PreferencesDirName);

            return path;
        }

        public static string GetBackupFilesDirectoryPath()
        {
            var path = Path.Combine(GetWorkingDirectoryPath()
                , Constants.Default.SystemDirectoryNameBackupFiles);

            return path;
        }

        public static string GetLogoEditorStartupDirectoryPath()
        {
            return (_resolver.GetLogoEditorStartupDirectoryPath(GetStartupDirectoryPath()));
        }

        public static string PrepareLogoEditorWorkingDirectoryPath(string modelName)
        {
            // The root, model and CAD folders are created one level at a time; the first level
            // that fails makes the result empty. Model 'M1' gives <root>\M1\CAD.
            var rootWorkingDirectoryPath = _resolver.GetLogoEditorRootWorkingDirectoryPath();
            var result = WinFileSystemHelper.TryCreateDirectory(rootWorkingDirectoryPath);
            if (!result)
            {
                return string.Empty;
            }

            var modelPath = Path.Combine(rootWorkingDirectoryPath, modelName);
            result = WinFileSystemHelper.TryCreateDirectory(modelPath);
            if (!result)
            {
                return string.Empty;
            }

            var cadPath = Path.Combine(modelPath, "CAD");
            result = WinFileSystemHelper.TryCreateDirectory(cadPath);
            if (!result)
            {
                return string.Empty;
            }

            return cadPath;
        }

        public static string GetLogoEditorWorkingDirectoryPath(string modelName)
        {
            var rootWorkingDirectoryPath = _resolver.GetLogoEditorRootWorkingDirectoryPath();
            // Gives the same path as PrepareLogoEditorWorkingDirectoryPath, but creates nothing.
            return Path.Combine(rootWorkingDirectoryPath,
                modelName, "CAD");
        }

        internal static string GetAlSettingStartupDirectoryPath()
        {
            return (_resolver.GetAlSettingStartupDirectoryPath(GetStartupDirectoryPath()));
        }

        public static string GetAlSettingEditorWorkingDirectoryPath()
        {
            // When the resolver requires it, the temp folder is wiped, recreated and used;
            // otherwise the resolver's own path is returned.
            if (_resolver.IsTempDirectoryRequiredForAlSetting)
            {
                return (PrepareTempDirectory());
            }
            else
            {
                return (_resolver.GetAlSettingWorkingDirectoryPath());
            }
        }

        public static void CleanupWorkingDirectories()
        {
            var workingDirectoryPaths = new[]
            {
                GetLogoDirectoryPath(),
                GetFontDirectoryPath(),
				GetScriptDirectoryPath(),
                GetOtherDirectoryPath(),
				GetTempDirectoryPath(),
			};
			foreach (var directoryPath in workingDirectoryPaths)
			{
				// These five folders go through DeleteFilesInDirectory, while the TrueType temp
				// folder is removed with DeleteDirectory; the comm, log, preferences and backup
				// folders are left alone.
				WinFileSystemHelper.DeleteFilesInDirectory(directoryPath, string.Empty);
			}

			var trueTypeTempDirectoryPath = GetTrueTypeTempDirectoryPath();
			WinFileSystemHelper.DeleteDirectory(trueTypeTempDirectoryPath);
        }

        /// <summary>
        /// One shared resolver, so each path it caches is resolved once and kept for the life of
        /// the process.
        /// </summary>
        private static readonly SystemDirectoryResolver _resolver = new SystemDirectoryResolver();
    }
}
