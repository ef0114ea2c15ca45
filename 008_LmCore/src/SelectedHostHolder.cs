using LmCore.Session;
using LmCore.Utility;

namespace LmCore
{
    /// <summary>
    /// Holds the host the program works on: a connected laser marker, an opened archive file, or
    /// none. HostConnectionController sets it once a host is fully taken in and clears it on
    /// disconnection; everything else reads it.
    /// </summary>
    public static class SelectedHostHolder
    {
        private static volatile IDestinationHost _selectedHost;

        /// <summary>
        /// The selected host, or null when none is selected.
        /// </summary>
        public static IDestinationHost SelectedHost => _selectedHost;

        /// <summary>
        /// The selected host when it is a marker that can be controlled, otherwise null.
        /// </summary>
        public static IControlHost SelectedControlHost => _selectedHost as IControlHost;

        /// <summary>
        /// Whether a marker is connected.
        /// </summary>
        public static bool IsOnline => SelectedControlHost != null;

        /// <summary>
        /// Whether a backup archive is being edited.
        /// </summary>
        public static bool IsBackupEdit => (_selectedHost as ArchivedFileEditingContext)?.GetTargetEditMode() == EditMode.BackupEdit;

        /// <summary>
        /// Whether another archived file is being edited without a marker.
        /// </summary>
        public static bool IsOfflineEdit => (_selectedHost as ArchivedFileEditingContext)?.GetTargetEditMode() == EditMode.OfflineEdit;

        /// <summary>
        /// Whether the connected marker is in a state NAVI may control.
        /// </summary>
        public static bool CanControlByNavi(bool allowIdle)
        {
            return SelectedControlHost?.Status?.CanControlByNavi(allowIdle) == true;
        }

        /// <summary>
        /// Selects a host, or none with null.
        /// </summary>
        /// <returns>The host selected before.</returns>
        public static IDestinationHost SetSelectedHost(IDestinationHost host)
        {
            var old = _selectedHost;
            _selectedHost = host;
            return old;
        }
    }
}
