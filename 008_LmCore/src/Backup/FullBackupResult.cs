using System;
using System.Collections.Generic;
using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    /// The result of a full backup: the written file and the environment settings that could
    /// not be read.
    /// </summary>
    public class FullBackupResult
    {
        internal FullBackupResult(String destFilePath, IEnumerable<EnvironmentSettingFailedMessage> errorContents)
        {
            this.DestFilePath = destFilePath ?? String.Empty;
            this.ErrorContents = errorContents;
        }

        public String DestFilePath { get; private set; }

        public IEnumerable<EnvironmentSettingFailedMessage> ErrorContents { get; private set; }

        public void Cleanup()
        {
            this.ErrorContents = null;
        }
    }
}
