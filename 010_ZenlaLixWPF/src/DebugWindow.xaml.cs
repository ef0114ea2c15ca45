/*
 * Debug window that shows and changes the selected host's remote state and two DebugInfo flags.
 * Window_Loaded copies the current values into the checkboxes. Each checkbox handler then writes
 * its new value back to the host or to DebugInfo.
 */
using System.Windows;
using System.Windows.Controls;
using LmCore;
using LmCore.Session;
using LmCore.Utility;

namespace ZenlaLix.WPF
{
    /// <summary>
    /// Interaction logic for DebugWindow.xaml
    /// </summary>
    public partial class DebugWindow : Window
    {
        public DebugWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Setting IsChecked in Window_Loaded raises the checkbox events. The handlers return until
        /// this is true, so those initial values are not written back.
        /// </summary>
        private bool isLoaded = false;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DebugInfo debugInfo = DebugInfo.GetInstance();
            IControlHost host = SelectedHostHolder.SelectedControlHost;

            // With no selected host, the remote checkbox keeps its XAML default.
            if (host != null)
            {
                // Checked only when the host reports RemoteControl. A null Status leaves it unchecked.
                this.remoteIn.IsChecked = host?.Status?.RemoteStatus == RemoteStatus.RemoteControl;
            }

            this.maintCbx.IsChecked = debugInfo.MaintenanceOut;
            this.sapceCbx.IsChecked = debugInfo.ForceNotEnoughFreeSpace;

            isLoaded = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Checked sends 1 to the host; unchecked or indeterminate sends 0. Nothing is sent when no
        /// host is selected.
        /// </summary>
        private void RemoteCbx_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (isLoaded == false) { return; }

            CheckBox cb = sender as CheckBox;
            IControlHost host = SelectedHostHolder.SelectedControlHost;
            bool val = cb?.IsChecked ?? false;

            if (host != null)
            {
                host?.RemoteLm(val ? 1 : 0);
            }
        }

        /// <summary>
        /// Writes the checkbox state straight to the shared DebugInfo instance. An indeterminate
        /// state counts as false.
        /// </summary>
        private void MaintCbx_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (isLoaded == false) { return; }

            CheckBox cb = sender as CheckBox;
            DebugInfo debugInfo = DebugInfo.GetInstance();
            bool val = cb?.IsChecked ?? false;

            debugInfo.MaintenanceOut = val;
        }

        /// <summary>
        /// Sets DebugInfo.ForceNotEnoughFreeSpace. An indeterminate state counts as false.
        /// </summary>
        private void SapceCbx_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (isLoaded == false) { return; }

            CheckBox cb = sender as CheckBox;
            DebugInfo debugInfo = DebugInfo.GetInstance();
            bool val = cb?.IsChecked ?? false;

            debugInfo.ForceNotEnoughFreeSpace = val;
        }

        private void DisconnectBtn_Click(object sender, RoutedEventArgs e)
        {
            if (isLoaded == false) { return; }
        }
    }
}
