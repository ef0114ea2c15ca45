/*
 * Gives FileDialog a helper that sets InitialDirectory only when the path is neither null nor
 * empty; otherwise the dialog keeps its current value.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Interop;

namespace ZenlaLix.WPF.Utilities
{
    public static class FileDialogExtensionMethods
    {
        internal static void SetInitialDirectory(this FileDialog dialog, string initialDirectory)
        {
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                dialog.InitialDirectory = initialDirectory;
            }
        }
    }
}
