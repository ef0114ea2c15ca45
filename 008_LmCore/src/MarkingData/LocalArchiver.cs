using System;
using LmCore.MarkerUnitInfo;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Keeps the local copy of a marker's root file, which the online load synchronizes from the
    /// marker and the editor then works on.
    /// </summary>
    public class LocalArchiver : IDisposable
    {
        /// <summary>
        /// A null root starts the archiver with a new, empty root file.
        /// </summary>
        public LocalArchiver(RootFile rootFile)
        {
            MyRoot = rootFile ?? new RootFile();
        }

        public RootFile MyRoot { get; private set; }

        /// <summary>
        /// Replaces the local root with the one synchronized from the marker.
        /// </summary>
        internal void UpdateRootFile(RootFile rootFile)
        {
            MyRoot = rootFile;
        }

        public void Dispose()
        {
            MyRoot = null;
        }

        /// <summary>
        /// The serialized root of an old (V1/V2) backup archive: environment, marking data and
        /// the error, command and operation histories.
        /// </summary>
        [Serializable]
        public class BackupRoot
        {
            public EnvironmentSetting Environment { get; set; }

            public RootFile MarkingData { get; set; }

            public ErrHistoryInfo Errors { get; set; }

            public CommandHistoryInfo Commands { get; set; }

            public OperationInfo Operations { get; set; }
        }
    }
}
