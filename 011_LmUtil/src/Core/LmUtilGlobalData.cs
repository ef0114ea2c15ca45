/*
 * Holds process-wide state for the utility as a lazily created singleton: user settings, parsed
 * command parameters, a cancellation source and the working directory path. The setup methods
 * return the same instance so start-up can chain them. The UserSettings getter throws until
 * BuildUserSettings has run. CleanupWorkingDirectory and CloseLogWriter undo the start-up steps.
 */
using System;
using System.Threading;
using LmUtil.Commands;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilGlobalData
    {
        private static LmUtilGlobalData Instance;

        private LmUtilSettings _userSettings;

        private LmUtilGlobalData()
        {
        }

        /// <summary>
        /// The instance is created on first call and reused after that.
        /// </summary>
        internal static LmUtilGlobalData GetInstance()
        {
            return Instance ?? (Instance = new LmUtilGlobalData());
        }

        /// <summary>
        /// Throws InvalidOperationException instead of returning null, so any read before
        /// BuildUserSettings fails loudly.
        /// </summary>
        internal LmUtilSettings UserSettings
        {
            get
            {
                if (_userSettings == null)
                {
                    throw new InvalidOperationException("LmUtilSetting.xml is not Loaded");
                }

                return _userSettings;
            }
        }

        internal CancellationTokenSource CancelTokenSource { get; set; }

        internal CommandParameterList CommandParameters { get; private set; }

        internal string WorkingDirPath { get; private set; }

        internal LmUtilGlobalData IdentifyAppEntryPoint()
        {
            ApplicationIdentifier.Initialize();
            return this;
        }

        internal LmUtilGlobalData InitTempDirectoryName()
        {
            TempDirectoryHelper.Initialize();
            return this;
        }

        internal LmUtilGlobalData InitLogWriter()
        {
            var systemLogDir = LmUtilSystemDirectory.GetSystemLogDirectoryPath();
            // The log writer writes into the system log directory; CloseLogWriter is its
            // counterpart at shutdown.
            LogWriter.Initialize(new StandardLogger(systemLogDir));

            return this;
        }

        internal void CloseLogWriter()
        {
            LogWriter.Close();
        }

        internal LmUtilGlobalData BuildUserSettings()
        {
            var settingFilePath = LmUtilSystemFile.GetSettingsFilePath();
            _userSettings = LmUtilSettingsSerializer.GetInstance().Read(settingFilePath);
            return this;
        }

        internal LmUtilGlobalData BuildCommandParameters(string[] args)
        {
            // The raw arguments are interpreted first, and the result then fills a new parameter
            // list, which replaces any earlier one.
            CommandParameters = new CommandParameterList().Initialize(CommandArgsInterpreter.Interpret(args));
            return this;
        }

        internal LmUtilGlobalData PrepareWorkingDirectory()
        {
            // The new temp path is both registered as the system working directory and kept here,
            // so CleanupWorkingDirectory can delete it later.
            var workingDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.LmUtil);

            SystemDirectory.SetWorkingDirectoryPath(workingDirPath);
            WorkingDirPath = workingDirPath;

            return this;
        }

        internal void CleanupWorkingDirectory()
        {
            // All temp directories are removed first, then the working directory path is deleted
            // as a separate try-delete step.
            TempDirectoryHelper.DeleteAllTempDirectories();
            WinFileSystemHelper.TryDeleteDirectory(this.WorkingDirPath);
        }
    }
}
