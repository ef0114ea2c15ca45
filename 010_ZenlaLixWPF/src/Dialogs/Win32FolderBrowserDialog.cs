/*
 * Presents the Windows Forms folder picker through the Microsoft.Win32.CommonDialog model that WPF
 * uses. The four public properties are copied into a new FolderBrowserDialog on each run.
 * SelectedPath is written back only when the user confirms. The nested window class wraps the
 * owner handle that CommonDialog supplies so the picker can be shown modally over the WPF owner.
 */
using Microsoft.Win32;
using System;
using WinForms = System.Windows.Forms;

namespace ZenlaLix.WPF.Dialogs
{
    public class Win32FolderBrowserDialog : CommonDialog
    {
        public Win32FolderBrowserDialog()
        {
            // Reset supplies the starting values: an empty description and path, Desktop as root,
            // and the new-folder button shown.
            Reset();
        }

        public string Description
        {
            get;
            set;
        }

        public Environment.SpecialFolder RootFolder
        {
            get;
            set;
        }

        public string SelectedPath
        {
            get;
            set;
        }

        public bool ShowNewFolderButton
        {
            get;
            set;
        }

        public override void Reset()
        {
            Description = string.Empty;
            RootFolder = Environment.SpecialFolder.Desktop;
            SelectedPath = string.Empty;
            ShowNewFolderButton = true;
        }

        /// <summary>
        /// CommonDialog.ShowDialog calls this with the owner window handle. Its bool result becomes
        /// ShowDialog's result.
        /// </summary>
        protected override bool RunDialog(IntPtr hwndOwner)
        {
            // A new Windows Forms dialog is created for each run and disposed when the run
            // finishes.
            using (var dialog = new WinForms.FolderBrowserDialog())
            {
                dialog.Description = Description;
                dialog.RootFolder = RootFolder;
                dialog.SelectedPath = SelectedPath;
                dialog.ShowNewFolderButton = ShowNewFolderButton;
                var result = dialog.ShowDialog(new Win32Window(hwndOwner));
                // Cancel or any result other than OK returns false and leaves SelectedPath as it
                // was before the call.
                if (result != WinForms.DialogResult.OK)
                {
                    return false;
                }
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }

        /// <summary>
        /// Adapts a raw window handle to the IWin32Window interface that the Windows Forms
        /// ShowDialog expects as its owner.
        /// </summary>
        private class Win32Window : WinForms.IWin32Window
        {
            private readonly IntPtr handle = IntPtr.Zero;
            public Win32Window(IntPtr handle)
            {
                this.handle = handle;
            }

            public IntPtr Handle
            {
                get
                {
                    return handle;
                }
            }
        }
    }
}
