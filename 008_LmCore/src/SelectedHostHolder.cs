using System.Threading;
using LmCore.Session;

namespace LmCore
{
    /// <summary>
    /// Holds the host the application currently works on: a connected marker (online), an
    /// archived file opened for editing (backup edit), or none (offline edit).
    /// </summary>
    public static class SelectedHostHolder
    {
        private static IDestinationHost _selectedHost;

        /// <summary>
        /// The selected host, or null when nothing is selected.
        /// </summary>
        public static IDestinationHost SelectedHost => _selectedHost;

        /// <summary>
        /// The selected host when it is a controllable marker, otherwise null.
        /// </summary>
        public static IControlHost SelectedControlHost => _selectedHost as IControlHost;

        public static bool IsOnline => SelectedControlHost != null;

        public static bool IsBackupEdit => _selectedHost is ArchivedFileEditingContext;

        public static bool IsOfflineEdit => _selectedHost == null;

        /// <summary>
        /// Selects a host (null selects none) and returns the one selected before.
        /// </summary>
        public static IDestinationHost SetSelectedHost(IDestinationHost host)
        {
            return Interlocked.Exchange(ref _selectedHost, host);
        }

        /// <summary>
        /// True when a marker is selected and its status lets the application control it.
        /// </summary>
        public static bool CanControlByNavi(bool allowIdle)
        {
            var status = SelectedControlHost?.Status;
            return status != null && status.CanControlByNavi(allowIdle);
        }
    }
}
