using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// Reports the progress of a backup or restore to its background worker. The description
    /// handed on as the user state is the status text followed by the file name.
    /// </summary>
    public class BackupProgressReporter
    {
        private readonly BwDoWorkEventContext _bwContext;

        public BackupProgressReporter(BwDoWorkEventContext bwContext)
        {
            _bwContext = bwContext;
        }

        public void Report(int progressPercentage, string status, string fileName = null)
        {
            _bwContext?.ReportProgress(new ProgressChangedEventArgs(progressPercentage, (status ?? string.Empty) + (fileName ?? string.Empty)));
        }
    }
}
